// Stand-in for the Prime31 plugins' shared helpers (P31Error, HTTPVerb, DateTimeExtensions, SimpleJson, fire()).
using System;

namespace Prime31
{
    public class P31Error
    {
        public string message;

        public P31Error(string message)
        {
            this.message = message;
        }
    }

    public enum HTTPVerb { GET, POST, DELETE }

    public static class DateTimeExtensions
    {
        /// <summary>Whole seconds since 1970-01-01 UTC.</summary>
        public static long toEpochTime(this DateTime self)
        {
            return (self.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerSecond;
        }
    }

    public static class SimpleJson
    {
        public static string encode(object obj)
        {
            return System.Text.Json.JsonSerializer.Serialize(obj);
        }
    }

    public static class ActionExtensions
    {
        public static void fire(this Action handler)
        {
            if (handler != null) handler();
        }

        public static void fire<T>(this Action<T> handler, T param)
        {
            if (handler != null) handler(param);
        }
    }
}
