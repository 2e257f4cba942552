/*
 * Offers the coins collected at start either as they are or doubled through a rewarded video. The
 * video button starts grey with a loader when no ad is ready. A coroutine polls every half second
 * until one loads, then turns the button green and clickable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class StartCollectPopup : FallAnimationPopup
{
	#region Public

    [Header("Settings of popup window")]
	[SerializeField]
	private GameObject loader;

	[SerializeField]
	private Button videoButton;

	[SerializeField]
	private Text coinText;

	[SerializeField]
	private Image videoButtonImage;

	[SerializeField]
	private Sprite videoButtonGreen;
	[SerializeField]
	private Sprite videoButtonGray;


    #endregion

	private bool IsAdsLoaded
	{
		get
		{
			return DordevelLocator.getPlugin().IsRewardedVideoLoaded;
		}
	}



	protected override void Init()
	{
		base.Init();

		videoButton.gameObject.SetActive(true);
			
		// With an ad already loaded the button keeps its prefab look, and the coroutine still
		// finishes at once and sets it green.
		if (IsAdsLoaded)
		{
			return;
		}
			

		loader.SetActive(true);
		videoButtonImage.sprite = videoButtonGray;
		videoButton.interactable = false;
	}

	private void Start()
	{
		StartCoroutine(AdsDebug());
	}


    #region Public methods

	public void SetCoins(double coins)
	{
		// Stored so that the decline path and the video path can pay it out later.
		this.coins = coins;
		coinText.text = GameHelper.FormatPrice(this.coins);
	}

    #endregion

	private IEnumerator AdsDebug()
	{
		while (!IsAdsLoaded)
		{
			yield return new WaitForSeconds(0.5f);
		}
		videoButton.gameObject.SetActive(IsAdsLoaded);
		videoButtonImage.sprite = videoButtonGreen;
		loader.SetActive(false);
		videoButton.interactable = true;
	}
    #region Events

	protected override void OnPressNo()
    {
		// Declining pays the plain amount before the base close logic runs.
		PlayerData.PlayerResourcesData.AddMoney(coins,TypeMoney.Coin);

		base.OnPressNo();
	}

	public void TakeX2Coins()
    {
		// Payment happens only in the ad's completion callback. For example, 150 coins become 300,
		// the amount is logged, and then the popup closes.
		DordevelLocator.getPlugin().ShowRewardedVideoAd(() => 
		{
			PlayerData.PlayerResourcesData.AddMoney(coins * 2, TypeMoney.Coin);
			Analitics.AdsShowX2(coins * 2);
			Close();
		});
    }

    #endregion

    #region Private

	private double coins;

    #endregion

}
