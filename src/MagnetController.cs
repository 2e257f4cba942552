/*
 * Merges two cats of the same id into the next id on a repeating countdown, controlled by the
 * Magnet improvement. TimerTillMagnet runs on each update tick, fills the button bar, and calls
 * StartMerge when the countdown runs out. In region 0, StartMergingProcess tweens the two live
 * cats to a random point; anywhere else the merge happens on saved data only. StartMerge sets the
 * shared fields newCatId, newPosition and the saved cat items before CreateNewCat and CatsMerged
 * read them. canUseMagnet stays false while a merge is underway, which pauses the countdown.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class MagnetController : MonoBehaviour
{
    /// <summary>
    /// Set in Start. The static Refresh and StartMergeTest go through it, so they need Start to
    /// have run first.
    /// </summary>
    private static MagnetController instance;

    [SerializeField]
    private float animationTime = 1f;

    [SerializeField]
    private ButtonSwitcher magnetButton;

    [SerializeField]
    private CatController catController;

    [SerializeField]
    private Transform magnetObject;

    [SerializeField]
    private SoundName mergeMagnetSound;

    private FillImageBar magnetFillStatus;
    /// <summary>
    /// Cleared when a merge starts and set again when it ends. While it is false, TimerTillMagnet
    /// does not count down.
    /// </summary>
    private bool canUseMagnet = true;

    /// <summary>
    /// Id of the cat the merge produces, one above the merged cats' id. CreateNewCat uses this
    /// field, not the id on the CatDBItem passed to it.
    /// </summary>
    private int newCatId;
    private Vector3 newPosition;
    /// <summary>
    /// Non-null only while the region 0 tween is running. The region change handler uses this to
    /// tell that a merge is unfinished.
    /// </summary>
    private Sequence mergingSequences;
    private Cat cat1;
    private Cat cat2;

    /// <summary>
    /// Saved data of the two tweened cats, kept so the region change handler can remove them if the
    /// tween is cut short.
    /// </summary>
    private CatItem saveCatItem1;
    private CatItem saveCatItem2;

    private float timer;
    /// <summary>
    /// Countdown length at its last reset, used to turn timer into a fill fraction.
    /// </summary>
    private float fullTimer;
    ImprovementData improvementData;

    private void Start()
    {
        magnetFillStatus = magnetButton.GetComponent<FillImageBar>();
        instance = this;
        // If the region changes mid-tween, the tween is killed before its OnComplete runs. This
        // handler therefore does the data side of the merge itself: it removes both saved cats,
        // adds the merged one and counts the merge, without the cloud or spark effects.
        GuiController.Instance.StartChangeRegionEvent += (int value) =>
        {
            if (mergingSequences != null)
            {
                StopMergingProcess();

                //remove save cats
                PlayerData.PlayerResourcesData.RemoveCat(saveCatItem1);
                PlayerData.PlayerResourcesData.RemoveCat(saveCatItem2);

                //add merged cat
                CatDBItem mergedCatDataInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, newCatId);
                CreateNewCat(mergedCatDataInfo);

                //add counter for merge to scale
                MergeScaleController.AddMerge();

                magnetObject.gameObject.SetActive(false);
                canUseMagnet = true;
            }
        };
        TimeController.Instance.OnUpdateEvent += TimerTillMagnet;
        // Reads the improvement level straight from PlayerData, so it does not need
        // improvementData to be set yet. Refresh below does need it.
        SetTimerToNewValue();
        improvementData = PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.Magnet);
        Refresh();
    }

    public static void StartMergeTest()
    {
        instance.StartMerge();
    }

    [ContextMenu("StartMerge")]
    public bool StartMerge()
    {
        bool startMergeSuccessful = false;
        cat1 = null;
        cat2 = null;

        saveCatItem1 = null;
        saveCatItem2 = null;
        // A live tweened merge happens only when region 0 is shown and no region switch is
        // running. Otherwise the else branch merges region 0 cats in saved data.
        if (PlayerData.ActualRegion == 0 && GameController.Instance.IsChangingRegion == false)
        {
          
            catController.GetPairForMerge(ref cat1, ref cat2);
            if (cat1 == null)
            {
                return startMergeSuccessful;
            }

            CatDBItem resultMergeCatDBItem = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, cat1.GetId + 1);
            CatDBItem actualCatDBItem = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, cat1.GetId);

            // A merge is refused when the next id belongs to a different region that already holds
            // Constants.MaxNumberOfObjectsInRegion cats.
            if (resultMergeCatDBItem.IdRegion != actualCatDBItem.IdRegion && PlayerData.PlayerResourcesData.GetCountCatsByRegion(resultMergeCatDBItem.IdRegion) >= Constants.MaxNumberOfObjectsInRegion)
            {
                return startMergeSuccessful;
            }

            canUseMagnet = false;
            cat1.SetNewCatAI(TypeAI.PassiveBehaviour);
            cat2.SetNewCatAI(TypeAI.PassiveBehaviour);

            saveCatItem1 = cat1.GetSavesCatItem;
            saveCatItem2 = cat2.GetSavesCatItem;

            newCatId = cat1.GetId +1;
            cat1.SetCatAsMergining();
            cat2.SetCatAsMergining();

            // Chained assignment: the magnet marker and newPosition get the same random point, so
            // the new cat appears where the two cats meet.
            magnetObject.position = newPosition = CatsLifeZone.GetRandomVector2;

            StartMergingProcess();
            magnetObject.gameObject.SetActive(true);
            startMergeSuccessful = true;
        }
        else
        {
            IOrderedEnumerable<IGrouping<int, CatItem>> groupCat = null;
            try
            {// get all cats and get only who has equals id
                // Groups saved region 0 cats by id, keeps ids with at least two cats, and orders
                // the groups by a random key, so the pair that merges is picked at random.
                groupCat = PlayerData.PlayerResourcesData.GetCatsInRegion(0).GroupBy(x => x.Id).Where(x => x.Count() >=2).OrderBy(x => UnityEngine.Random.value);
            }
            catch
            {
            }
            // groupCat stays null only when the try block threw. In that case nothing merges.
            if(groupCat == null)
            {
                return startMergeSuccessful;
            }
          
           
            foreach (IGrouping<int, CatItem> group in groupCat)
            {
                int countSameIDCats = group.Count();
                if (countSameIDCats >= 2)
                {
                    CatItem[] catsForMerging = group.ToArray();

                    CatDBItem resultMergeCatDBItem = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, catsForMerging[0].Id + 1);
                    CatDBItem actualCatDBItem = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, catsForMerging[0].Id);

                    // Returns instead of trying the next group, so one full target region ends the
                    // whole attempt.
                    if (resultMergeCatDBItem.IdRegion != actualCatDBItem.IdRegion && PlayerData.PlayerResourcesData.GetCountCatsByRegion(resultMergeCatDBItem.IdRegion) >= Constants.MaxNumberOfObjectsInRegion)
                    {
                        return startMergeSuccessful;
                    }

                    canUseMagnet = false;
                    // get new id value and remove these cats
                    newCatId = catsForMerging[0].Id + 1;
                    newPosition = CatsLifeZone.GetRandomVector2;
                 
                    // Only the first two items of the group are removed, even when the group holds
                    // more.
                    PlayerData.PlayerResourcesData.RemoveCat(catsForMerging[0]);
                    PlayerData.PlayerResourcesData.RemoveCat(catsForMerging[1]);

                    // For region 1 and new ids of 6 or more, CatsMerged also shows the cloud and
                    // spark. The delayed call below then skips MergeScaleController.AddMerge for
                    // this path.
                    bool countedBySpark = PlayerData.ActualRegion == 1 && newCatId >= 6;
                    if (countedBySpark)
                    {
                        CatsMerged();
                    }
                    else
                    {
                        CatDBItem mergedCatDataInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, newCatId);
                        CreateNewCat(mergedCatDataInfo);
                    }
                    // canUseMagnet stays false for animationTime, so the data-only merge keeps the
                    // same pace as the animated one.
                    DOVirtual.DelayedCall(animationTime, () =>
                    {
                        //add counter for merge to scale
                        if (!countedBySpark)
                            MergeScaleController.AddMerge();
                        canUseMagnet = true;
                    });

                    startMergeSuccessful = true;
                    break;
                }
            }
        }
        return startMergeSuccessful;
    }
   
    /// <summary>
    /// Append starts the sequence and each Join runs alongside it. Both cats move on X and Y at the
    /// same time for animationTime, eased with Ease.InBack.
    /// </summary>
    private void StartMergingProcess()
    {
        SoundController.Play2D(mergeMagnetSound);
        mergingSequences = DOTween.Sequence();
        mergingSequences.Append(cat1.transform.DOLocalMoveX(magnetObject.position.x, animationTime).SetEase(Ease.InBack));
        mergingSequences.Join(cat1.transform.DOLocalMoveY(magnetObject.position.y, animationTime).SetEase(Ease.InBack));

        mergingSequences.Join(cat2.transform.DOLocalMoveX(magnetObject.position.x, animationTime).SetEase(Ease.InBack));
        mergingSequences.Join(cat2.transform.DOLocalMoveY(magnetObject.position.y, animationTime).SetEase(Ease.InBack));

        // Runs only if the sequence finishes. StopMergingProcess kills it without completing, so
        // this block is skipped on a region change.
        mergingSequences.OnComplete(() =>
        {
            cat1.KillCat();
            cat2.KillCat();
            CatsMerged();
            mergingSequences = null;
            canUseMagnet = true;
        });
    }

    private void StopMergingProcess()
    {
        if (mergingSequences == null)
        {
            return;
        }

        mergingSequences.Kill();
        mergingSequences = null;
    }

    /// <summary>
    /// Adds the merged cat to saved data, shows a merge cloud scaled by the cat's ScaleFactor,
    /// displays the cat and hides the magnet. It then sends a spark from the cat if the pool has
    /// one.
    /// </summary>
    private void CatsMerged()
    {
        CatDBItem mergedCatDataInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, newCatId);
        CatItem catMergedItem = CreateNewCat(mergedCatDataInfo);
        MergeCloudObjectScript mergeCloudObject = MergeCloudObjectsPool.GetMergeCloud();
        mergeCloudObject.Show(catMergedItem.Position, mergedCatDataInfo.ScaleFactor * Vector3.one);
        catController.ShowCat(catMergedItem, true, false);

        magnetObject.gameObject.SetActive(false);
        Spark newSpark = SparkObjectPool.GetSpark();
        if (newSpark == null)
        {
            return;
        }
        // The spark starts 0.5 above the cat and jumps over 0.7 seconds to a random point up to 1
        // unit left or right and up to 1.8 above. For example, a cat at (2, 3) gives a target x in
        // [1, 3] and y in [3, 4.8].
        newSpark.GetTransform.position = ((Vector3)catMergedItem.Position).SetY(catMergedItem.Position.y + 0.5f);

        newSpark.StartMoveFromCatAndJumpToProgress(new Vector2(UnityEngine.Random.Range(catMergedItem.Position.x - 1f, catMergedItem.Position.x + 1f), UnityEngine.Random.Range( catMergedItem.Position.y, catMergedItem.Position.y + 1.8f)), 0.7f);
    }

    /// <summary>
    /// Builds the CatItem from newCatId and newPosition, so both must be set first. The item is
    /// returned even when it was not stored.
    /// </summary>
    private CatItem CreateNewCat(CatDBItem catDbItem)
    {
        bool isLastCat = CatsAndUniversesDB.IsLastCatInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, catDbItem);
        CatItem newCatItem = new CatItem { Id = newCatId, IdRegion = catDbItem.IdRegion,
            /*if last cat, then set position at the center of region, else put new cat near the end of merging*/
            Position = isLastCat ? (Vector3)CatsLifeZone.GetCenterOfZone : newPosition };

        // The last cat of a universe is stored only once. If a cat with this id already exists,
        // AddNewCatInRegion only raises the region count.
        if (isLastCat)
        {
            if (PlayerData.PlayerResourcesData.GetCountCatsById(newCatId) == 0)
            {
                PlayerData.PlayerResourcesData.AddNewCat(newCatItem);
            }
            else
            {
                PlayerData.PlayerProgressData.AddNewCatInRegion(catDbItem.IdRegion);
            }
        }
        else
        {
            PlayerData.PlayerResourcesData.AddNewCat(newCatItem);
        }
      
        return newCatItem;
    }

    /// <summary>
    /// timer and fullTimer start equal, so the fill bar restarts at 0.
    /// </summary>
    private void SetTimerToNewValue()
    {
        timer = ImprovementsDB.
            GetImprovementLevelInfo(TypeImprovement.Magnet, PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.Magnet).Level).Value;
        fullTimer = timer;
    }

    /// <summary>
    /// Per-tick countdown. A paused game, a running merge, or a magnet that is unbought or switched
    /// off each freeze it.
    /// </summary>
    private void TimerTillMagnet()
    {
        if(GameController.Instance == null|| GameController.Instance.IsGamePaused)
        {
            return;
        }

        if(canUseMagnet == false)
        {
            return;
        }

       
        if (improvementData == null || improvementData.IsBoughtForUsing == false)
        {
            return;
        }
        if(improvementData.IsActive == false)
        {
            return;
        }

        timer -= Time.deltaTime;
  
        // The fill grows from 0 to 1 as timer falls; fullTimer 10 and timer 2.5 give 0.75. While
        // merges keep failing, timer keeps falling below zero and this value goes past 1.
        magnetFillStatus.SetFill(1- (timer / fullTimer));
        if (timer <= 0)
        {
            bool mergeIsSuccesed = StartMerge();
            if (mergeIsSuccesed)
            {
                SetTimerToNewValue();
            }
        }
    }

    /// <summary>
    /// The button is visible only when the improvement is bought. Its on/off state follows
    /// IsActive, and sendEvent is passed on to ButtonSwitcher.Switch.
    /// </summary>
    public static void Refresh(bool sendEvent = false)
    {
        instance.magnetButton.gameObject.SetActive(instance.improvementData.IsBoughtForUsing);
        instance.magnetButton.Switch(instance.improvementData.IsActive, "magnet", sendEvent);
    }
    public void Switch()
    {
        // Toggling IsActive alone pauses or resumes the countdown, since TimerTillMagnet checks it
        // on every tick.
        improvementData.IsActive = !improvementData.IsActive;
        Refresh(true);
    }


}
