using System.Globalization;
using UnityEngine;

/// <summary>
/// Text formats for amounts, times, colours and names.
/// </summary>
public static class FormatHelper {
    /// <summary>
    /// Amounts show the same on every device: "n0" gives 76,000 and "f2" gives 12.50.
    /// </summary>
    public static readonly NumberFormatInfo numberFormatter = CultureInfo.InvariantCulture.NumberFormat;

    /// <summary>
    /// A countdown: 05, 1:05 or 1:01:05. Zero shows 00; negative values keep their sign.
    /// </summary>
    public static string FormatSeconds(int seconds) {
        int hours = seconds / 3600;
        int minutes = seconds % 3600 / 60;
        int secs = seconds % 60;
        if (hours != 0)
            return string.Format(numberFormatter, "{0}:{1:00}:{2:00}", hours, Mathf.Abs(minutes), Mathf.Abs(secs));
        if (minutes != 0)
            return string.Format(numberFormatter, "{0}:{1:00}", minutes, Mathf.Abs(secs));
        return secs.ToString("00", numberFormatter);
    }

    /// <summary>
    /// A race time in milliseconds as seconds: 12345 gives "12.345", or "12.35" in the short form
    /// that matches the "--.--" placeholder.
    /// </summary>
    public static string FormatTimeMillis(int millis, bool shortForm = false) {
        return (millis / 1000f).ToString(shortForm ? "f2" : "f3", numberFormatter);
    }

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without '#'. An empty or short string gives black.
    /// </summary>
    public static Color HexToColor(string hex) {
        hex = hex.TrimStart('#');
        if (hex.Length < 6)
            return Color.black;
        float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st.
    /// </summary>
    public static string IntToOrdinal(this int number) {
        string suffix = "th";
        if (number % 100 < 11 || number % 100 > 13) {
            switch (number % 10) {
                case 1: suffix = "st"; break;
                case 2: suffix = "nd"; break;
                case 3: suffix = "rd"; break;
            }
        }
        return number + suffix;
    }

    /// <summary>
    /// Cuts the text to at most maxLength characters.
    /// </summary>
    public static string ShortenTo(this string text, int maxLength) {
        return text.Length > maxLength ? text.Substring(0, maxLength) : text;
    }
}
