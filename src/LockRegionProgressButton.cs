/*
 * Shows the unlock progress of a region as matching fills on two images plus a percentage.
 * ExecuteInEditMode together with OnValidate keeps the preview current while editing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LockRegionProgressButton : MonoBehaviour
{
    #region Serializable fields

    [SerializeField, Range(0.0f, 1.0f)] 
    private float progress;
    [SerializeField]
    private Image regionImage;
    [SerializeField]
    private Image buttonImage;
    [SerializeField]
    private Text progressTextInfo;

    #endregion

    #region Public Properties

    /// <summary>
    /// Setting Progress only stores the value; the images and text change only through SetProgress.
    /// </summary>
    public float Progress
    {
        get
        {
            return progress;
        }
        set
        {
            progress = value;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The parameter hides the field and is not stored. 0.456 gives fills of 0.456 and the text
    /// "46%".
    /// </summary>
    public void SetProgress(float progress)
    {
        buttonImage.fillAmount = regionImage.fillAmount = progress;
        progressTextInfo.text = string.Format("{0:0}%", progress * 100.0f);
    }

    public void SetRegionSprite(Sprite sprite)
    {
        regionImage.sprite = sprite;
    }

    #endregion

    #region Editors methods

    private void OnValidate()
    {
        SetProgress(progress);
    }

    #endregion
}
