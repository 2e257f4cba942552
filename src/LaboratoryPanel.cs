/*
 * Sets up the laboratory panel's buttons from tutorial and wiki progress and records whether any
 * button is asking for the player's attention.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaboratoryPanel : MonoBehaviour
{
    #region Serializable fields

    [SerializeField]
    private ButtonInLaboratory wikiButton;
    [SerializeField]
    private ButtonInLaboratory hatShopButton;

    #endregion

    #region Public Properties

    public bool WasAttention { get; private set; }

    #endregion

    #region Unity methods

    /// <summary>
    /// The wiki button becomes clickable only after the BuyCat tutorial scenario has been passed.
    /// </summary>
    public void Init()
    {
        wikiButton.SetActivityOfButton(PlayerData.PlayerProgressData.IsTypeTutorialScenarioPassed(TypeTutorialScenario.BuyCat));
    }

    public void Refresh()
    {
        // Reset before the buttons are checked, so a stale true from an earlier refresh cannot
        // remain.
        WasAttention = false;

        if (!PlayerData.PlayerProgressData.IsTypeTutorialScenarioPassed(TypeTutorialScenario.BuyImprovement) &&
            TutorialController.Instance.IsTutorialActive() &&
            TutorialController.Instance.GetActiveTypeTutorialScenario == TypeTutorialScenario.BuyImprovement)
        {
        }

        // WasAttention ends up true when the wiki holds cat types the player has not yet seen.
        WasAttention |= wikiButton.SetAttention(PlayerData.PlayerProgressData.AreThereAnyNotShowedTypeCatInWiki());
    }

    #endregion
}
