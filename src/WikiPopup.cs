/*
 * Builds the cat catalogue: one button per cat in the current universe, opened for the first
 * countOpenedCats, each forwarding its press to PressYes, plus an "open x/y" counter. The scroll
 * position is kept in a static field on close and restored on the next Init, so reopening returns
 * to the same place.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Object = UnityEngine.Object;

public class WikiPopup : FallAnimationPopup
{
    #region Public

    [Header("Settings of popup window")]
    [SerializeField]
    private GameObject wikiCatButtonPrefab;

    [SerializeField]
    private Transform parentForCatButtons;

	[SerializeField]
	private Text openText;

    #endregion

    public override void Close()
    {
        base.Close();
        // Saved after base.Close into a static field shared by every instance.
        lastYPositionOfScrollPanel = scrollPanel.anchoredPosition.y;
    }

    public void PressSettings()
    {
        GuiController.Instance.OpenSettingsPopup();
    }

    protected override void Init()
    {
        base.Init();

        scrollPanel = parentForCatButtons.GetComponent<RectTransform>();
        scrollPanel.anchoredPosition = scrollPanel.anchoredPosition.SetY(lastYPositionOfScrollPanel);
        
		var cats = CatsAndUniversesDB.GetAllCatInfos(PlayerData.PlayerProgressData.GetActualUniverse);
        // Clamped so the counter never shows more opened cats than exist.
        int countOpenedCats = Mathf.Clamp( PlayerData.PlayerProgressData.GetCountOpenedCats(), 0, cats.Length);


        for (int i = 0; i < cats.Length; i++)
		{
			Transform button = Instantiate(wikiCatButtonPrefab, parentForCatButtons).transform;
			button.localScale = Vector3.one;
            WikiCatButtonScript script = button.GetComponent<WikiCatButtonScript>();
            script.Init(i, i< countOpenedCats, PressYes);


	        // The text is the same on every pass. With 7 of 25 opened it shows the translated
	        // "open" followed by 7/25.
	        openText.text = string.Format("{0} {1}/{2}", Localizator.Translate("open"), countOpenedCats, cats.Length);
		}
    }

    #region Private

    private static float lastYPositionOfScrollPanel;

    private RectTransform scrollPanel;

	#endregion
}
