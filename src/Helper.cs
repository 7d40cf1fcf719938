using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Maths, parsing and save-string helpers.
/// </summary>
public static class Helper {
    private const char KeyValueSeparator = '=';

    /// <summary>
    /// Wraps the value round into min..max (both included): one below min gives max.
    /// </summary>
    public static int ClampRepeat(int value, int min, int max) {
        int count = max - min + 1;
        return min + ((value - min) % count + count) % count;
    }

    /// <summary>
    /// Steps between two indices on a ring of maxIndex + 1 elements, going the shorter way.
    /// </summary>
    public static int CyclicDistance(int a, int b, int maxIndex) {
        int count = maxIndex + 1;
        int distance = Mathf.Abs(a - b) % count;
        return Mathf.Min(distance, count - distance);
    }

    /// <summary>
    /// Where the value lies between min (0) and max (1), unclamped.
    /// </summary>
    public static float ProgressWithinBounds(float value, float min, float max) {
        return (value - min) / (max - min);
    }

    public static float ProgressWithinBoundsClamped(float value, float min, float max) {
        return Mathf.Clamp01(ProgressWithinBounds(value, min, max));
    }

    public static float ULerp(float from, float to, float t) {
        return from + (to - from) * t;
    }

    public static Vector3 ULerp(Vector3 from, Vector3 to, float t) {
        return from + (to - from) * t;
    }

    /// <summary>
    /// 1 at min and max and beyond, inner between innerMin and innerMax, linear in between.
    /// </summary>
    public static float GetInwardTaperedValue(float value, float min, float innerMin, float innerMax, float max, float inner) {
        if (value < innerMin)
            return Mathf.Lerp(1f, inner, ProgressWithinBoundsClamped(value, min, innerMin));
        if (value > innerMax)
            return Mathf.Lerp(inner, 1f, ProgressWithinBoundsClamped(value, innerMax, max));
        return inner;
    }

    /// <summary>
    /// A normally distributed sample around mean, with range as three standard deviations and
    /// never further than range from the mean.
    /// </summary>
    public static float GetGaussianRandom(float mean, float range) {
        float u1 = 1f - Random.value;
        float u2 = Random.value;
        float normal = Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Cos(2f * Mathf.PI * u2);
        return mean + Mathf.Clamp(normal / 3f, -1f, 1f) * range;
    }

    public static int? TryParseNullableInt(string s) {
        int value;
        if (int.TryParse(s, out value))
            return value;
        return null;
    }

    /// <summary>
    /// Splits at the separator and parses each part; a bad part throws.
    /// </summary>
    public static int[] ParseStringToIntArray(string s, char separator) {
        string[] parts = s.Split(separator);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = int.Parse(parts[i]);
        return values;
    }

    /// <summary>
    /// One digit per character, as written with no separator; a non-digit throws.
    /// </summary>
    public static int[] ParseStringToIntArray(string s) {
        int[] values = new int[s.Length];
        for (int i = 0; i < s.Length; i++)
            values[i] = int.Parse(s[i].ToString());
        return values;
    }

    /// <summary>
    /// "key=value" entries joined by the separator. ParseStringToDictionary reads it back.
    /// </summary>
    public static string DictionaryToString(this Dictionary<string, string> dictionary, char separator) {
        var builder = new StringBuilder();
        foreach (var pair in dictionary)
            builder.Append(pair.Key).Append(KeyValueSeparator).Append(pair.Value).Append(separator);
        return builder.RemoveLast().ToString();
    }

    /// <summary>
    /// A null or empty string gives an empty dictionary. Each entry is split at its first '=', so
    /// values may hold any other character but the separator.
    /// </summary>
    public static Dictionary<string, string> ParseStringToDictionary(this string s, char separator) {
        var dictionary = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(s))
            return dictionary;
        foreach (string entry in s.Split(separator)) {
            int split = entry.IndexOf(KeyValueSeparator);
            dictionary[entry.Substring(0, split)] = entry.Substring(split + 1);
        }
        return dictionary;
    }
}
