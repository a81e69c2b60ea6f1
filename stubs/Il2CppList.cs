// Stand-in for the game's IL2CPP list type, handing on to the .NET list.
namespace Il2CppSystem.Collections.Generic;

public class List<T> {
    private readonly System.Collections.Generic.List<T> items = new();

    public int Count => items.Count;
    public T this[int index] => items[index];
    public void Add(T item) => items.Add(item);
}
