/*
 * Wraps the saved PlayerProgressData and reads and writes its fields directly, so every change
 * lands in the object that PlayerData serializes. Lists indexed by region, universe or creature id
 * grow with default entries when written, and reads past their end return 0 or null.
 * AddNewCatInRegion raises OpenedNewCatEvent after each opened kind is recorded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Access layer over the stored progress; hands out the stored objects themselves.
/// </summary>
public class PlayerProgressDataWrapper
{
    public event Action OpenedNewCatEvent;

    private readonly PlayerProgressData data;

    public PlayerProgressDataWrapper(PlayerProgressData data)
    {
        this.data = data;
    }

    public int GetActualUniverse { get { return data.ActiveUniverse; } }

    public int MergeCount
    {
        get { return data.MergeCount; }
        set { data.MergeCount = value; }
    }

    /// <summary>
    /// Post-increment returns the stored index and then advances it, so consecutive calls give new
    /// capsule indexes, e.g. 5 and then 6.
    /// </summary>
    public int GetNextIndexCapsule { get { return data.IndexCapsule++; } }

    /// <summary>
    /// Kinds are opened in id order, so the total is the number of kinds opened (the last kind
    /// counts once per level in region 4).
    /// </summary>
    public int GetCountOpenedCats()
    {
        int count = 0;
        foreach (RegionInfo region in data.OpenedCatsInRegion)
        {
            count += region.OpenedCats.Count;
        }
        return count;
    }

    public int GetCountOpenedCatsInRegion(int region)
    {
        // A region not yet in the list counts as 0 opened kinds.
        return region < data.OpenedCatsInRegion.Count ? data.OpenedCatsInRegion[region].OpenedCats.Count : 0;
    }

    public int GetCountOpenedRegions
    {
        // Empty RegionInfo entries created by the padding in AddNewCatInRegion are not counted as
        // opened regions.
        get { return data.OpenedCatsInRegion.FindAll(x => x.OpenedCats.Count > 0).Count; }
    }

    public void AddNewCatInRegion(int region)
    {
        // Pads with empty regions so the index exists; opening a kind in region 2 on an empty list
        // creates regions 0, 1 and 2.
        while (data.OpenedCatsInRegion.Count <= region)
        {
            data.OpenedCatsInRegion.Add(new RegionInfo());
        }
        data.OpenedCatsInRegion[region].OpenedCats.Add(new OpenedCatInfo());

        if (OpenedNewCatEvent != null)
            OpenedNewCatEvent();
    }

    public int GetLevelUniversity(int universe)
    {
        // A universe never levelled up reads as level 0.
        return universe < data.LevelsOfUniverses.Count ? data.LevelsOfUniverses[universe] : 0;
    }

    public void AddLevelToUniverse(int universe)
    {
        // Pads with zero levels so the increment below has an entry, e.g. universe 1 on an empty
        // list adds two zeros, then sets index 1 to 1.
        while (data.LevelsOfUniverses.Count <= universe)
        {
            data.LevelsOfUniverses.Add(0);
        }
        data.LevelsOfUniverses[universe]++;
    }

    /// <summary>
    /// The restart: opened kinds, bought counts and merges go; tutorials, improvements and
    /// universe levels stay.
    /// </summary>
    public void ClearProgress()
    {
        data.OpenedCatsInRegion.Clear();
        // Null instead of an empty list; every reader and writer of this list checks for null
        // first.
        data.CountOfBoughtCatsForMoney = null;
        data.MergeCount = 0;
    }

    public ImprovementData GetImprovementData(TypeImprovement typeImprovement)
    {
        ImprovementData improvement = data.improvements.Find(x => x.Id == (int)typeImprovement);
        // A missing entry is created and stored, so even a read adds the improvement to the save.
        if (improvement == null)
        {
            improvement = new ImprovementData((int)typeImprovement);
            data.improvements.Add(improvement);
        }
        return improvement;
    }

    public bool IsTypeTutorialScenarioPassed(TypeTutorialScenario scenario)
    {
        return data.PassedTutorialScenarios.Contains(scenario);
    }

    public void SetTypeTutorialScenarioAsPass(TypeTutorialScenario scenario)
    {
        if (!data.PassedTutorialScenarios.Contains(scenario))
            data.PassedTutorialScenarios.Add(scenario);
    }

    public int GetCountPassedTutorialScenarios()
    {
        return data.PassedTutorialScenarios.Count;
    }

    public int GetCountOfBoughtCat(int idCat, TypeMoney typeMoney)
    {
        if (data.CountOfBoughtCatsForMoney == null || idCat >= data.CountOfBoughtCatsForMoney.Count) return 0;

        CountBoughtCats count = data.CountOfBoughtCatsForMoney[idCat];
        return typeMoney == TypeMoney.Diamond ? count.ForDiamonds : count.ForCoins;
    }

    /// <summary>
    /// Counts a creature bought in the shop for coins or diamonds; one got for an ad is no purchase.
    /// </summary>
    public void AddBoughtCat(int idCat, TypeMoney typeMoney)
    {
        if (typeMoney == TypeMoney.Free) return;

        if (data.CountOfBoughtCatsForMoney == null)
            data.CountOfBoughtCatsForMoney = new List<CountBoughtCats>();
        // Pads with empty counters up to idCat, so each kind's counts sit at its own id.
        while (data.CountOfBoughtCatsForMoney.Count <= idCat)
        {
            data.CountOfBoughtCatsForMoney.Add(new CountBoughtCats());
        }

        if (typeMoney == TypeMoney.Diamond)
            data.CountOfBoughtCatsForMoney[idCat].ForDiamonds++;
        else
            data.CountOfBoughtCatsForMoney[idCat].ForCoins++;
    }

    public bool IsCountOfCatBougth3()
    {
        if (data.CountOfBoughtCatsForMoney == null) return false;

        int count = 0;
        foreach (CountBoughtCats item in data.CountOfBoughtCatsForMoney)
        {
            count += item.ForCoins + item.ForDiamonds;
        }
        // Counts purchases across all kinds and both currencies, e.g. two kinds bought for coins
        // and one for diamonds give 3.
        return count >= 3;
    }

    public void SetCatAsShowedInWiki(int idCat)
    {
        OpenedCatInfo info = GetOpenedCatInfo(idCat);
        if (info != null)
            info.IsShowedInWiki = true;
    }

    public bool AreThereAnyNotShowedTypeCatInWiki()
    {
        int countKinds = CatsAndUniversesDB.GetAllCatInfos(GetActualUniverse).Length;
        for (int id = 0; id < countKinds; id++)
        {
            OpenedCatInfo info = GetOpenedCatInfo(id);
            // Kinds open in id order, so the first unopened id ends the scan; no later kind can
            // still be waiting for the wiki.
            if (info == null) return false;
            if (!info.IsShowedInWiki) return true;
        }
        return false;
    }

    /// <summary>
    /// Kinds open in id order, region after region, so the id walks through the regions' lists.
    /// </summary>
    private OpenedCatInfo GetOpenedCatInfo(int idCat)
    {
        foreach (RegionInfo region in data.OpenedCatsInRegion)
        {
            // With regions holding 3 and 2 opened kinds, id 4 skips region 0 (becoming 1) and
            // returns region 1's second entry.
            if (idCat < region.OpenedCats.Count) return region.OpenedCats[idCat];
            idCat -= region.OpenedCats.Count;
        }
        return null;
    }
}
