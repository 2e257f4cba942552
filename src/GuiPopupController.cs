/*
 * Builds popups on demand. GetPopupPrefab maps each TypePopup to a serialized prefab. OpenPopup
 * instantiates a fresh copy under popupsParent, resets its local position and scale, hooks the
 * close handler and calls Init. No popup is reused, so opening the same type twice gives two
 * instances. When a popup raises ClosedEvent, ClosedPopupHandler disposes it and destroys its
 * GameObject, so a closed popup's object does not outlive the frame it closed in.
 */
using UnityEngine;


public class GuiPopupController : MonoBehaviour
{
    /// <summary>
    /// Parent for every popup instance, and also the parent passed to each popup's Init.
    /// </summary>
    [SerializeField] private RectTransform popupsParent;
    [SerializeField] private GameObject lockRegionPopupPrefab;
    [SerializeField] private GameObject magnetPopupPrefab;
    [SerializeField] private GameObject noCoinsPopupPrefab;
    [SerializeField] private GameObject noDiamondsPopupPrefab;
    [SerializeField] private GameObject newCatPopupPrefab;
    [SerializeField] private GameObject failRestartGamePopupPrefab;
    [SerializeField] private GameObject successRestartGamePopupPrefab;
    [SerializeField] private GameObject settingsPopupPrefab;
    [SerializeField] private GameObject rateUsPopupPrefab;
    [SerializeField] private GameObject doubleCoinsPopupPrefab;
    [SerializeField] private GameObject wikiPopupPrefab;
    [SerializeField] private GameObject wikiDetailPopupPrefab;
    [SerializeField] private GameObject upgradePopupPrefab;
    [SerializeField] private GameObject catsShopPopupPrefab;
    [SerializeField] private GameObject noRoomPopupPrefab;
    [SerializeField] private GameObject storePopupPrefab;
    [SerializeField] private GameObject takeDiamondGoodsPopupPrefab;
    [SerializeField] private GameObject noGoodsInformationPopupPrefab;
    [SerializeField] private GameObject startCollectPopupPrefab;
    [SerializeField] private GameObject startCollectFailPopupPrefab;
    [SerializeField] private GameObject progressPlanetPopupPrefab;
    [SerializeField] private GameObject offerPurchasePopupPrefab;
    [SerializeField] private GameObject quitPopupPrefab;
    [SerializeField] private GameObject offerContinueX2PopupPrefab;

    /// <summary>
    /// Returns null for any TypePopup without a case here; the prefab field for each type that gets
    /// opened must be assigned in the inspector.
    /// </summary>
    private GameObject GetPopupPrefab(TypePopup popup)
    {
        switch (popup)
        {
            case TypePopup.LockRegion:
                return lockRegionPopupPrefab;
            case TypePopup.Magnet:
                return magnetPopupPrefab;
            case TypePopup.NoCoins:
                return noCoinsPopupPrefab;
            case TypePopup.NoDiamonds:
                return noDiamondsPopupPrefab;
            case TypePopup.NewCat:
                return newCatPopupPrefab;
            case TypePopup.FailRestartGame:
                return failRestartGamePopupPrefab;
            case TypePopup.SuccessRestartGame:
                return successRestartGamePopupPrefab;
            case TypePopup.Settings:
                return settingsPopupPrefab;
            case TypePopup.RateUs:
                return rateUsPopupPrefab;
            case TypePopup.DoubleCoins:
                return doubleCoinsPopupPrefab;
            case TypePopup.Wiki:
                return wikiPopupPrefab;
            case TypePopup.WikiDetail:
                return wikiDetailPopupPrefab;
            case TypePopup.Upgrade:
                return upgradePopupPrefab;
            case TypePopup.CatsShop:
                return catsShopPopupPrefab;
            case TypePopup.NoRoom:
                return noRoomPopupPrefab;
            case TypePopup.StoreDiamonds:
                return storePopupPrefab;
            case TypePopup.TakeDiamondGoods:
                return takeDiamondGoodsPopupPrefab;
            case TypePopup.NoGoodsInformation:
                return noGoodsInformationPopupPrefab;
            case TypePopup.StartCollect:
                return startCollectPopupPrefab;
            case TypePopup.ProgressPlanet:
                return progressPlanetPopupPrefab;
            case TypePopup.OfferPurchase:
                return offerPurchasePopupPrefab;
            case TypePopup.Quit:
                return quitPopupPrefab;
            case TypePopup.StartCollectFail:
                return startCollectFailPopupPrefab;
            case TypePopup.OfferContinueX2:
                return offerContinueX2PopupPrefab;
        }

        return null;
    }

    public BasePopup OpenPopup(TypePopup popup)
    {
        var prefab = GetPopupPrefab(popup);
        var obj = GameObject.Instantiate(prefab, popupsParent);
        // Local position and scale are reset after parenting, so the popup sits at the parent's
        // origin at unit scale whatever the prefab stored.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // The prefab's root must carry a BasePopup component, since the calls below use it
        // directly.
        var basePopup = obj.GetComponent<BasePopup>();
        // Subscribed before Init and before any caller adds handlers, so on close this handler
        // runs ahead of the others.
        basePopup.ClosedEvent += ClosedPopupHandler;
        basePopup.Init(popupsParent);
        return basePopup;
    }

    private void ClosedPopupHandler(BasePopup popupObject)
    {
        // Dispose runs before Destroy. Unity destroys the GameObject at the end of the frame, so
        // handlers that run after this one can still reach the popup.
        popupObject.Dispose();
        Destroy(popupObject.gameObject);
    }

    public Transform GetPopupParent => popupsParent.transform;
}
