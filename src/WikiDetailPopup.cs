/*
 * Shows one cat's card from the current universe. Opened cats show real data, and locked ones show
 * question marks with a default sprite. The card slides in from the side the player is moving
 * toward, and the last shown id is static, so it carries across popup instances and drives both
 * the slide direction and Next/Prev.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class WikiDetailPopup : ScaleGrowUpAnimationPopup
{
    #region Public

    [Header("Settings of popup window")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Image catImage;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Text cpsText;

	[SerializeField]
    private Text metersText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private GameObject leftButton;

    [SerializeField]
    private GameObject rightButton;

    [SerializeField]
    private Sprite defaultCatSprite;

    #endregion

    #region MonoBehaviour

    protected override void Init()
    {
        base.Init();
        // The card stays hidden until SetCat fills it.
        rectTransform.gameObject.SetActive(false);

        cats = CatsAndUniversesDB.GetAllCatInfos(PlayerData.PlayerProgressData.GetActualUniverse);
        // Clamped so the opened count never exceeds the list length or drops below 0.
        openedCats = Mathf.Clamp(PlayerData.PlayerProgressData.GetCountOpenedCats(), 0, cats.Length);
        baseImagePosition = rectTransform.anchoredPosition;
    }

    #endregion

    public void SetCat(int idCat)
    {
        // Cats count as opened in order, so id 3 is opened once at least 4 are open.
        bool openedCat = idCat < openedCats;

        if (openedCat)
        {
            // Only opened cats are recorded as seen.
            PlayerData.PlayerProgressData.SetCatAsShowedInWiki(idCat);
        }

        var info = openedCat? CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat) : null;
        nameText.text = openedCat? Localizator.Translate(info.Name) : "???";

        catImage.sprite = openedCat ? info.CatSprite : defaultCatSprite;

        cpsText.text = openedCat ? GameHelper.FormatPrice(info.CoinPerSecond) : "?";

		metersText.text = openedCat ? info.Meters : "?";

        descriptionText.text = openedCat ? Localizator.Translate(info.Description) : "???";

        catImage.color = catImage.color.SetAlpha(0);

        rectTransform.gameObject.SetActive(true);

        // Killing the running slide first keeps two sequences from fighting over the position.
        ResetSequence();
        // Going back or re-showing the same id starts the card at -200, and going forward starts
        // it at +200. On first use lastIdCat is -1, so any id slides in from the right.
        rectTransform.anchoredPosition = baseImagePosition.SetX(idCat <= lastIdCat ? -200 : 200);
        sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOAnchorPosX(0, 0.2f))
                .Join(catImage.DOFade(1, 0.2f));

        // The edge buttons are hidden at the first and last cat, which keeps NextCat and PrevCat
        // within the list.
        leftButton.SetActive(idCat != 0);
        rightButton.SetActive(idCat != cats.Length - 1);

        lastIdCat = idCat;

    }

    private void ResetSequence()
    {
        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = null;
    }

    public void NextCat()
    {
        SetCat(lastIdCat + 1);
    }

    public void PrevCat()
    {
        SetCat(lastIdCat - 1);
    }

    #region Private

    private static int lastIdCat = -1;

    private CatDBItem[] cats;

    private int openedCats;

    private Sequence sequence;

    private Vector3 baseImagePosition;

    #endregion
}
