/*
 * Shows a received store item with its icon, a spinning glow and a localized crystal count. On
 * confirm it counts the number down to zero while the popup closes, and both buttons take the
 * goods.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TakeDiamondGoodsPopup : ScaleGrowUpAnimationPopup
{
	#region Public

    [Header("Settings of popup window")]
	[SerializeField]
	private Text countText;

	[SerializeField]
	private Image imageGoods;

	[SerializeField]
	private Transform glowImage;

    [SerializeField] 
	private SoundName moneyCashSound;

	#endregion

	public void SetGoods(string id)
	{
		StoreItems.StoreItem goods = StoreItems.Get(id);
		count = goods.CountGoods;
		imageGoods.sprite = goods.Ico;

		Vector2 resolution = imageGoods.sprite.textureRect.size;
        // Width follows the sprite's aspect ratio at the current height, so a 200×100 sprite at
        // height 80 gets width 160.
        imageGoods.rectTransform.sizeDelta = new Vector2(resolution.x / resolution.y * imageGoods.rectTransform.sizeDelta.y, imageGoods.rectTransform.sizeDelta.y);

		if (count == 1)
		{
			// A single item is drawn at half size, with the glow raised and shrunk to match.
			imageGoods.rectTransform.sizeDelta /= 2;
			glowImage.localPosition += Vector3.up*2;
			glowImage.localScale /= 1.5f;
		}

        // The singular key is used only for exactly 1. A count of 0 hides the text entirely.
        translatedText = count!=1? "crystalls":"crystall";
		translatedText = Localizator.Translate(translatedText);
		countText.text = string.Format("{0} {1}", count, translatedText);
		if (count == 0)
		{
			countText.gameObject.SetActive(false);
		}

		// Spins endlessly and is stopped only in OnDestroy.
		glowing = glowImage.DOLocalRotate(new Vector3(0, 0, -360), 3, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
	}

	protected override void OnPressYes()
	{

		base.OnPressYes();

		SoundController.Play2D(moneyCashSound);

        // Counts from count down to 0 over half the disappear time. With count 30 the midpoint
        // shows 15, rounded by the {0:0} format.
        tweenTaking = DOVirtual.Float(1, 0, AnimTimeDisappear*0.5f, (v) =>
		{
			countText.text = string.Format("{0:0} {1}", count*v, translatedText);
		});
	}

	protected override void OnPressNo()
	{
		OnPressYes();
	}

	private void OnDestroy()
	{
		if (tweenTaking != null)
		{
			tweenTaking.Kill();
		}

		tweenTaking = null;

		if (glowing!=null)
		{
			glowing.Kill();
		}

		glowing = null;
	}

    #region Private

	private int count;

	private string translatedText;

	private Tweener tweenTaking;
	private Tweener glowing;

    #endregion
}
