/*
 * Keeps an Image fill and a serialized amount in step, so the bar can be previewed in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillImageBar : MonoBehaviour
{
    #region Serializable fields

    [SerializeField]
    private Image imageFill;
    [SerializeField, Range(0.0f, 1.0f)]
    private float ammount;

    #endregion

    #region Public methods

    public void SetFill(float value)
    {
        ammount = value;
        imageFill.fillAmount = value;
    }

    #endregion

    #region Editors methods

    /// <summary>
    /// The null check stops edits in the Inspector from failing before imageFill is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (imageFill != null)
            SetFill(ammount);
    }

    #endregion
}
