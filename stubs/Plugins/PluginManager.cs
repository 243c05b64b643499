// Stand-in for the phone plugin layer: achievements, analytics, store, ads and the rate prompt, all kept in memory.
using System;
using System.Collections.Generic;

public class PluginManager
{
    public static PluginManager Instance = new PluginManager();
    public static SocialPlugin social = new SocialPlugin();
    public static AnalyticsPlugin analytics = new AnalyticsPlugin();
    public static IAPPlugin iap = new IAPPlugin();
    public static AdsPlugin ads = new AdsPlugin();

    // host side
    public int RateAsked;

    public void RateAsk()
    {
        RateAsked++;
    }

    // host side: fresh plugins, with no store handlers joined
    public static void Reset()
    {
        Instance = new PluginManager();
        social = new SocialPlugin();
        analytics = new AnalyticsPlugin();
        iap = new IAPPlugin();
        ads = new AdsPlugin();
    }
}

public class SocialPlugin
{
    // host side
    public Dictionary<eAchievement, float> Achievements = new Dictionary<eAchievement, float>();

    public void ReportAchievement(eAchievement achievement, float percent)
    {
        float best;
        if (!Achievements.TryGetValue(achievement, out best) || percent > best)
            Achievements[achievement] = percent;
    }
}

public class AnalyticsPlugin
{
    // host side
    public List<(eEvent, Dictionary<string, string>)> Events = new List<(eEvent, Dictionary<string, string>)>();

    public void TrackEvent(eEvent ev, Dictionary<string, string> parameters, bool timed)
    {
        Events.Add((ev, parameters));
    }
}

public class IAPPlugin
{
    public event Action<eIAP> OnPurchaseSuccess;
#pragma warning disable CS0067 // the store here never cancels and never sends products
    public event Action<eIAP> OnPurchaseCancelled;
    public event Action OnProductsSet;
#pragma warning restore CS0067
    public event Action<eIAP, string> OnPurchaseFailed;

    public IAPProduct GetIAPProduct(eIAP id)
    {
        return new IAPProduct(id);
    }

    // host side: each product asked for
    public List<eIAP> Asked = new List<eIAP>();

    // The store always answers unpaid.
    public void PurchaseProduct(eIAP id)
    {
        Asked.Add(id);
        if (OnPurchaseFailed != null)
            OnPurchaseFailed(id, "not paid");
    }

    // host side: tests only, a paid answer
    public void TestPurchaseSucceeded(eIAP id)
    {
        if (OnPurchaseSuccess != null)
            OnPurchaseSuccess(id);
    }
}

public class AdsPlugin
{
    // host side
    public int FullscreenAdsShown;

    public void ShowFullscreenAd(eAdNetwork network)
    {
        FullscreenAdsShown++;
    }
}
