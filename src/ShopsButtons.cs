/*
 * Reveals the laboratory's cat shop and upgrade buttons as tutorial steps unlock them, granting
 * coins on each reveal. It keeps the cat shop button flagged with attention and as important until
 * the player has bought enough cats.
 */
using UnityEngine;

public class ShopsButtons : MonoBehaviour
{
	#region Public

	[SerializeField]
	private ButtonInLaboratory upgradeButton;

	[SerializeField]
	private ButtonInLaboratory catShopButton;


	#endregion

	public void Awake()
	{
		// The rules apply only while GetLevelUniversity(0) is below 1: the cat shop appears from 4
		// opened cats and upgrades from 5. Otherwise both buttons keep their scene state.
		if (PlayerData.PlayerProgressData.GetLevelUniversity(0) < 1)
		{
			catShopButton.gameObject.SetActive(PlayerData.PlayerProgressData.GetCountOpenedCats() >= 4);
			upgradeButton.gameObject.SetActive(PlayerData.PlayerProgressData.GetCountOpenedCats() >= 5);
		}
		RefreshAttentions();
	}

	public void ShowCatsShopButton()
	{
		catShopButton.gameObject.SetActive(true);
		// Each call grants another 2000 coins along with the reveal.
		PlayerData.PlayerResourcesData.AddMoney(2000, TypeMoney.Coin);
		Analitics.AppearanceTutorImportantButton("tutorial_new_shop_button_appears");
		RefreshAttentions();
	}

	public void RefreshAttentions()
	{
		// The attention and important flags stay on until IsCountOfCatBougth3 returns true.
		var active = !PlayerData.PlayerProgressData.IsCountOfCatBougth3();
		catShopButton.SetAttention(active);
		catShopButton.SetButtonAsImportantButton(active);
	}

	public void ShowUpgradeButton()
	{
		upgradeButton.gameObject.SetActive(true);
		PlayerData.PlayerResourcesData.AddMoney(3000, TypeMoney.Coin);
		Analitics.AppearanceTutorImportantButton("tutorial_new_upgrade_button_appears");
		RefreshAttentions();
	}

	public void ShowMagnetButton()
	{
		GuiController.Instance.MainGameWindow.SetActiveMagnetButton(true);
	}
}
