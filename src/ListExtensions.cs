using System;
using System.Collections.Generic;

public static class ListExtensions {
    /// <summary>
    /// Removes and returns the element at the index.
    /// </summary>
    public static T Pop<T>(this List<T> list, int index) {
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    /// <summary>
    /// Removes and returns a random element, so repeated calls never return the same one twice.
    /// </summary>
    public static T PopRandom<T>(this List<T> list) {
        return list.Pop(UnityEngine.Random.Range(0, list.Count));
    }

    /// <summary>
    /// Maps every element through the selector, in order.
    /// </summary>
    public static List<TOut> GetFilteredList<T, TOut>(this List<T> list, Func<T, TOut> selector) {
        return list.ConvertAll(item => selector(item));
    }
}
