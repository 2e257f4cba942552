/*
 * Controls the column of region buttons. It sets how many are shown and which one carries the
 * enabled sprite with the arrow beside it. It also places the restart button, gates clicks through
 * the canvas group, and manages the attention marker on the first region, using region state read
 * from PlayerData.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class RegionButtonsController : MonoBehaviour
{
	#region Public

	[SerializeField] 
	private CanvasGroup canvasGroup;

	[SerializeField] 
	private LockRegionProgressButton lockButton;

	[SerializeField]
	private GameObject restartGameButton;

	[SerializeField]
	private Transform glow;

	[SerializeField]
	private Sprite enabledButtonSprite;
	[SerializeField]
	private Sprite disabledButtonSprite;

	[SerializeField]
	private Transform arrow;

    [SerializeField]
    private Sprite[] regionIcons = new Sprite[Constants.MaxNumberOfRegion];

	[SerializeField] 
	private RegionButton[] regionButtons = new RegionButton[Constants.MaxNumberOfRegion];

	private Tween glowingTween;
	#endregion

	public RegionButton[] GetRegionButtons()
	{
		return regionButtons;
	}

	public void ShowButtons(int numberOfButtons)
	{
		// Zero buttons hides the whole panel. Otherwise the first numberOfButtons entries are
		// shown and the rest are hidden.
		gameObject.SetActive(numberOfButtons != 0);
		for (int i = 0; i < regionButtons.Length; i++)
		{
			regionButtons[i].gameObject.SetActive(i < numberOfButtons);
		}
	}

	public void ShowLockButton(int idLockedRegion)
	{
		lockButton.gameObject.SetActive(false);
	}

	public void SetActiveRegionButton(int idRegionButton, bool withAnim = true)
	{
        // The layout is rebuilt first so the button positions read below are current.
        Canvas.ForceUpdateCanvases();
        for (int i = 0; i < regionButtons.Length; i++)
		{
			// Every button is reset to the disabled sprite before the chosen one is marked, so
			// exactly one shows as enabled.
			regionButtons[i].BackGroundImage.sprite = disabledButtonSprite;
		}
		regionButtons[idRegionButton].BackGroundImage.sprite = enabledButtonSprite;

		if (withAnim)
		{
			// The arrow follows only the button's vertical position, either animated over half a
			// second or set at once.
			arrow.transform.DOMoveY(GetRegionButtons()[idRegionButton].transform.position.y, 0.5f);

        }
		else
		{
            arrow.transform.position = arrow.transform.position.SetY(GetRegionButtons()[idRegionButton].transform.position.y);
			
        }
	}

	public void ShowRestartGameButton(bool value)
	{
        // Aligns with the fifth region button, so the array needs at least five entries.
        restartGameButton.transform.position = restartGameButton.transform.position.SetX(
            regionButtons[4].transform.position.x);
        restartGameButton.SetActive(value);
	}

	public bool CanClickOnButton
	{
		set
		{
			// False stops the whole group from receiving clicks.
			canvasGroup.blocksRaycasts = value;
		}
	}

	public void CheckFullOfTheFirstRegion()
	{
		// While the player is in region 0, the marker stays off.
		if (PlayerData.ActualRegion == 0)
		{
			regionButtons[0].SetActiveAttention(false);
			return;
		}
		// The marker turns on when capsules plus region 0 cats reach the region limit. Analytics
		// fires only when the marker switches from off to on, not on every check.
		if (PlayerData.PlayerResourcesData.GetCountCapsules + PlayerData.PlayerResourcesData.GetCountCatsByRegion(0) >= Constants.MaxNumberOfObjectsInRegion)
		{
			if (!regionButtons[0].IsAttentionActive)
			{
				Analitics.TheFirstRegionIsFullNotify();
				regionButtons[0].SetActiveAttention(true);
			}
			return;
		}

		regionButtons[0].SetActiveAttention(false);
	}
}
