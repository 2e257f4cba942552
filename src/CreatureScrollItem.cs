/*
 * Shows one creature in a scroll strip: its sprite, tinted half-transparent black while locked,
 * with the shine divider and glow shown only while it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatureScrollItem : MonoBehaviour, IScrollItem
{
	#region Public

	[SerializeField]
	private Image glow;

	[SerializeField]
	private Image creatureImage;

	[Header("Divide sprites")]
	[SerializeField]
	private GameObject simpleDivide;

	[SerializeField]
	private GameObject shineDivide;

	#endregion

	public void SetNewItem(Sprite newSprite, bool isOpened, bool isSelected)
	{
		creatureImage.sprite = newSprite;
		shineDivide.SetActive(isSelected);
		simpleDivide.SetActive(!isSelected);
		creatureImage.color = !isOpened ? Color.black.SetAlpha(0.5f) : Color.white;
		glow.enabled = isSelected;
	}
}
