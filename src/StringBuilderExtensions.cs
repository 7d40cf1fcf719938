using System.Text;

public static class StringBuilderExtensions {
    /// <summary>
    /// Drops the last character (a trailing separator); an empty builder is left as it is.
    /// </summary>
    public static StringBuilder RemoveLast(this StringBuilder builder) {
        if (builder.Length > 0)
            builder.Length--;
        return builder;
    }

    public static StringBuilder AppendExtended(this StringBuilder builder, IAppendable appendable) {
        return appendable.AppendTo(builder);
    }
}
