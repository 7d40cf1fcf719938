// Stand-in for the analytics service: every reported event is printed with Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Analytics
{
    /// <summary>Pending events by name; parameters added from any scene are merged until the event is reported.</summary>
    static readonly Dictionary<string, Dictionary<string, object>> pending = new Dictionary<string, Dictionary<string, object>>();

    public static void Init()
    {
    }

    public static void ReportEvent(string eventName, Dictionary<string, object> parameters)
    {
        Print("event", eventName, parameters);
    }

    public static void AddPendingEvent(string eventName, Dictionary<string, object> parameters)
    {
        Dictionary<string, object> merged;
        if (!pending.TryGetValue(eventName, out merged))
        {
            merged = new Dictionary<string, object>();
            pending[eventName] = merged;
        }
        if (parameters != null)
        {
            foreach (var kv in parameters) merged[kv.Key] = kv.Value;
        }
    }

    /// <summary>Reports the merged pending event of that name, if any, and clears it.</summary>
    public static void ReportPendingEvent(string eventName)
    {
        Dictionary<string, object> merged;
        if (pending.TryGetValue(eventName, out merged))
        {
            pending.Remove(eventName);
            ReportEvent(eventName, merged);
        }
    }

    public static void ReportStoreEvent(string eventName, Dictionary<string, object> parameters)
    {
        Print("store event", eventName, parameters);
    }

    public static void ReportTransaction(string itemId, decimal price, string receipt)
    {
        Debug.Log("[Analytics] transaction " + itemId + " price=" + price);
    }

    public static void ReportGoogleIAPEvent(string itemId, string name, string localId, string purchaseType, float price, int quantity, string currency)
    {
        Debug.Log("[Analytics] iap " + itemId + " (" + name + ", " + localId + ", " + purchaseType + ") " + quantity + " x " + price + " " + currency);
    }

    static void Print(string kind, string eventName, Dictionary<string, object> parameters)
    {
        string args = parameters == null ? "" : string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value));
        Debug.Log("[Analytics] " + kind + " " + eventName + " {" + args + "}");
    }
}
