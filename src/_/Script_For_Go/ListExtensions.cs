/*
 * Adds a List<int> extension that counts matching elements in one linear scan; an empty list gives
 * 0.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    // 清單中等於 value 的元素數量
    public static int GetCount(this List<int> list, int value)
    {
        int count = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == value)
                ++count;
        }
        return count;
    }
}
