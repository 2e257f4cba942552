using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The amount a store row gives, e.g. "+100".
/// </summary>
public class MoneyVisual : MonoBehaviour
{
    [SerializeField]
    private Text valueText;

    public void SetValue(string value)
    {
        valueText.text = value;
    }
}
