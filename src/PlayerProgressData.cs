/*
 * Serializable progress record holding lists of improvements, opened cats per region, universe
 * levels, bought-cat counts and passed tutorials. It also keeps the capsule index, the active
 * universe and a merge count. The companion types CountBoughtCats, OpenedCatInfo and RegionInfo
 * hold the per-entry data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerProgressData
{
    public List<ImprovementData> improvements;
    public List<RegionInfo> OpenedCatsInRegion;
    public List<int> LevelsOfUniverses; 
    /// <summary>
    /// The constructor does not create this list, so it is null on a fresh object until assigned.
    /// </summary>
    public List<CountBoughtCats> CountOfBoughtCatsForMoney;
    public List<TypeTutorialScenario> PassedTutorialScenarios;
    [Obsolete("It's not using more. Use CountOfBoughtCatsForMoney list")]
    public List<int> CountOfBoughtCats;
    [Obsolete("It's not using more. Use OpenedCatsInRegion list")]
    public List<int> NumberOfOpenedCatsInRegion;

    public PlayerProgressData()
    {
        improvements = new List<ImprovementData>();

        // Capacity 5 only reserves space; the list starts empty.
        OpenedCatsInRegion = new List<RegionInfo>(5);
        LevelsOfUniverses = new List<int>();
        PassedTutorialScenarios = new List<TypeTutorialScenario>();
        CountOfBoughtCats = new List<int>();
        // Unlike the other lists, this one starts with a single element, 1.
        NumberOfOpenedCatsInRegion = new List<int>(5)
        {
            1
        };
    }
    
    public int IndexCapsule { get; set; }
    public int ActiveUniverse { get; set; }
    public int MergeCount;
}

[Serializable]
public class CountBoughtCats
{
    public int ForCoins;
    public int ForDiamonds;
}

[Serializable]
public class OpenedCatInfo
{
    public bool IsShowedInWiki;
    public bool IsBoughtInStore;
}

[Serializable]
public class RegionInfo
{
    public List<OpenedCatInfo> OpenedCats = new List<OpenedCatInfo>();
}
