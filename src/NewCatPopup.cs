using UnityEngine;
using UnityEngine.UI;
using Dordevel;

/// <summary>
/// Announces a creature kind opened for the first time: its name, picture and income.
/// </summary>
public class NewCatPopup : ScaleGrowUpAnimationPopup
{
    [Header("Settings of popup window")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Image catImage;

    [SerializeField]
    private Text incomeText;

    public void SetCatInfo(int idCat)
    {
        CatDBItem info = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat);
        nameText.text = Localizator.Translate(info.Name);
        catImage.sprite = info.CatSprite;
        incomeText.text = string.Format(Localizator.Translate("produce"), GameHelper.FormatPrice(info.CoinPerSecond, true));
        Analitics.CatWasOpened(idCat);
    }
}
