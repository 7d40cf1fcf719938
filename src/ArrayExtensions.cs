using System;
using MIVEFEN.ExtendedInput.Extensions.Printables;

public static class ArrayExtensions {
    /// <summary>
    /// "{ a, b }", as the printable collections of the input module print.
    /// </summary>
    public static string ToPrintableString<T>(this T[] array) {
        return PrintableExtensions.ToPrintableString(array);
    }

    public static T GetRandom<T>(this T[] array) {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Maps every element through the selector, in order.
    /// </summary>
    public static TOut[] GetFilteredArray<T, TOut>(this T[] array, Func<T, TOut> selector) {
        TOut[] result = new TOut[array.Length];
        for (int i = 0; i < array.Length; i++)
            result[i] = selector(array[i]);
        return result;
    }
}
