using System.Collections.Generic;

// 集合擴充 (LinkedList by index, in-place shuffles on a given RNG: the battle's RNG keeps replays deterministic)
public static class CollectionExtensions
{
    public static T GetByIndex<T>(this LinkedList<T> list, int index)
    {
        LinkedListNode<T> node = list.First;
        for (int i = 0; i < index && node != null; ++i)
        {
            node = node.Next;
        }
        return node != null ? node.Value : default(T);
    }

    // index <= 0 inserts at the head, index >= Count at the tail
    public static void InsertAt<T>(this LinkedList<T> list, T item, int index)
    {
        LinkedListNode<T> node = list.First;
        for (int i = 0; i < index && node != null; ++i)
        {
            node = node.Next;
        }
        if (node != null)
            list.AddBefore(node, item);
        else
            list.AddLast(item);
    }

    // Fisher-Yates
    public static void Shuffle<T>(this IList<T> list, System.Random rng)
    {
        for (int i = list.Count - 1; i > 0; --i)
        {
            int j = rng.Next(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    public static void Shuffle<T>(this LinkedList<T> list, System.Random rng)
    {
        List<T> items = new List<T>(list);
        items.Shuffle(rng);
        list.Clear();
        foreach (T item in items)
        {
            list.AddLast(item);
        }
    }
}
