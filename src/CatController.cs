/*
 * Keeps a pool of Cat objects built from a prefab and moves them between an inactive pool and an
 * active list as cats are shown and killed. Each pooled cat gets callbacks into this controller:
 * KillCat returns it to the pool, FindPairForCat picks the nearest partner with the same Id within
 * range, and MergeStartHandler stores the next-level cat in player data and shows it once the
 * merging cat raises MergeEndEvent. Init pre-builds the pool, and GetCat also grows it when it
 * runs out. Listeners are told each time a cat is shown and receive a running merge count.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class CatController : MonoBehaviour
{
    /// <summary>
    /// Event that calls when merge cats (count merge cats)
    /// </summary>
    public static event Action<int> CatsMergedEvent;

    /// <summary>
    /// Event that calls when a new cat appears
    /// </summary>
    public event Action CreatedNewCatEvent;


    [SerializeField] private Transform catsParent;
    [SerializeField] private GameObject catPrefab;
    /// <summary>
    /// Number of cats pre-built by Init; the pool can end up larger because GetCat creates more
    /// when it is empty.
    /// </summary>
    [SerializeField] private int numberOfCats = 10;
    /// <summary>
    /// Inactive cats ready for reuse, used as a stack: cats are taken from the end and returned to
    /// the end.
    /// </summary>
    private readonly List<Cat> poolCats = new List<Cat>();

    private readonly List<Cat> activeCats = new List<Cat>();
    /// <summary>
    /// Running total passed to CatsMergedEvent; it only grows while that event has a listener.
    /// </summary>
    private int countMergedCats;

    public void Init()
    {
        for (var i = 0; i < numberOfCats; i++) CreateCat();
    }

    /// <summary>
    /// Show the active cat.
    /// If a new cat is being shown than callback CreatedNewCatEvent will be called
    /// </summary>
    /// <param name="catItem">The cat to show</param>
    public void ShowCat(CatItem catItem, bool withPlaySound, bool spawnDiamond = false)
    {
        var cat = GetCat();

        cat.BecomeNewCat(catItem, withPlaySound, spawnDiamond);

        // Raised after every shown cat, including cats restored by ChangeRegionLogic when a region
        // loads.
        if (CreatedNewCatEvent != null) CreatedNewCatEvent();
    }

    /// <summary>
    /// Hide all active cat in the scene
    /// </summary>
    public void HideAllCat(float timeHiding)
    {
        activeCats.ForEach(x => { x.HideCat(timeHiding, true); });
    }

    public void DeactivateAllCats()
    {
        // Loops over a copy, so if HideCat leads to KillCat removing the cat from activeCats, the
        // loop is not disturbed.
        var cats = activeCats.ToArray();
        foreach (var cat in cats) cat.HideCat(0.5f, false);
    }

    public List<Cat> GetAllActiveCats()
    {
        // Returns a new list, so callers can change it without touching activeCats.
        return activeCats.ToList();
    }

    public void StartLightingActiveCats()
    {
        for (var i = 0; i < activeCats.Count; i++) activeCats[i].StartLighting();
    }

    private void CreateCat()
    {
        var g = Instantiate(catPrefab, catsParent);
        var cat = g.GetComponent<Cat>();
        cat.Init();

        // New instances start inactive; GetCat activates them when they are handed out.
        g.SetActive(false);

        cat.KillMeAction = KillCat;
        cat.FindPairFunc = FindPairForCat;
        cat.MergeStartEvent += MergeStartHandler;

        poolCats.Add(cat);
    }

    private Cat GetCat()
    {
        // An empty pool grows by one cat. Taking the last entry means removing it needs no
        // shifting.
        if (poolCats.Count == 0) CreateCat();
        var cat = poolCats[poolCats.Count - 1];
        poolCats.RemoveAt(poolCats.Count - 1);
        cat.gameObject.SetActive(true);
        activeCats.Add(cat);
        return cat;
    }

    private void KillCat(Cat cat)
    {
        // Reverse of GetCat: deactivate, drop from the active list, push back onto the pool.
        cat.gameObject.SetActive(false);
        activeCats.Remove(cat);
        poolCats.Add(cat);
    }

    /// <summary>
    /// Try to find a pair for merging
    /// </summary>
    /// <param name="cat1">First found cat</param>
    /// <param name="cat2">Second found cat</param>
    public void GetPairForMerge(ref Cat cat1, ref Cat cat2)
    {
        try
        {
            // Cats already merging are not offered again as a pair.
            var availableCats = activeCats.Where(x => !x.IsMergingCat);

            // Groups cats by Id and shuffles the groups with a random sort key, so the chosen Id
            // varies between calls. Within a group, the first two cats in activeCats order are
            // taken.
            var orderedGroups = availableCats.GroupBy(x => x.GetId).OrderBy(x => UnityEngine.Random.value);

            // If no group has two cats, cat1 and cat2 keep the values the caller passed in.
            foreach (var group in orderedGroups)
            {
                var countInGroup = group.Count();
                if (countInGroup >= 2)
                {
                    var catsInGroup = group.ToArray();
                    cat1 = catsInGroup[0];
                    cat2 = catsInGroup[1];
                    return;
                }
            }
        }
        catch
        {
            // Any exception while searching leaves both outputs null.
            cat1 = cat2 = null;
        }
    }

    /// <summary>
    /// The function that is called by the cat to find a pair for itself.
    /// If there are several cats with the same Id, then the nearest one is chosen.
    /// Condition: the squared distance must not exceed the merge radius scaled by the cat's size
    /// </summary>
    /// <param name="whoAsks"></param>
    /// <returns></returns>
    private Cat FindPairForCat(Cat whoAsks)
    {
        // The asking cat's ScaleFactor, for its level in the current universe, scales the allowed
        // merge distance.
        var thisCatScaleFactor =
            CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, whoAsks.GetId).ScaleFactor;

        // Compares squared distance with RadiusOfMergeCats / BaseScaleFactor * scale. A scale of
        // 0.276 gives 4, so cats within 2 units qualify. A scale of 0.552 gives 8, a distance of
        // about 2.83.
        var cats = activeCats.Where(x => x != whoAsks
                                         && x.GetId == whoAsks.GetId
                                         && !x.IsMergingCat
                                         && (x.GetPosition - whoAsks.GetPosition).sqrMagnitude <=
                                         Constants.RadiusOfMergeCats / Constants.BaseScaleFactor * thisCatScaleFactor);

        var catsArray = cats.ToArray();

        if (!catsArray.Any()) return null;  

        // Returns the first cat whose squared distance is within 0.01 of the minimum. That is the
        // nearest cat, with ties settled by activeCats order.
        var minDistance = catsArray.Min(x => (x.GetPosition - whoAsks.GetPosition).sqrMagnitude);

        return catsArray.First(x =>
            Math.Abs((x.GetPosition - whoAsks.GetPosition).sqrMagnitude - minDistance) < 0.01f);
    }

    public void MergeStartHandler(Cat cat, Vector3 position)
    {
        // Merging two cats of Id n produces Id n+1, looked up in the current universe.
        var nextCatId = cat.GetId + 1;
        var catDbItem = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, nextCatId);
        var isLastCatInUniverse =
            CatsAndUniversesDB.IsLastCatInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, catDbItem);

        // The last cat of a universe appears at the centre of the life zone, not at the merge
        // point.
        var newCatItem = new CatItem
        {
            Id = nextCatId,
            IdRegion = catDbItem.IdRegion,
            Position = !isLastCatInUniverse ? position : (Vector3)CatsLifeZone.GetCenterOfZone
        };

        if (isLastCatInUniverse)
        {
            // For the last cat, the first copy is stored as a new cat. If the player already owns
            // one, only AddNewCatInRegion is called with its region.
            if (PlayerData.PlayerResourcesData.GetCountCatsById(nextCatId) == 0)
                PlayerData.PlayerResourcesData.AddNewCat(newCatItem);
            else
                PlayerData.PlayerProgressData.AddNewCatInRegion(catDbItem.IdRegion);
        }
        else
        {
            // Player data is updated when the merge starts, before the new cat is visible.
            PlayerData.PlayerResourcesData.AddNewCat(newCatItem);
        }

        // Display waits for the merging cat's MergeEndEvent. The cloud is scaled by the new
        // level's ScaleFactor.
        cat.MergeEndEvent += () =>
        {
            var mergeCloud = MergeCloudObjectsPool.GetMergeCloud();
            mergeCloud.Show(newCatItem.Position, catDbItem.ScaleFactor * Vector3.one);

            ShowCat(newCatItem, false, false);

            for (int i = 0; i < 1; i++)
            {
                var spark = SparkObjectPool.GetSpark();
                if (spark == null) continue;
                // The spark starts half a unit above the new cat, then moves over 0.7 to a random
                // point up to 1 unit to either side and up to 1.8 units above it.
                spark.GetTransform.position = ((Vector3)newCatItem.Position).SetY(newCatItem.Position.y + 0.5f);
                spark.StartMoveFromCatAndJumpToProgress(new Vector2(UnityEngine.Random.Range(newCatItem.Position.x - 1f, newCatItem.Position.x + 1f), UnityEngine.Random.Range(newCatItem.Position.y, newCatItem.Position.y + 1.8f)), 0.7f);
            }
            
            // The listener receives the total number of merges finished so far.
            if (CatsMergedEvent != null)
            {
                countMergedCats++;
                CatsMergedEvent(countMergedCats);
            }
        };
    }
}
