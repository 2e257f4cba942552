/*
 * Sizes a merge progress fill against a full-width reference rect, sets the top panel's background
 * height, and plays a diamond reward that flies from the bar to the diamond panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MergeProgressBar : MonoBehaviour
{
    #region Seralizable fields

    [SerializeField]
    private Image fillImage;
    [SerializeField]
    private RectTransform fullFillExample;
    [SerializeField, Range(0.0f, 1.0f)]
    private float ammount;
    [SerializeField]
    private GameObject diamondImage;
    [SerializeField]
    private SoundName diamondAddedSound;
    [SerializeField]
    private RectTransform backGroundRectOfTopPanel;
    [SerializeField]
    private float heightBackGroundWithoutMergeScale;
    [SerializeField]
    private float heightBackGroundWithMergeScale;

    #endregion

    /// <summary>
    /// Width of the reference rect, cached in Awake and used as the full span in SetNewAmmount.
    /// </summary>
    private float width;
    private RectTransform fillImageRect;

    #region Unity methods

    /// <summary>
    /// SetNewAmmount depends on both cached values, so it cannot run before Awake; OnValidate calls
    /// Awake itself for that reason.
    /// </summary>
    private void Awake()
    {
        fillImageRect = fillImage.GetComponent<RectTransform>();
        width = fullFillExample.rect.width;
    }

    #endregion

    #region Public methods

    public void SetNewAmmount(float value)
    {
        ammount = value;
        // The width offset grows with value. With width 200 and a reference sizeDelta.x of 0, a
        // value of 0.5 gives -100, and a value of 1 matches the reference exactly.
        fillImageRect.sizeDelta = fillImageRect.sizeDelta.SetX(-width + value * width + fullFillExample.sizeDelta.x);
    }

    /// <summary>
    /// The diamond is credited right away, and the flying copy is only a visual.
    /// </summary>
    public void StartAnimationOfGivingPrize()
    {
        PlayerData.PlayerResourcesData.AddMoney(1.0d, TypeMoney.Diamond);

        GameObject diamond = Instantiate(diamondImage, GuiController.Instance.GetPopupController.GetPopupParent);
        // The template's position is turned into screen space because the copy is parented under
        // the popup canvas.
        diamond.transform.position = Camera.main.WorldToScreenPoint(diamondImage.transform.position);
        diamond.SetActive(true);
        var sequence = DOTween.Sequence();
        var endPosition = Camera.main.WorldToScreenPoint(GuiController.Instance.MainGameWindow.GetDiamondPanelPosition);
        sequence.Append(diamond.transform.DOMove(endPosition, 2.0f));
        // The copy grows to three times its size over 0.7 s, then shrinks back to scale 1 from 0.8
        // s to 1.9 s, just before the 2 s move ends.
        sequence.Join(diamond.transform.DOScale(diamond.transform.localScale * 3.0f, 0.7f));
        sequence.Join(diamond.transform.DOScale(1.0f, 1.1f).SetDelay(0.8f));
        sequence.OnComplete(() =>
        {
            Destroy(diamond.gameObject);
            // One diamond is removed without being reported to analytics and one is added as free,
            // so the balance stays one higher than before the call.
            PlayerData.PlayerResourcesData.RemoveMoney(1.0d, TypeMoney.Diamond, addInAnalytics: false);
            PlayerData.PlayerResourcesData.AddMoney(1.0d, TypeMoney.Diamond, isFree: true);
            SoundController.Play2D(diamondAddedSound);
        });
    }

    #endregion

    #region Editors methods

    private void OnValidate()
    {
        Awake();
        SetNewAmmount(ammount);
        CheckBackGround(gameObject.activeInHierarchy);
    }

    #endregion

    /// <summary>
    /// True selects the height used when the merge scale is shown; OnValidate passes whether this
    /// object is active in the hierarchy.
    /// </summary>
    public void CheckBackGround(bool isSizeHight)
    {
        backGroundRectOfTopPanel.sizeDelta = new Vector2(backGroundRectOfTopPanel.sizeDelta.x,
            isSizeHight ? heightBackGroundWithMergeScale : heightBackGroundWithoutMergeScale);
    }
}
