/*
 * Drives one laboratory button's look: whether it can be clicked, which background sprite it
 * shows, and whether its attention marker is visible.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ButtonInLaboratory : MonoBehaviour
{
    #region Serializable fields

    [SerializeField]
    private Image backImageOfButton;
    [SerializeField]
    private CanvasGroup canvasGroupOfButton;
    [SerializeField]
    private Sprite spriteOfActivatedButton;
    [SerializeField]
    private Sprite spriteOfDisabledButton;
    [SerializeField]
    private Sprite spriteOfShineButton;
    [SerializeField]
    private GameObject attentionObject;

    #endregion

    #region Public methods

    /// <summary>
    /// A disabled button stops blocking raycasts, so clicks pass through it, and it shows the
    /// disabled sprite.
    /// </summary>
    public void SetActivityOfButton(bool value)
    {
        canvasGroupOfButton.blocksRaycasts = value;
        backImageOfButton.sprite = value ? spriteOfActivatedButton : spriteOfDisabledButton;
    }

    /// <summary>
    /// Returns its argument so callers can fold several results together with |=, as
    /// LaboratoryPanel.Refresh does.
    /// </summary>
    public bool SetAttention(bool value)
    {
        attentionObject.SetActive(value);
        return value;
    }

    /// <summary>
    /// Passing false puts back the activated sprite even if the button was disabled, so call
    /// SetActivityOfButton again afterward if needed.
    /// </summary>
    public void SetButtonAsImportantButton(bool value)
    {
        backImageOfButton.sprite = value ? spriteOfShineButton : spriteOfActivatedButton;
    }

    #endregion
}
