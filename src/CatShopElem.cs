/*
 * Drives one cat entry in the shop. Init reads how many of this cat were bought for coins and for
 * diamonds, computes both prices, fills the texts and greys out the coin group when coins run
 * short. The buy methods only raise TryBuyEvent with the chosen currency, and RefreshAfterBought
 * reruns Init. A free rewarded-ad option is capped at two uses by a static counter shared by every
 * entry. LateUpdate toggles its button every frame and logs an analytics request at most once per
 * ad cycle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CatShopElem : MonoBehaviour
{
    /// <summary>
    /// Static, so the two-ad cap counts across all entries, not per cat.
    /// </summary>
    private static int countShowedAdsForCat = 0;
    private const float BasePrice = 560;
    private const float BaseBoughtCoef = 1.15f;
    private const float IdCatPriceFacor = 2.8f;
    private const float InflationDiamondPrice = 10;
    private int idCat;
    private int countBoughForCoins;
    private bool willShowAds;
    private int diamondPrice;
    private long coinPrice;
    private int countRequestAd;

    /// <summary>
    /// One entry per ad cycle, keyed by insertion index so Count - 1 is the latest. A value of 0
    /// means the request is not yet logged, and 1 means it is logged or logging has stopped.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> dictionaryForRequestAndShowAdsCheck;

    public Action<CatShopElem, TypeMoney> TryBuyEvent;
    [SerializeField]
    private Image catImage;
    [SerializeField]
    private Text catNameText;
    [SerializeField]
    private Text catInfoText;
    [SerializeField]
    private GameObject attentionIco;
    [SerializeField]
    private GameObject buyForCoinButton;
    [SerializeField]
    private GameObject adsButton;
    [SerializeField]
    private Text coinPriceText;
    [SerializeField]
    private Text diamondPriceText;
    [SerializeField]
    private CanvasGroup moneyCanvasGroup;
    [SerializeField]
    private CanvasGroup diamondCanvasGroup;

    public void Init(int idCat, bool willShowAds)
    {
        this.idCat = idCat;
        this.willShowAds = willShowAds;
        this.countBoughForCoins = PlayerData.PlayerProgressData.GetCountOfBoughtCat(idCat, TypeMoney.Coin);
        int countBoughtForDiamonds = PlayerData.PlayerProgressData.GetCountOfBoughtCat(idCat, TypeMoney.Diamond);
        CatDBItem catData = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat);
        catImage.sprite = catData.CatSprite;
        catNameText.text = Dordevel.Localizator.Translate(catData.Name);
        catInfoText.text = string.Format("{0}\n{1}", string.Format(Dordevel.Localizator.Translate("produce"), (GameHelper.FormatPrice(catData.CoinPerSecond, true))), string.Format(Dordevel.Localizator.Translate("purchased"), countBoughForCoins));
        // Diamond price rises by one per ten diamond purchases: base 5 with 23 bought gives 5 +
        // floor(2.3) = 7.
        diamondPriceText.text = (diamondPrice = GetDiamondsPriceForCat(catData.PriceDiamond, countBoughtForDiamonds)).ToString();
        coinPriceText.text = GameHelper.FormatPrice(coinPrice = GetCoinsPriceForCat(idCat, countBoughForCoins), true);
        attentionIco.SetActive(!PlayerData.PlayerProgressData.IsCountOfCatBougth3());
        // This is only the initial state; when willShowAds is set, LateUpdate overrides it every
        // frame.
        adsButton.SetActive(willShowAds && countShowedAdsForCat < 2);
        RefreshAccess();
    }

    public void RefreshAfterBought()
    {
        Init(idCat, willShowAds);
        GuiController.Instance.MainGameWindow.GetShopsButtons.RefreshAttentions();
    }

    /// <summary>
    /// Only the coin group depends on the balance; the diamond group is left as is.
    /// </summary>
    public void RefreshAccess()
    {
        bool canBuy = PlayerData.PlayerResourcesData.IsEnoughtMoneyForRemove(coinPrice, TypeMoney.Coin);
        moneyCanvasGroup.blocksRaycasts = moneyCanvasGroup.interactable = canBuy;
        moneyCanvasGroup.alpha = canBuy == false ? 0.5f : 1f;
    }

    public Sprite GetSpriteOfCat
    {
        get
        {
            return catImage.sprite;
        }
    }

    public int GetIdCat
    {
        get
        {
            return idCat;
        }
    }

    public Vector3 GetPositionOfCatImage
    {
        get
        {
            return catImage.transform.position;
        }
    }

    public int GetDiamondPrice
    {
        get
        {
            return diamondPrice;
        }
    }

    public long GetCoinsPrice
    {
        get
        {
            return coinPrice;
        }
    }

    public void BuyForCoins()
    {
        if(TryBuyEvent != null)
        {
            TryBuyEvent(this, TypeMoney.Coin);
        }
    }

    public void BuyForDiamonds()
    {
        if(TryBuyEvent != null)
        {
            TryBuyEvent(this, TypeMoney.Diamond);
        }
    }

    public void BuyForAds()
    {
        // The counter rises before the event, so the listener already sees this ad counted.
        // AdShowEnd then opens the next cycle.
        countShowedAdsForCat++;
        if (TryBuyEvent != null)
        {
            TryBuyEvent(this, TypeMoney.Free);
        }

        AdShowEnd();
    }

    public GameObject GetBuyForCoinsButton()
    {
        return buyForCoinButton;
    }

    /// <summary>
    /// Price is 560 × 2.8^idCat × 1.15^countBought, truncated. For idCat 2 with 1 bought: 560 ×
    /// 7.84 = 4390.4, × 1.15 = 5048.96, so 5048.
    /// </summary>
    private long GetCoinsPriceForCat(int idCat, int countBought)
    {
        double result = BasePrice;
        for (int i = 0; i < idCat; i++)
        {
            result *= IdCatPriceFacor;
        }

        for (int i = 0; i < countBought; i++)
        {
            result *= BaseBoughtCoef;
        }

        return (long)result;
    }

    private int GetDiamondsPriceForCat(int basePriceDiamond, int countBought)
    {
        return basePriceDiamond + Mathf.FloorToInt(countBought / InflationDiamondPrice);
    }

    private void LateUpdate()
    {
        if (!willShowAds)
        {
            return;
        }

        bool isAdsReadyToShow = Dordevel.DordevelLocator.getPlugin().IsRewardedVideoLoaded;

        // The button shows only while fewer than two ads are used, the session count is above 1,
        // no tutorial runs and a video is loaded.
        if (countShowedAdsForCat < 2 && PlayerData.PlayerStatisticData.GetNowSession() > 1 && !TutorialController.Instance.IsTutorialActive() && isAdsReadyToShow)
        {
            if (CanSendRequestAnalitick())
            {
                Analitics.AdsRequestFreeCat(idCat);
            }

            adsButton.SetActive(true);
        }
        else
        {
            adsButton.SetActive(false);
        }
   }

    private void Awake()
    {
        dictionaryForRequestAndShowAdsCheck = new System.Collections.Generic.Dictionary<int, int>();
    }

    /// <summary>
    /// The first call logs and opens cycle 0. Later calls return true only while the latest cycle
    /// is still 0, then mark it 1.
    /// </summary>
    private bool CanSendRequestAnalitick()
    {
        if (dictionaryForRequestAndShowAdsCheck.Count == 0)
        {
            dictionaryForRequestAndShowAdsCheck.Add(0, 1);
            return true;
        }

        bool result = dictionaryForRequestAndShowAdsCheck[dictionaryForRequestAndShowAdsCheck.Count - 1] == 0;
        dictionaryForRequestAndShowAdsCheck[dictionaryForRequestAndShowAdsCheck.Count - 1] = 1;
        return result;

    }

    private void AdShowEnd()
    {
        // Once the cap is reached the new cycle starts as 1, so no more requests are logged.
        if (countShowedAdsForCat == 2)
        {
            dictionaryForRequestAndShowAdsCheck.Add(dictionaryForRequestAndShowAdsCheck.Count, 1);
        }
        else
        {
            dictionaryForRequestAndShowAdsCheck.Add(dictionaryForRequestAndShowAdsCheck.Count, 0);
        }
    }
}
