/*
 * Turns game actions into Amplitude analytics events, and reads the player's coin, diamond and
 * session figures from PlayerData at the moment each event fires. Any balance that changed before
 * the call is recorded with its new value. Ad requests share one event name, "ad_request", and ad
 * shows share "ad_show". A "type" property tells the placements apart, and "bonus" carries the
 * reward size. Many methods write a Unity debug log before the availability check, so those lines
 * appear in the console even when analytics are off.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Dordevel;

// ReSharper disable ConvertNullableToShortForm

public static class Analitics
{
    /// <summary>
    /// Each method logs one event only while PlayerData.IsAnaliticsAvailable is true, checked on
    /// every call. Purchase outcomes go to the Dordevel plugin before that check, so the plugin
    /// gets them even when the player has turned analytics off. Moving the SendEvent call below the
    /// return would drop them for those players.
    /// </summary>
    public static void PurchaseRestored(string idPurchase, string receipt)
    {
        // Only the receipt goes to the plugin. The product id is sent to Amplitude alone.
        DordevelLocator.getPlugin().SendEvent("inapp_restored", receipt);
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("inapp_restored", new Dictionary<string, object>
        {
            { "id", idPurchase }
        });
    }

    /// <summary>
    /// Same pattern as PurchaseRestored, but the plugin and Amplitude both get the event name
    /// "inapp_purchased".
    /// </summary>
    public static void PurchaseIsBought(string idPurchase, string receipt)
    {
        DordevelLocator.getPlugin().SendEvent("inapp_purchased", receipt);
        if (!PlayerData.IsAnaliticsAvailable) return;

        Amplitude.Instance.logEvent("inapp_purchased", new Dictionary<string, object>
        {
            { "id", idPurchase }
        });
    }

    /// <summary>
    /// Failed purchases follow the same path as successful ones, with the name
    /// "inapp_purchase_failed" in both places.
    /// </summary>
    public static void PurchaseFailed(string idPurchase, string receipt)
    {
        DordevelLocator.getPlugin().SendEvent("inapp_purchase_failed", receipt);
        if (!PlayerData.IsAnaliticsAvailable) return;

        Amplitude.Instance.logEvent("inapp_purchase_failed", new Dictionary<string, object>
        {
            { "id", idPurchase }
        });
    }

    public static void AdsRequestDoubleCoins(int bonus)
    {
        // The debug line includes the bonus value, while the AdsRequestX2 log below leaves the
        // amount out.
        UnityEngine.Debug.Log("ad_request_x2_upgrade " + bonus);
        if (!PlayerData.IsAnaliticsAvailable) return;

        // Every request placement uses this one event name. A new placement needs its own "type"
        // string, or it can't be told apart from the existing ones.
        Amplitude.Instance.logEvent("ad_request", new
            Dictionary<string, object>
            {
                { "type", "x2_upgrade" },
                { "bonus", bonus }
            });
    }

    /// <summary>
    /// countOfMoney is a double, so "bonus" for type "x2" holds a double while most other
    /// placements send an int. Anything reading "bonus" has to accept both.
    /// </summary>
    public static void AdsRequestX2(double countOfMoney)
    {
        UnityEngine.Debug.Log("ad_request_x2" );
        if (!PlayerData.IsAnaliticsAvailable) return;

        Amplitude.Instance.logEvent("ad_request", new
            Dictionary<string, object>
            {
                { "type", "x2" },
                { "bonus", countOfMoney }
            });
    }

    public static void AdsRequestNoCrystals()
    {
        UnityEngine.Debug.Log("ad_request_shop_crystal_popup");
        if (!PlayerData.IsAnaliticsAvailable) return;

        // The store lookup runs only after the availability check, so StoreItems is not touched
        // when analytics are off. The bonus is the goods count configured on the "Diamond_Free"
        // item, not the player's diamond balance.
        var crystals = StoreItems.Get("Diamond_Free").CountGoods;

        Amplitude.Instance.logEvent("ad_request", new
            Dictionary<string, object>
            {
                { "type", "shop_crystal_popup" },
                { "bonus", crystals }
            });
    }

    public static void AdsRequestFreeDiamond()
    {
        UnityEngine.Debug.Log("ad_request_free_ch" );
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("ad_request", new
            Dictionary<string, object>
            {
                { "type", "free_ch" },
                { "bonus", 1 }
            });
    }

    public static void AdsRequestFreeCat(int levelCat)
    {
        UnityEngine.Debug.Log("ad_request_free_cat");
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("ad_request", new
            Dictionary<string, object>
            {
                { "type", "free_cat" },
                { "bonus", levelCat}
            });
    }

    public static void AdsShowDoubleCoins(int bonus)
    {
        UnityEngine.Debug.Log("ad_show_x2_upgrade " + bonus);
        if (!PlayerData.IsAnaliticsAvailable) return;
        // The show events reuse the same "type" strings as their request counterparts, so a
        // request can be paired with its show by type.
        Amplitude.Instance.logEvent("ad_show", new
            Dictionary<string, object>
            {
                { "type", "x2_upgrade" },
                { "bonus", bonus }
            });
    }

    public static void AdsShowX2(double countOfMoney)
    {
        UnityEngine.Debug.Log("ad_show_x2");
        if (!PlayerData.IsAnaliticsAvailable) return;
        // As with the request version, "bonus" here is a double.
        Amplitude.Instance.logEvent("ad_show", new
            Dictionary<string, object>
            {
                { "type", "x2" },
                { "bonus", countOfMoney}
            });
    }

    public static void AdsShowFreeDiamond()
    {
        UnityEngine.Debug.Log("ad_show_free_ch");
        if (!PlayerData.IsAnaliticsAvailable) return;
        // A fixed bonus of 1, matching AdsRequestFreeDiamond.
        Amplitude.Instance.logEvent("ad_show", new
            Dictionary<string, object>
            {
                { "type", "free_ch" },
                { "bonus", 1 }
            });
    }

    public static void AdsShowFreeCat(int levelCat)
    {
        UnityEngine.Debug.Log("ad_show_free_cat");
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Sends the cat level as bonus, matching AdsRequestFreeCat.
        Amplitude.Instance.logEvent("ad_show", new
            Dictionary<string, object>
            {
                { "type", "free_cat" },
                { "bonus", levelCat}
            });
    }

    public static void AdsShowNoCrystals()
    {
        UnityEngine.Debug.Log("ad_show_shop_crystal_popup");
        if (!PlayerData.IsAnaliticsAvailable) return;

        // Reads the same "Diamond_Free" goods count as AdsRequestNoCrystals, so a request and its
        // show report the same bonus unless the store item changes between them.
        var crystals = StoreItems.Get("Diamond_Free").CountGoods;

        Amplitude.Instance.logEvent("ad_show",
            new Dictionary<string, object>
            {
                { "type", "shop_crystal_popup" },
                { "bonus", crystals }
            });
    }

    public static void CatWasOpened(int idCat)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;

        // The cat id goes under the key "type". "money" and "ch" are the balances at the moment of
        // the call.
        Amplitude.Instance.logEvent("cat_open",
            new Dictionary<string, object>
            {
                { "type", idCat },
                { "money", PlayerData.PlayerResourcesData.Coins },
                { "ch", PlayerData.PlayerResourcesData.Diamonds }
            });
    }

    public static void HatShopPopupOpened() 
    {
        if (!PlayerData.IsAnaliticsAvailable) return;

        Amplitude.Instance.logEvent("hat_shop_open",
            new Dictionary<string, object>
            {
                { "money", PlayerData.PlayerResourcesData.Coins },
                { "ch", PlayerData.PlayerResourcesData.Diamonds }
            });
    }

    public static void HatShopTryBuy(string result, int idCat, int idHat) 
    {
        if (!PlayerData.IsAnaliticsAvailable) return;

        // result is a caller-supplied string passed through unchanged. Elsewhere in the class, a
        // bool is mapped to fixed words instead.
        Amplitude.Instance.logEvent("hat_shop_purchase",
            new Dictionary<string, object>
            {   
                { "result", result },
                { "cat_type", idCat },
                { "hat_type", idHat },
                { "money", PlayerData.PlayerResourcesData.Coins },
                { "ch", PlayerData.PlayerResourcesData.Diamonds }
            });
    }

    public static void InnappWindowOpen()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Logged with no properties.
        Amplitude.Instance.logEvent("inapp_shop_open");
    }

    public static void IndicatorIsUsed(string name, bool status)
    {
        // The event name is built from the caller's name. For example, name "sound" gives the
        // event "sound_use", so every indicator produces its own event name.
        var result = string.Format("{0}_use", name);
        UnityEngine.Debug.Log(result);
        if (!PlayerData.IsAnaliticsAvailable) return;

        // A true status is sent as "on" and a false one as "off".
        Amplitude.Instance.logEvent(result, new Dictionary<string, object>
        {
            { "status", status ? "on" : "off" }
        });
    }

    public static void OfferPurchasePopupOpened() 
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Logged with no properties, under a capitalised name that differs in style from the other
        // events.
        Amplitude.Instance.logEvent("Offer_Purchase_Popup_Opened");
    }

    public static void SessionStart()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // All five values are read from PlayerData when the call is made, so this must run before
        // the new session changes any balance if the remaining amounts are meant to be
        // start-of-session figures.
        Amplitude.Instance.logEvent("session_start",
            new Dictionary<string, object>
            {   
                { "count", PlayerData.PlayerStatisticData.GetNowSession() },       //порядковый номер сессии
                { "money_remain", PlayerData.PlayerResourcesData.Coins },         //кол-во монет на момент начала сессии
                { "crystal_remain", PlayerData.PlayerResourcesData.Diamonds },    //кол-во кристаллов на момент начала сессии
                { "money_spent", PlayerData.PlayerStatisticData.SpendedCoins },
                { "crystal_spent" , PlayerData.PlayerStatisticData.SpendedDiamond }
            });
    }

    public static void RatedUs(bool isRated)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // The event name says "show", but the property records the answer: true becomes "yes" and
        // false becomes "no".
        Amplitude.Instance.logEvent("rate_us_show", new Dictionary<string, object>
        {
            {"result", isRated ? "yes" : "no"}
        });
    }

    public static void RegionWasOpened(int region)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;

        // The region number goes under the key "type", the same key CatWasOpened uses for the cat
        // id.
        Amplitude.Instance.logEvent("world_open",
            new Dictionary<string, object> 
            {   { "type", region },
                { "money", PlayerData.PlayerResourcesData.Coins },
                { "ch", PlayerData.PlayerResourcesData.Diamonds }
            });  
    }

    public static void TryBuyCat(TypeMoney typeMoney, int type, int count, bool result)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Any false result is recorded as "not_enough", so failures are not split by cause. The
        // typeMoney enum is passed as an object value, and Amplitude decides how it is serialised.
        Amplitude.Instance.logEvent("cat_shop_purchase", new Dictionary<string, object>
        {
            {"type", type},
            {"count", count},
            {"typeMoney", typeMoney},
            {"result", result ? "yes" : "not_enough"},
            {"money", PlayerData.PlayerResourcesData.Coins},
            {"ch", PlayerData.PlayerResourcesData.Diamonds}
        });
    }
    public static void TryBuyInappDiamonds(string idProduct, int count, bool result)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // "ch" is the count the caller passes in, while "total" is the player's current diamond
        // balance. A false result is recorded as "cancel".
        Amplitude.Instance.logEvent("inapp_shop_purchase",
            new Dictionary<string, object>
            {
                { "idProduct", idProduct },
                { "ch", count },
                { "total", PlayerData.PlayerResourcesData.Diamonds },
                { "result", result ? "yes" : "cancel" }
            });            
    }

    public static void TryBuyImprovement(string type, int level, bool result)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Same result mapping as TryBuyCat: true becomes "yes" and false becomes "not_enough",
        // along with a snapshot of the balances.
        Amplitude.Instance.logEvent("upgrade_purchase", new Dictionary<string, object>
        {
            {"type", type},
            {"level", level},
            {"result", result ? "yes" : "not_enough"},
            {"money", PlayerData.PlayerResourcesData.Coins},
            {"ch", PlayerData.PlayerResourcesData.Diamonds}
        });
    }

    public static void TutorialScenarioPassed(TypeTutorialScenario scenario)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;

        // The scenario is sent by its enum member name, so renaming a member of
        // TypeTutorialScenario changes the logged value.
        Amplitude.Instance.logEvent("tutorial", 
            new Dictionary<string, object> 
            {   
                { "scenario", scenario.ToString() }
            });            
    }

    public static void WorldButtonPressed(int num)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
    }

    public static void AppearanceTutorImportantButton(string nameEvent)
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // The caller's string is used as the event name exactly as given, so each distinct string
        // becomes a separate event in Amplitude.
        Amplitude.Instance.logEvent(nameEvent);
    }

    public static void TheFirstRegionIsFullNotify()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
    }

    public static void ShowNoDiamondFirst()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // This fixed event name marks the first not-enough-crystals popup. ShowNoDiamondSecond
        // uses a separate name so the two popups can be counted apart.
        Amplitude.Instance.logEvent("not_enough_crystals_popup_01");
    }

    public static void ShowNoDiamondSecond()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("not_enough_crystals_popup_02");
    }

    public static void X2EffectIsGot(int step)
    {
        // The step appears both in the debug line and as the "step" property.
        UnityEngine.Debug.Log("x2_effect_is_got:" + step);
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("x2_effect_is_got",
            new Dictionary<string, object>
            {
                { "step", step }
            });
    }

    public static void GlobalTaping(int num)
    {
        // This debug line is written on every call, even with analytics off, so frequent tapping
        // produces frequent log output.
        UnityEngine.Debug.Log("global_creature_click_new:" + num);
        if (!PlayerData.IsAnaliticsAvailable) return;
        Amplitude.Instance.logEvent("global_creature_click_new",
            new Dictionary<string, object>
            {
                { "num", num }
            });
    }

    public static void StartTutorialX2Effect()
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Logged with no properties.
        Amplitude.Instance.logEvent("start_tutor_x2Effect");
    }
    
    public static void OpenWikiPopup() 
    {
        if (!PlayerData.IsAnaliticsAvailable) return;
        // Logged with no properties.
        Amplitude.Instance.logEvent("open_wiki_popup");
    }
}
