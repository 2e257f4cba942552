/*
 * Shows one age in a scroll strip as opened or locked and as selected or not, all from a single
 * SetNewItem call that sets the icon, the tints, the divider, the glow and the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeScrollItem : MonoBehaviour, IScrollItem
{
	#region Public

	[SerializeField]
	private Image glow;

	[SerializeField]
	private Image iconImage;

	[SerializeField]
	private Image backImage;

	[SerializeField]
	private Sprite selected;

	[SerializeField]
	private Sprite unSelected;

	[Header("Divide sprites")]
	[SerializeField]
	private GameObject simpleDivide;

	[SerializeField]
	private GameObject shineDivide;

	#endregion

	public void SetNewItem(Sprite newSprite, bool isOpened, bool isSelected)
	{
		iconImage.sprite = newSprite;
		shineDivide.SetActive(isSelected);
		simpleDivide.SetActive(!isSelected);
		// A locked age has its icon and back dimmed to translucent black. An opened age stays
		// white.
		iconImage.color = !isOpened ? Color.black.SetAlpha(0.5f) : Color.white;
		backImage.color = !isOpened ? Color.black.SetAlpha(0.4f) : Color.white;
		glow.enabled = isSelected;
		// The selected and unselected back sprites change only with selection, not with opened
		// state.
		backImage.sprite = !isSelected ? unSelected : selected;

	}
}
