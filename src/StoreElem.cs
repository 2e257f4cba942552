/*
 * Drives one store entry: Init looks up the item for its key, shows its amount, and for paid items
 * shows placeholders and the unavailable button until the store controller is initialized,
 * re-running Init from its event if needed. Paid items get price and text once the store is ready,
 * but when PlayerData.Root is set only the text is filled, so the buy button stays unavailable and
 * a tap shows the rooted-device message. Free items are bought by watching a rewarded video, and
 * FixedUpdate keeps their buttons in step with ad availability. The static IsPurchaseProcess flag
 * is shared by every entry and blocks any new purchase until BuyProcedureEndHandler clears it.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class StoreElem : MonoBehaviour
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image ico;
    [SerializeField]
    private Text price;
    
    [SerializeField]
    private GameObject buttonBuyAvailable;
    [SerializeField]
    private GameObject buttonBuyUnavailable;
    
    [SerializeField]
    private MoneyVisual moneyVisual;
    
    [SerializeField]
    private StoreGoodsKey keyOfGoods;

    [SerializeField]
    private SoundName failBuySound;
    
    /// <summary>
    /// Text put before the item's CountGoods in the money visual; set it before Init.
    /// </summary>
    private string prefixMoneyVisual = string.Empty;

    private StoreItems.StoreItem item;

    public static bool IsPurchaseProcess { get; private set; }

    private bool canTakeFreeDiamond;
    public bool CanTakeFreeDiamond
    {
        get { return canTakeFreeDiamond; }
        set { canTakeFreeDiamond = value; }
    }
    
    public StoreGoodsKey SetStoreGoodsKey
    {
        set
        {
            // A null key is ignored, so the key set in the inspector remains.
            if (value != null)
            {
                keyOfGoods = value;
            }
        }
    }

    public string SetPrefixMoneyVisual
    {
        set { prefixMoneyVisual = value; }
    }


    public void Init()
    {
        item = StoreItems.Get(keyOfGoods);
        Debug.LogFormat("item = {0}", item);
        moneyVisual.SetValue(prefixMoneyVisual + item.CountGoods);
        // Free items stop here; their buttons are driven by FixedUpdate instead.
        if (item.Product == TypeProduct.Free)
        {
            return;
        }

        title.text = description.text = price.text = "???";
        ResizeImage();

        buttonBuyAvailable.SetActive(false);
        buttonBuyUnavailable.SetActive(true);

        if (StoreController.Instance.IsInitialized())
        {
            if (!PlayerData.Root)
            {
                Refresh();
            }
            else
            {
                RefreshText();
            }
        }
        else
        {
            StoreController.Instance.InitedEvent += ReInit;
        }
    }

    public void RefreshImage()
    {
        ico.sprite = item.Ico;
        ResizeImage();
    }

    public void TryBuy()
    {
        if (IsPurchaseProcess)
        {
            return;
        }
        
        // The active buy button is the availability signal, set by RefreshPrice for paid items and
        // by FixedUpdate for free ones.
        if (buttonBuyAvailable.activeInHierarchy)
        {
            Buy();
        }
        else
        {
            FailBuy();
        }
    }

    private void Buy()
    {
        IsPurchaseProcess = true;

        // The handler is static, so removing it clears the flag no matter which entry started the
        // purchase.
        StoreController.Instance.BuyProcedureEndEvent += BuyProcedureEndHandler;

        if (item.Product != TypeProduct.Free)
        {
            StoreController.Instance.BuyGoods(item.Key);
        }
        else
        {
            // The end handler is also passed as the ad's second callback, so the flag is cleared
            // through that path too; unsubscribing an absent handler does nothing.
            DordevelLocator.getPlugin().ShowRewardedVideoAd(
                () => StoreController.Instance.BuyComplite(item.Key),
                BuyProcedureEndHandler
            );
        }
    }

    private void FailBuy()
    {
        // A free item with no ad loaded fails silently.
        if (item.Product == TypeProduct.Free)
        {
            return;
        }
        
        SoundController.Play2D(failBuySound);
        GuiController.Instance.OpenNoGoodsInformation(PlayerData.Root ? "rooted_device" : "Unavailable_Info");
    }

    private void ReInit()
    {
        // Unsubscribes before calling Init so a second initialization doesn't leave two
        // subscriptions.
        StoreController.Instance.InitedEvent -= ReInit;
        Init();
    }

    private void OnDestroy()
    {
        // Stops the controller from re-initializing a destroyed entry; a null item also makes
        // FixedUpdate return early.
        StoreController.Instance.InitedEvent -= ReInit;
        item = null;
    }
    
    private void ResizeImage()
    {
        try
        {
            // Keeps the current height and sets width from the sprite's aspect ratio: a 200x100
            // sprite at height 50 gets width 100. Errors such as a missing sprite leave the size
            // unchanged.
            Vector2 size = ico.sprite.textureRect.size;
            ico.rectTransform.sizeDelta = new Vector2(size.x / size.y * ico.rectTransform.sizeDelta.y, ico.rectTransform.sizeDelta.y);
        }
        catch
        {
            // ignored
        }
    }

    private void Refresh()
    {
        RefreshPrice();
        RefreshText();
    }
    
    private void RefreshPrice()
    {
        buttonBuyAvailable.SetActive(true);
        buttonBuyUnavailable.SetActive(false);
        
        // Removes only the first "RUB" in the localized price, so "99 RUB" becomes "99 ".
        price.text = new Regex("RUB").Replace(StoreController.Instance.GetProductLocalizedPriceById(item.Key), string.Empty, 1);
    }

    private void RefreshText()
    {
        title.text = StoreController.Instance.GetProductLocalizedTitleById(item.Key);
        description.text = StoreController.Instance.GetProductLocalizedDescriptionById(item.Key);
    }

    private static void BuyProcedureEndHandler()
    {
        StoreController.Instance.BuyProcedureEndEvent -= BuyProcedureEndHandler;
        IsPurchaseProcess = false;
    }
    
    private void FixedUpdate()
    {
        if (item == null || item.Product != TypeProduct.Free)
        {
            return;
        }

        bool adState = DordevelLocator.getPlugin().IsRewardedVideoLoaded;
        buttonBuyUnavailable.SetActive(!adState);
        buttonBuyAvailable.SetActive(adState);
        
        if (!adState) return;
        // Analytics is reported once when an ad first becomes available, until CanTakeFreeDiamond
        // is set back to false from outside.
        if (canTakeFreeDiamond) return;
        
        Debug.Log("Fuck yeah");
        Analitics.AdsRequestFreeDiamond();
        canTakeFreeDiamond = true;
    }
}
