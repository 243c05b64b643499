// Stand-in for the phone plugin layer's ids: achievements, analytics events, store products, ad networks.
public enum eAchievement
{
    buddha,
    die_4sec,
    dustoff_hero,
    dustoff_legend,
    dustoff_lvl_1,
    dustoff_lvl_2,
    dustoff_lvl_3,
    dustoff_survivor,
    hurry_guys,
    jungle_pilot,
    rambo,
    scout_spinning,
    scout_spinning_full,
    tough_pilot
}

public enum eEvent { success, failed }

public enum eIAP { FullVersion, RemoveAds }

public enum eAdNetwork { AdMob }
