using UnityEngine;
using UnityEngine.UI;
using Dordevel;

/// <summary>
/// Tells that the region of a creature is full; the caller decides what Yes leads to.
/// </summary>
public class NoRoomPopup : FallAnimationPopup
{
    [Header("Settings of popup window")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Image catImage;

    public void SetCatId(int idCat)
    {
        CatDBItem info = CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat);
        nameText.text = Localizator.Translate(info.Name);
        catImage.sprite = info.CatSprite;
    }
}
