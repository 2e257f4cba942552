/*
 * Runs a bought upgrade that opens a capsule for the player on a timer. Each update,
 * TimerTillBurstBubble counts down and fills the button. At zero, StartBurstBubbble takes one of
 * two paths. In region 0 outside a region change, it animates a pin over a random capsule on the
 * field and opens the capsule when the tween ends. Otherwise it turns a stored capsule item
 * straight into a cat. Start must run before the static Refresh, because it sets the shared
 * instance and the improvement data that Refresh reads.
 */
using DG.Tweening;
using UnityEngine;

public class AutoBurstBubbleController : MonoBehaviour
{
    private static AutoBurstBubbleController instance;
    [SerializeField] private CatController catController;
    [SerializeField] private CapsuleController capsuleController;
    [SerializeField] private ButtonSwitcher autoBurstBubbleButton;
    [SerializeField] private Transform pinObject;
    
    private CreateCreaturesAndCapsulesLogic createCreaturesAndCapsulesLogic;
    private FillImageBar autoBurstBubbleFillStatus;
    private bool canUseAutoBurstBubble = true;
    private float timer;
    private float fullTimer;
    private ImprovementData improvementData;
    private Sequence burstSequences;
    /// <summary>
    /// World-space shift from the capsule's position to where the pin is placed: 0.2 to the left
    /// and 0.6 up.
    /// </summary>
    private Vector3 offset = new Vector3(-0.2f, 0.6f, 0f);
    private float baseScalePin;
    private Capsule capsuleForBurst;

    void Start()
    {
        // Captured before any tween runs, so the pin can be restored to this size after a burst
        // ends or is cut short.
        baseScalePin = pinObject.transform.localScale.x;
        createCreaturesAndCapsulesLogic = new CreateCreaturesAndCapsulesLogic(catController, capsuleController);
        autoBurstBubbleFillStatus = autoBurstBubbleButton.GetComponent<FillImageBar>();
        instance = this;
        
        GuiController.Instance.StartChangeRegionEvent += value =>
        {
            // A non-null sequence means a pin tween is still running. Killing it skips OnComplete,
            // so the chosen capsule is turned into a cat here instead of being opened.
            if (burstSequences != null)
            {
                burstSequences.Kill();
                createCreaturesAndCapsulesLogic.CreateCatFromCapsule(capsuleForBurst.GetIndexCapsule);
                pinObject.gameObject.SetActive(false);
                burstSequences = null;
                pinObject.transform.localScale = Vector3.one * baseScalePin;
            }
        };
        
        TimeController.Instance.OnUpdateEvent += TimerTillBurstBubble;
        SetTimerToNewValue();
        improvementData = PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.AutoBurstBubble);
        Refresh();
    }

    private void SetTimerToNewValue()
    {
        timer = ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.AutoBurstBubble,
            PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.AutoBurstBubble).Level).Value;
        fullTimer = timer;
    }

    private void TimerTillBurstBubble()
    {
        if (GameController.Instance.IsGamePaused)
        {
            return;
        }

        if (!improvementData.IsBoughtForUsing)
        {
            return;
        }

        if (!improvementData.IsActive)
        {
            return; 
        }
        
        timer -= Time.deltaTime;
        // The fill rises from 0 to 1 as the timer runs down; with fullTimer 10 and timer 7.5 the
        // bar is at 0.25.
        autoBurstBubbleFillStatus.SetFill(1f - timer / fullTimer);

        if (timer <= 0)
        {
            // The timer is reset only when a burst happened; otherwise it stays at or below zero
            // and the burst is retried on every update.
            if (StartBurstBubbble())
            {
                SetTimerToNewValue();
            }
        }
    }

    public static void Refresh(bool sendEvent = false)
    {
        // The button is hidden until the upgrade is bought, its on/off look follows IsActive, and
        // sendEvent is passed through to the switcher.
        instance.autoBurstBubbleButton.gameObject.SetActive(instance.improvementData.IsBoughtForUsing);
        instance.autoBurstBubbleButton.Switch(instance.improvementData.IsActive, "AutoBurstBubble", sendEvent);
    }

    public void Switch()
    {
        improvementData.IsActive = !improvementData.IsActive;
        Refresh(true);
    }

    [ContextMenu("StartMerge")]
    public bool StartBurstBubbble()
    {
        bool isBursted = false;
        // Returns true when a capsule on the field was picked or a cat was made from a stored
        // capsule item, and false when neither source had one.
        if (PlayerData.ActualRegion == 0 && !GameController.Instance.IsChangingRegion)
        {
            capsuleForBurst = capsuleController.GetRandomCapsule();
            if (capsuleForBurst == null)
            {
                return isBursted;
            }
            capsuleForBurst.BlockCapsule();

            pinObject.position = capsuleForBurst.transform.position + offset;
            StartBurstProcess();
            isBursted = true;
        }
        else
        {
            var findCapsuleItem = PlayerData.PlayerResourcesData.GetRandomCapsuleItem();
            // An Index of -1 marks that the player holds no capsule item.
            if (findCapsuleItem.Index == -1)
            {
                isBursted = false;
            }
            else
            {
                createCreaturesAndCapsulesLogic.CreateCatFromCapsule(findCapsuleItem.Index);
                isBursted = true;
            }
        }

        return isBursted;
    }

    private void StartBurstProcess()
    {
        pinObject.gameObject.SetActive(true);
        burstSequences = DOTween.Sequence();
        // The sequence waits 0.2 s, shrinks the pin to half size over 0.4 s and grows it back over
        // 0.4 s, so the capsule opens 1 s after the burst starts.
        burstSequences.AppendInterval(0.2f);
        burstSequences.Append(pinObject.DOScale(baseScalePin/2, 0.4f).SetEase(Ease.Linear));
        burstSequences.Append(pinObject.DOScale(baseScalePin, 0.4f).SetEase(Ease.Linear));
        burstSequences.OnComplete((() =>
        {
            capsuleController.OpenCapsule(capsuleForBurst);
            pinObject.gameObject.SetActive(false);
            // Clearing the field tells the region-change handler in Start that no burst is
            // pending.
            burstSequences = null;
            pinObject.transform.localScale = Vector3.one * baseScalePin;
        }));
    }
}
