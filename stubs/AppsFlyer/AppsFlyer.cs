// Stand-in for the AppsFlyer Unity SDK: nothing is sent; with no SDK there is no AppsFlyer id
// and no conversion data ever arrives.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
    }

    public static void enableUninstallTracking(string senderId)
    {
    }

    public static string getAppsFlyerId()
    {
        return string.Empty;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}
