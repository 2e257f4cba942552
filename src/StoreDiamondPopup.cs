/*
 * Sets up the diamond store. Every child StoreElem gets a "+" prefix and is initialised, the
 * purchase sounds are handed to StoreController, and free diamond purchases are logged. The no-ads
 * block is re-evaluated on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class StoreDiamondPopup : FallAnimationPopup
{
    #region Public

    [Header("Settings of popup window")]
    [Header("Звуки")]
	[SerializeField] 
	private SoundName fineBuySound;
	[SerializeField] 
	private SoundName badBuySound;

	[SerializeField] 
	private GameObject noAdsBuyButton;

	[SerializeField] 
	private GameObject noAdsUnavailableBuyButton;

	[SerializeField] 
	private GameObject noAdsBoughtButton;

	[SerializeField]
	private Button noAdsStoreElemButton;


	#endregion

	#region MonoBehaviour

	protected override void Init()
	{
		base.Init();

		StoreElem[] storeElems = GetComponentsInChildren<StoreElem>();
		foreach (StoreElem elem in storeElems)
		{
			elem.SetPrefixMoneyVisual = "+";
			elem.Init();
		}

		StoreController.Instance.SetSounds(fineBuySound, badBuySound);
		StoreController.Instance.BuyCompliteEvent += BuyComplite;
		// Called directly once so the no-ads buttons are correct before the first physics step.
		FixedUpdate();
	}

	private void BuyComplite( int count, TypeMoney typeMoney, string id)
	{
		if (id == "Diamond_Free")
		{
			Analitics.AdsShowFreeDiamond();
		}
	}

	private void OnDestroy()
	{
		
		// Unsubscribes so the shared controller no longer calls into this destroyed popup.
		StoreController.Instance.BuyCompliteEvent -=BuyComplite;

	}

	private void FixedUpdate()
	{
		// Once no-ads is owned, only the bought badge shows and the store element stops reacting.
		if (PlayerData.PlayerResourcesData.NoAds)
		{
			noAdsStoreElemButton.enabled = false;
			noAdsBuyButton.SetActive(false);
			noAdsUnavailableBuyButton.SetActive(false);
			noAdsBoughtButton.SetActive(true);
		}
		else
		{
			// Without no-ads, the buy and unavailable buttons are left as they are and only the
			// bought badge is hidden.
			noAdsStoreElemButton.enabled = true;
			noAdsBoughtButton.SetActive(false);
		}
	}

    #endregion
}
