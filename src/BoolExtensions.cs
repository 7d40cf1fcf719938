/// <summary>
/// Bools in save strings and int prefs: 1 for true, 0 for false.
/// </summary>
public static class BoolExtensions {
    public static int ToBit(this bool value) {
        return value ? 1 : 0;
    }

    public static string ToBitString(this bool value) {
        return value ? "1" : "0";
    }
}
