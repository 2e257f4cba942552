using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The diamond magnet, started by GuiController.StartMagnetProcessEvent: spends the diamond, pulls
/// the region's creatures and capsules into the hole, opens the capsules and merges every equal pair
/// in the save, throws the results back, then hands control back to the player.
/// </summary>
public class MagnetUsageLogic
{
    private readonly CatController catController;
    private readonly CapsuleController capsuleController;
    private readonly OldMagnetController oldMagnetController;
    private readonly Action onFinishMagnetUsageAction;

    private List<Capsule> capsulesInMagnet;
    private int region;
    private bool wasGamePaused;

    public MagnetUsageLogic(CatController catController, CapsuleController capsuleController, OldMagnetController oldMagnetController, Action onFinishMagnetUsageAction)
    {
        this.catController = catController;
        this.capsuleController = capsuleController;
        this.oldMagnetController = oldMagnetController;
        this.onFinishMagnetUsageAction = onFinishMagnetUsageAction;
    }

    public void StartMagnetProcess()
    {
        // Set before the popup closes, so the main canvas stays blocked.
        PlayerData.IsMagnetActivated = true;
        PlayerData.PlayerResourcesData.RemoveMoney(1, TypeMoney.Diamond);
        // New capsules, auto-merges and auto-bursts wait while the magnet runs.
        wasGamePaused = GameController.Instance.IsGamePaused;
        GameController.Instance.SetPauseGame(true);

        region = PlayerData.ActualRegion;
        capsulesInMagnet = region == 0 ? capsuleController.GetActiveCapsules() : new List<Capsule>();
        oldMagnetController.SetCatsInMagnetZone(catController.GetAllActiveCats().Where(x => !x.IsMergingCat).ToList());
        oldMagnetController.SetCapsulesInMagnetZone(capsulesInMagnet);
        oldMagnetController.StepMagnetProcessEvent += MagnetProcessEnded;
        oldMagnetController.StartMagnetProcess();
    }

    private void MagnetProcessEnded()
    {
        oldMagnetController.StepMagnetProcessEvent -= MagnetProcessEnded;

        var newCats = new List<CatItem>();
        OpenCapsules(newCats);
        var countMerge = MergeEqualPairs(newCats);

        // Every creature of the region is shown again; new ones that belong to another region are
        // shown too, so their kind opens and they fly to their region's button.
        var catsBefore = catController.GetAllActiveCats();
        foreach (var catItem in PlayerData.PlayerResourcesData.GetCatsInRegion(region).ToList())
            catController.ShowCat(catItem, false);
        foreach (var catItem in newCats.Where(x => x.IdRegion != region))
            catController.ShowCat(catItem, false);

        var catsToThrow = catController.GetAllActiveCats().Where(x => !catsBefore.Contains(x) && !x.IsMergingCat).ToList();
        oldMagnetController.SetCatsInMagnetZone(catsToThrow);
        oldMagnetController.StepMagnetProcessEvent += AntiMagnetProcessEnded;
        oldMagnetController.StartAntiMagnetProcess(countMerge);
    }

    private void AntiMagnetProcessEnded()
    {
        oldMagnetController.StepMagnetProcessEvent -= AntiMagnetProcessEnded;

        PlayerData.IsMagnetActivated = false;
        GameController.Instance.SetPauseGame(wasGamePaused);
        // An open popup (a new kind) keeps the canvas blocked; its closing unblocks it.
        if (BasePopup.GetCountPopups == 0)
            GuiController.Instance.SetBlockOfMainCanvas(false);

        if (onFinishMagnetUsageAction != null)
            onFinishMagnetUsageAction();
    }

    /// <summary>
    /// Each pulled capsule hatches in the save, as a tapped one would (the StartCatLevel kind).
    /// </summary>
    private void OpenCapsules(List<CatItem> newCats)
    {
        var startCatLevel = PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.StartCatLevel);
        var idNewCat = startCatLevel.IsBoughtForUsing
            ? (int)ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.StartCatLevel,
                Mathf.Min(startCatLevel.Level, ImprovementsDB.GetMaxLevel(TypeImprovement.StartCatLevel))).Value
            : 0;
        var catInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idNewCat);

        foreach (var capsule in capsulesInMagnet)
        {
            var capsuleItem = PlayerData.PlayerResourcesData.GetCapsule(capsule.GetIndexCapsule, true);
            if (capsuleItem.Equals(default(CapsuleItem)))
                continue;

            var newCatItem = new CatItem { Id = idNewCat, IdRegion = catInfo.IdRegion, Position = capsuleItem.Position };
            PlayerData.PlayerResourcesData.AddNewCat(newCatItem);
            newCats.Add(newCatItem);
        }
    }

    /// <summary>
    /// Merges the pairs of each kind the region holds now (results don't merge again). A merge into
    /// another region that already holds 16 creatures is skipped, as the other merges do.
    /// </summary>
    private int MergeEqualPairs(List<CatItem> newCats)
    {
        var universe = PlayerData.PlayerProgressData.GetActualUniverse;
        var resources = PlayerData.PlayerResourcesData;
        var countMerge = 0;
        var groups = resources.GetCatsInRegion(region).GroupBy(x => x.Id).OrderBy(x => x.Key).Select(x => x.ToList()).ToList();

        foreach (var cats in groups)
        {
            var id = cats[0].Id;
            if (CatsAndUniversesDB.IsLastCatInUniverse(universe, CatsAndUniversesDB.GetCatInfo(universe, id)))
                continue;

            var nextCatInfo = CatsAndUniversesDB.GetCatInfo(universe, id + 1);
            var isLastCat = CatsAndUniversesDB.IsLastCatInUniverse(universe, nextCatInfo);
            for (int i = 0; i + 1 < cats.Count; i += 2)
            {
                if (nextCatInfo.IdRegion != region && resources.GetCountCatsByRegion(nextCatInfo.IdRegion) >= Constants.MaxNumberOfObjectsInRegion)
                    break;

                resources.RemoveCat(cats[i]);
                resources.RemoveCat(cats[i + 1]);
                countMerge++;

                var newCatItem = new CatItem
                {
                    Id = id + 1,
                    IdRegion = nextCatInfo.IdRegion,
                    Position = isLastCat ? (Vector3)CatsLifeZone.GetCenterOfZone : (Vector3)CatsLifeZone.GetRandomVector2
                };
                // The universe's last creature is kept once; another one counts as a level.
                if (isLastCat && resources.GetCountCatsById(id + 1) != 0)
                {
                    PlayerData.PlayerProgressData.AddNewCatInRegion(nextCatInfo.IdRegion);
                    continue;
                }

                resources.AddNewCat(newCatItem);
                newCats.Add(newCatItem);
            }
        }
        return countMerge;
    }
}
