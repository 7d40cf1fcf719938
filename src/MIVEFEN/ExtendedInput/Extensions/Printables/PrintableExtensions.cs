/*
 * Turns any sequence into a one-line "{ a, b }" form or a multi-line form for debug text. Every
 * overload funnels into the one taking a projection and a PrintDir. That overload writes the
 * opening, then each projected item followed by the separator. It then strips the trailing
 * separator with RemoveLast and TrimEnd before adding the ending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MIVEFEN.ExtendedInput.Extensions.Printables
{
    public static class PrintableExtensions
    {
        public struct Options
        {
            public string opening;
            public string separator;
            public string ending;

            public Options(string opening, string separator, string ending)
            {
                this.opening = opening;
                this.separator = separator;
                this.ending = ending;
            }
        }
    
        private static readonly Options horizontalOptions = new Options("{ ", ", ", " }");
        private static readonly Options verticalOptions = new Options("{\n  ", ",\n  ", "\n}");

        /// <summary>
        /// Lets the overloads without a projection print null items as "null" instead of calling
        /// ToString on them.
        /// </summary>
        private static string ToString<T>(T item)
        {
            if (item == null)
            {
                return "null";
            }
        
            return item.ToString();
        }

        public static string ToPrintableString<T>(this IEnumerable<T> collection)
        {
            return ToPrintableString(collection, PrintDir.Horizontal);
        }

        public static string ToPrintableString<T>(this IEnumerable<T> collection, PrintDir dir)
        {
            return ToPrintableString(collection, ToString, dir);
        }

        public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func)
        {
            return ToPrintableString(collection, func, PrintDir.Horizontal);
        }
    
        public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func, PrintDir dir)
        {
            if (collection == null)
            {
                return "<nullCollection>";
            }
        
            // Count() walks the sequence once and the foreach below walks it again, so the
            // sequence is enumerated twice.
            int count = collection.Count();

            if (count == 0)
            {
                return "{}";
            }
        
            Options options = dir == PrintDir.Horizontal ? horizontalOptions : verticalOptions;
        
            StringBuilder sb = new StringBuilder();
            sb.Append(options.opening);
            foreach (var item in collection)
            {
                sb.Append(func(item)).Append(options.separator);
            }

            // RemoveLast deletes only the separator's first character, the comma, and TrimEnd
            // drops the spaces or newline left after it. For 1 and 2 printed horizontally, "{ 1,
            // 2, " becomes "{ 1, 2 ", then "{ 1, 2", then "{ 1, 2 }". Trailing whitespace in the
            // last item's own text is trimmed as well.
            RemoveLast(sb, options.separator.Length);
            TrimEnd(sb);
            sb.Append(options.ending);
            return sb.ToString();
        }

        static StringBuilder RemoveLast(this StringBuilder builder)
        {
            return RemoveLast(builder, 1);
        }
    
        /// <summary>
        /// Deletes a single character, the one count positions from the end, when the builder holds
        /// at least count characters; otherwise the builder is left unchanged.
        /// </summary>
        static StringBuilder RemoveLast(this StringBuilder builder, int count)
        {
            if (builder.Length > count - 1)
            {
                builder.Remove(builder.Length - count, 1);
            }

            return builder;
        }

        /// <summary>
        /// Walks back to the last non-whitespace character and truncates after it; a builder
        /// holding only whitespace ends with length zero.
        /// </summary>
        static StringBuilder TrimEnd(this StringBuilder sb)
        {
            if (sb == null || sb.Length == 0) return sb;

            int i = sb.Length - 1;
            for (; i >= 0; i--)
                if (!char.IsWhiteSpace(sb[i]))
                    break;

            if (i < sb.Length - 1)
                sb.Length = i + 1;

            return sb;
        }
    }
}
