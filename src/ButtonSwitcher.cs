/*
 * Shows a two-state switch: it swaps the On and Off objects, changes the background sprite and
 * writes a localized on/off label, and it can report each change to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class ButtonSwitcher : MonoBehaviour
{
    #region Serializable fields

    [SerializeField]
    private Image backImageOfButton;
    [SerializeField]
    private Sprite spriteOfActivatedButton;
    [SerializeField]
    private Sprite spriteOfDisabledButton;
    [SerializeField]
    private GameObject GameObjectOn;
    [SerializeField]
    private GameObject GameObjectOff;
    [SerializeField]
    private Text textInfoAboutSwitch;
    [SerializeField]
    private Text textInfoAboutSwitchCopy;

    #endregion

    #region Public methods

    /// <summary>
    /// eventName is used only when sendEvent is true, so a call that changes only the visuals can
    /// pass any string.
    /// </summary>
    public void Switch(bool value, string eventName, bool sendEvent = false)
    {
        GameObjectOn.SetActive(value);
        GameObjectOff.SetActive(!value);
        backImageOfButton.sprite = value ? spriteOfActivatedButton : spriteOfDisabledButton;

        // Both text fields get the same translated string, so the label and its copy always match.
        textInfoAboutSwitch.text = textInfoAboutSwitchCopy.text =
            Localizator.Translate(value ? "switchOn" : "switchOff", SystemLanguage.Unknown);

        if (sendEvent)
        {
            Analitics.IndicatorIsUsed(eventName, value);
        }
    }

    #endregion
}
