using UnityEngine;
using UnityEngine.UI;
using Dordevel;

/// <summary>
/// Shows one translated message, e.g. why a store item can't be bought.
/// </summary>
public class NoGoodsInformationPopup : ScaleGrowUpAnimationPopup
{
    [Header("Settings of popup window")]
    [SerializeField]
    private Text informationText;

    public void SetText(string key)
    {
        informationText.text = Localizator.Translate(key);
    }
}
