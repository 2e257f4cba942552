/*
 * Runs one creature on the board. BecomeNewCat loads a saved item, sets scale, sprite and AI, and
 * enables tapping and dragging. Taps pay coins, and a streak of taps turns on a timed doubled
 * income. A click or drag end asks the owner's FindPairFunc for a partner, and both cats then
 * slide to their midpoint and are removed. A cat shown outside its own region gets no income; it
 * either waits, uninteractive, or flies to its region button. Init must run once before anything
 * else. Tap-streak state and the merge counter are static, so all cats share them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Cat : MonoBehaviour
{
    /// <summary>
    /// This is a public field rather than an event, so owners can assign it outright; it is raised
    /// when doubled income starts.
    /// </summary>
    public Action<Cat> StartX2EffectEvent;
    public event Action<Cat, Vector3> MergeStartEvent;
    public event Action MergeEndEvent;
    public event Action CatHidEvent;
    /// <summary>
    /// Raised when the cat has finished hiding, flying to its region, or dying after a merge.
    /// </summary>
    public Action<Cat> KillMeAction;
    /// <summary>
    /// Returns the partner to merge with, or null to cancel the merge.
    /// </summary>
    public Func<Cat, Cat> FindPairFunc;
    [SerializeField] private CatItem savesCatItem;
    public CatItem GetSavesCatItem
    {
        get
        {
            return savesCatItem;
        }
    }
    private CatDBItem actualCatInfo;
    public string GetCreatureName
    {
        get {
            return actualCatInfo.Name;
        }
    }

    [SerializeField] private CatsRenderingLogic catsRenderingLogic;
    [SerializeField] private CatTapDragLogic catTapDragLogic;
    [SerializeField] private CircleCollider2D collider;
    private CatMoneyGeneratorLogic catMoneyGeneratorLogic;

    private CatAI catAI;
    public TypeAI GetTypeAI
    {
        get
        {
            // Gives None while no AI is attached.
            if (catAI == null)
                return TypeAI.None;
            else
                return catAI.GetTypeAI;
        }
    }

    [Header("Sounds")]
    [SerializeField] private SoundName catClickSound;
    [SerializeField] private SoundName catAfterMergeSound;
    #region Init
    private Transform myTransform;
    public void Init()
    {
        myTransform = transform;

        catsRenderingLogic.Init();
        catsRenderingLogic.ChangedPositionEvent += () =>
        {
            // Keeps the saved position in step whenever the renderer reports movement.
            if (savesCatItem !=null)
                savesCatItem.Position = myTransform.localPosition;
        };

        catTapDragLogic.Init();
        catTapDragLogic.ClickEvent += () => {
            SoundController.Play2D(catClickSound);
        };
    }
    #endregion

    #region Click mechanics
    /// <summary>
    /// These are static, so there is one streak for all cats; tapping a different cat restarts it.
    /// </summary>
    private static int countCatClick;
    private static int idClickingCat;
    private static Tween tweenWaitForReset;
    private void CheckClickMechanics()
    {
        if (idClickingCat != savesCatItem.UniqueId)
        {
            idClickingCat = savesCatItem.UniqueId;
            ResetClickMechanics();
        }

        countCatClick++;
        
        RefreshProgressOfTapping();
        // Every tenth tap in a streak starts doubling only while multiplier is 1: the 10th tap
        // starts it, and the 20th only raises multiplier from 2 to 3.
        if (countCatClick % 10 == 0)
        {
            if (multiplier == 1)
                StartX2Effect();
            multiplier++;
        }
        PlayerData.PlayerStatisticData.CountGlobalTappedCats += 1;

        if (tweenWaitForReset != null)
            tweenWaitForReset.Kill();
        // A gap of 2 s in scaled time between taps ends the streak, and each tap pushes the
        // deadline back.
        tweenWaitForReset = DOVirtual.DelayedCall(2, () => 
        {
            ResetClickMechanics();
        }, false);
    }

    private static int multiplier = 1;
    private void StartX2Effect()
    {
        // Returning here keeps a second timer from starting while doubling is already on.
        if (catMoneyGeneratorLogic.IsX2Effect)
            return;

        PlayerData.PlayerStatisticData.CountGotX2Effect += 1;
        if (StartX2EffectEvent != null)
            StartX2EffectEvent(this);
        catMoneyGeneratorLogic.IsX2Effect = true;
        StopShowProgressOfTapping();
        
        // Doubling lasts 5 s, counted while ignoring time scale.
        x2EffectTimer = DOVirtual.DelayedCall(5f, StopX2Effect, true);
    }

    private Tween x2EffectTimer;
    private void StopX2Effect()
    {
        // The streak resets, so doubling again needs ten fresh taps.
        ResetClickMechanics();
        catMoneyGeneratorLogic.IsX2Effect = false;
        
        // Killing the tween matters when HideCat ends the effect early; otherwise the pending
        // timer would still fire.
        if (x2EffectTimer != null)
        {
            x2EffectTimer.Kill();
            x2EffectTimer = null;
        }
    }

    /// <summary>
    /// Counts merges in flight across all cats; region buttons stay locked while it is above 0.
    /// </summary>
    private static int activeMergeProcess;
    public void StartShowProgressOfTapping()
    {
    }
    public void StopShowProgressOfTapping()
    {
    }
    public void RefreshProgressOfTapping()
    {
    }

    private void ResetClickMechanics()
    {
        countCatClick = 0;
        RefreshProgressOfTapping();
        multiplier = 1;
    }
    #endregion


    #region Get functions for merging cat
    public int GetId
    {
        get {
            return savesCatItem.Id;
        }
    }

    public int GetUniqueId
    {
        get {
            return savesCatItem.UniqueId;
        }
    }

    public Vector2 GetPosition
    {
        get
        {
            return myTransform.localPosition;
        }
    }

    private bool isLastCatInUniverse;
    private bool isMergingCat;
    public bool IsMergingCat
    {
        get
        {
            return isMergingCat;
        }
    }
    #endregion

    #region AI
    private void DisposeOldAILogic()
    {
        if (catAI != null)
        {
            // Every handler that SetNewCatAI added is removed, so the dropped AI gets no more drag
            // or coin callbacks.
            catTapDragLogic.StartDragEvent -= catAI.Pause;
            catTapDragLogic.DragEvent -= catAI.Pause;
            catTapDragLogic.EndDragEvent -= catAI.Resume;

            catAI.CatGivesCoinEvent -= GenerateCoin;
            catAI.CatGivesCoinEvent -= catAI.Resume;
            catAI.Dispose();
            catAI = null;
        }
    }

    public void SetNewCatAI(TypeAI typeAI)
    {
        DisposeOldAILogic();
        catAI = new CatAI(myTransform, typeAI);

        catAI.CatGivesCoinEvent += GenerateCoin;
        // Each coin resumes the AI, which pairs with the Pause in OnCatClickHandler.
        catAI.CatGivesCoinEvent += catAI.Resume;
        // The last cat cannot be dragged, so its AI is not tied to drag events.
        if (!isLastCatInUniverse)
        {
            catTapDragLogic.DragEvent += catAI.Pause;
            catTapDragLogic.EndDragEvent += catAI.Resume;
            catTapDragLogic.StartDragEvent += catAI.Pause;
        }

        catAI.StartAI();
    }
    #endregion

    #region Tap
    private void TurnOffCatTapDragLogic()
    {
        catTapDragLogic.SetDraggable(false);
        catTapDragLogic.ClickEvent -= OnCatClickHandler;
        catTapDragLogic.ClickEvent -= CatWantToFindPair;
        // Removing a handler that is not attached does nothing, so this undoes either branch of
        // TurnOnCatTapDragLogic.
        catTapDragLogic.EndDragEvent -= CatWantToFindPair;
    }
    private void TurnOnCatTapDragLogic()
    {
        // The last cat only reacts to clicks and never looks for a merge partner.
        if (isLastCatInUniverse)
            catTapDragLogic.SetDraggable(false);
        else
        {
            catTapDragLogic.SetDraggable(true);
            catTapDragLogic.ClickEvent += CatWantToFindPair;
            catTapDragLogic.EndDragEvent += CatWantToFindPair;
        }

        catTapDragLogic.ClickEvent += OnCatClickHandler;
    }
    #endregion

    #region Become cat or hide cat
    public void BecomeNewCat(CatItem catItem, bool withPlaySound, bool spawnDiamond = false)
    {
        this.savesCatItem = catItem;
        // An id of −1 or 0 means none has been assigned yet, so a fresh one is drawn.
        if (savesCatItem.UniqueId == -1 || savesCatItem.UniqueId == 0)
            savesCatItem.UniqueId = PlayerData.PlayerResourcesData.GetNewUniqueIdOfCat;

        actualCatInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, savesCatItem.Id);
        isLastCatInUniverse = CatsAndUniversesDB.IsLastCatInUniverse(PlayerData.PlayerProgressData.GetActualUniverse, actualCatInfo);
        // Re-enables the collider of a pooled cat that was left marked as merging.
        SetCatAsNotMergining();
        myTransform.localScale = Vector3.one * actualCatInfo.ScaleFactor;
        myTransform.localPosition = savesCatItem.Position;

        catsRenderingLogic.enabled = true;
        catsRenderingLogic.ShowCat();
        catsRenderingLogic.CatSprite = actualCatInfo.CatSprite;
        catsRenderingLogic.VisibleLight = false;
        catsRenderingLogic.VisibleShadow = !isLastCatInUniverse;
        catMoneyGeneratorLogic = new CatMoneyGeneratorLogic(actualCatInfo);
        if (spawnDiamond)
            catMoneyGeneratorLogic.GenerateDiamond(collider.bounds.min, collider.bounds.max, true);

        if (withPlaySound)
            SoundController.Play2D(catAfterMergeSound);

        var sharedOpenedCats = PlayerData.PlayerProgressData.GetCountOpenedCats();
        // With Id 5 and 4 cats opened, countNewCats is 2, and the loop visits ids 4 then 5, each
        // adding to its region and opening a popup.
        var countNewCats = savesCatItem.Id + 1 - sharedOpenedCats;
        if (countNewCats > 0)
        {
            for (int i = countNewCats - 1; i >= 0; i--)
            {
                var nextId = savesCatItem.Id - i;
                var nextCatInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, nextId);
                PlayerData.PlayerProgressData.AddNewCatInRegion(nextCatInfo.IdRegion);
                GuiController.Instance.OpenNewCatPopup().SetCatInfo(nextId);
            }
        }

        catsRenderingLogic.VisibleText = isLastCatInUniverse;

        // Outside its region the cat has no income. If it is already lit it flies away at once;
        // otherwise it stays locked until StartLighting.
        if (!IsCatOnItsRegion)
        {
            if (isLastCatInUniverse)
            {
                myTransform.localScale = Vector3.one * actualCatInfo.ScaleFactor / 2;
                catsRenderingLogic.VisibleText = false;
            }
            catMoneyGeneratorLogic.Dispose();
            catMoneyGeneratorLogic = null;
            if (savesCatItem.IsShowedLight)
                StartTeleportingCat();
            else
                SetCatAsMergining();

            return;
        }

        if (isLastCatInUniverse)
        {
            // The label shows how many cats are opened in this cat's region.
            catsRenderingLogic.LevelText = PlayerData.PlayerProgressData.GetCountOpenedCatsInRegion(actualCatInfo.IdRegion).ToString();
        }
        SetNewCatAI(isLastCatInUniverse ? TypeAI.Ball : TypeAI.Cat);
        TurnOnCatTapDragLogic();
    }

    public void HideCat(float timeHidding = 0.5f, bool withAnim = false)
    {
        // A cat with no AI attached is left as it is.
        if (catAI == null)
            return;

        StopX2Effect();
        // The saved item is cleared before the kill callbacks run, so GetSavesCatItem returns null
        // from then on.
        savesCatItem = null;
        SetCatAsMergining();
        TurnOffCatTapDragLogic();
        DisposeOldAILogic();
        {//CatMoneyGeneratorLogic
            catMoneyGeneratorLogic.Dispose();
            catMoneyGeneratorLogic = null;
        }
        if (withAnim)
            catsRenderingLogic.HideCat(timeHidding, () =>
            {
                if (KillMeAction != null)
                    KillMeAction(this);
                if (CatHidEvent != null)
                    CatHidEvent();
            });
        else
        {
            if (KillMeAction != null)
                KillMeAction(this);
        }
    }
    #endregion

    public void StartLighting()
    {
        // The lit flag is saved on the item, so lighting happens once, and BecomeNewCat uses it to
        // decide whether an off-region cat flies away.
        if (savesCatItem.IsShowedLight)
            return;

        catsRenderingLogic.VisibleLight = true;
        savesCatItem.IsShowedLight = true;

        if (!IsCatOnItsRegion)
        {
            if (isLastCatInUniverse)
            {
                myTransform.localScale = Vector3.one * actualCatInfo.ScaleFactor / 2;
                catsRenderingLogic.VisibleText = false;
            }
            StartTeleportingCat();
        }
    }

    private void GenerateCoin()
    {
        // Coins start once 3 cats are opened or GetLevelUniversity(0) is nonzero; off-region cats
        // have no generator and give none.
        if (PlayerData.PlayerProgressData.GetCountOpenedCats() >= 3 || PlayerData.PlayerProgressData.GetLevelUniversity(0) != 0)
        {
            if (catMoneyGeneratorLogic != null)
                catMoneyGeneratorLogic.GenerateCoin(collider.bounds.min, collider.bounds.max);
        }
    }

    #region Teleporting 
    private void StartTeleportingCat()
    {
        SetCatAsMergining();
        catsRenderingLogic.enabled = false;
        float timeHidding = 1f;
        // The fade takes 0.9 s, so the cat is gone just before its 1 s flight ends.
        catsRenderingLogic.HideCat(timeHidding * 0.9f);

        Sequence showCatSequence = DOTween.Sequence();
        catsRenderingLogic.VisibleLight = true;
        // The target is the region button's world position, hence DOMove rather than a local move,
        // while the scale halves over the same second.
        Vector3 position = GuiController.Instance.MainGameWindow.GetRegionButtonsController.GetRegionButtons()[actualCatInfo.IdRegion].transform.position;
        showCatSequence.
            Append(myTransform.DOMove(position, timeHidding).SetEase(Ease.Linear)).
            Join(myTransform.DOScale(transform.localScale / 2, timeHidding).SetEase(Ease.Linear));
        showCatSequence.OnComplete(() =>
        {
            savesCatItem = null;
            if (KillMeAction != null)
                KillMeAction(this);
        });
    }
    #endregion

    private void OnCatClickHandler()
    {
        if (!isLastCatInUniverse)
            catAI.Pause();
        // The AI pauses for the coin animation and resumes when the coin event fires; the last cat
        // is not paused.
        catAI.StartGiveCoinAnimate();

        CheckClickMechanics();
    }

    private bool IsCatOnItsRegion
    {
        get
        {
            return PlayerData.ActualRegion == actualCatInfo.IdRegion;
        }
    }

    #region Merge
    public void SetCatAsMergining()
    {
        isMergingCat = true;
        collider.enabled = false;
    }

    public void SetCatAsNotMergining()
    {
        isMergingCat = false;
        collider.enabled = true;
    }
    
    private void CatWantToFindPair()
    {
        if (isMergingCat)
            return;

        if (FindPairFunc == null)
            return;

        Cat cat = FindPairFunc.Invoke(this);
        if (cat == null)
            return;

        var nextId = GetId + 1;
        var nextCatInfo = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, nextId);

        // When the merged cat belongs to another region that is already full, a popup opens and
        // the merge stops before either cat is locked.
        if (nextCatInfo.IdRegion != actualCatInfo.IdRegion)
        {
            if (PlayerData.PlayerResourcesData.GetCountCatsByRegion(nextCatInfo.IdRegion) >= Constants.MaxNumberOfObjectsInRegion)
            {
                GuiController.Instance.OpenNoRoomPopup(nextId, false);
                return;
            }
        }

        // Locking both cats keeps other taps or drags from starting a second merge with either
        // one.
        cat.SetCatAsMergining();
        SetCatAsMergining();

        Vector2 midlePos = (GetPosition + cat.GetPosition) / 2;
        // This value is used as the tween duration. Distance 3 gives 9 / (4 / 0.276) ≈ 0.62, and
        // with scale 1 times 0.5 that is ≈ 0.31 s.
        float mergeTime = (GetPosition - cat.GetPosition).sqrMagnitude / (Constants.RadiusOfMergeCats / Constants.BaseScaleFactor) / actualCatInfo.ScaleFactor * 0.5f;

        BlockPossibleToChangeRegion();
        if (MergeStartEvent != null)
            MergeStartEvent(this, midlePos);

        // Only this cat carries MergeComplite, so the end sound and event happen once per merge.
        cat.GoToPositionAndDie(midlePos, mergeTime);
        GoToPositionAndDie(midlePos, mergeTime, MergeComplite);
    }

    public void KillCat()
    {
        PlayerData.PlayerResourcesData.RemoveCat(savesCatItem);
        HideCat();
    }

    public void GoToPositionAndDie(Vector2 position, float time, Action callback = null)
    {
        // The saved item is removed from player resources when the movement starts, not when it
        // ends.
        PlayerData.PlayerResourcesData.RemoveCat(savesCatItem);
        Sequence seq = DOTween.Sequence();
        seq.
            Append(myTransform.DOLocalMoveX(position.x, time)).
            Join(myTransform.DOLocalMoveY(position.y, time));
        seq.OnComplete(() => 
        {
            // The callback runs before KillCat, which then hides the cat without animation and
            // calls KillMeAction.
            if (callback != null)
                callback();
            KillCat();
        });
    }

    private void MergeComplite()
    {
        SoundController.Play2D(catAfterMergeSound);
        if (MergeEndEvent != null)
            MergeEndEvent();
        // Clearing MergeEndEvent makes it fire once per subscription.
        MergeEndEvent = null;
        UnblockPossibleToChangeRegion();
    }

    private void BlockPossibleToChangeRegion()
    {
        activeMergeProcess++;
        GuiController.Instance.MainGameWindow.CanClickOnRegionButtons = false;
    }

    private void UnblockPossibleToChangeRegion()
    {
        activeMergeProcess--;
        // With two overlapping merges the counter goes 1, 2, 1, 0, and the buttons unlock only at
        // 0.
        if (activeMergeProcess == 0)
            GuiController.Instance.MainGameWindow.CanClickOnRegionButtons = true;
    }
    #endregion
}
