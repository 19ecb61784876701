using System;
using System.Text;
using GameAnalyticsSDK;

/// <summary>
/// The game's analytics calls, handed to GameAnalytics. A design event is its non-empty parts
/// joined with ':' (GameAnalytics takes at most five); a resource event is a currency flowing in
/// (source) or out (sink) for an item type and item id.
/// </summary>
public static class RAnalytics
{
    public enum Currencies
    {
        Hard,
        Soft,
        FP
    }

    public enum ItemTypes
    {
        NewUser,
        Achievement,
        Contract,
        License,
        LicenseSkipE,
        LicenseSkipT,
        MoneyConv,
        OtherFlight,
        OtherFlightSkipT,
        Route,
        Tournament,
        Purchase
    }

    private const int MAX_DESIGN_PARTS = 5;

    public static void DesignEvents(string part1, string part2, string part3 = null, string part4 = null, string part5 = null)
    {
        StringBuilder eventId = new StringBuilder();
        int parts = 0;
        string[] all = { part1, part2, part3, part4, part5 };
        for (int i = 0; i < all.Length && parts < MAX_DESIGN_PARTS; i++)
        {
            if (string.IsNullOrEmpty(all[i]))
            {
                continue;
            }
            if (parts > 0)
            {
                eventId.Append(':');
            }
            eventId.Append(all[i]);
            parts++;
        }

        if (parts == 0)
        {
            return;
        }

        RConsole.Log("Design event " + eventId, DebugTags.DEBUG_GAMEANALYTICS);
        GameAnalytics.NewDesignEvent(eventId.ToString());
    }

    public static void SourceResource(Currencies currency, int amount, ItemTypes itemType, string itemId)
    {
        ResourceEvent(GAResourceFlowType.Source, currency, amount, itemType, itemId);
    }

    public static void SinkResource(Currencies currency, int amount, ItemTypes itemType, string itemId)
    {
        ResourceEvent(GAResourceFlowType.Sink, currency, amount, itemType, itemId);
    }

    /// <summary>
    /// Zero or negative amounts are not reported.
    /// </summary>
    private static void ResourceEvent(GAResourceFlowType flow, Currencies currency, int amount, ItemTypes itemType, string itemId)
    {
        if (amount <= 0)
        {
            return;
        }

        string id = string.IsNullOrEmpty(itemId) ? itemType.ToString() : itemId;
        RConsole.Log(StringExt.Format("Resource event {0} {1} {2} {3} {4}", flow, currency, amount, itemType, id), DebugTags.DEBUG_GAMEANALYTICS);
        GameAnalytics.NewResourceEvent(flow, currency.ToString(), amount, itemType.ToString(), id);
    }
}
