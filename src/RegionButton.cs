using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Region button with a background image and an attention marker.
/// </summary>
public class RegionButton : MonoBehaviour
{
	public Image BackGroundImage;
	public GameObject AttentionObject;

    public void SetActiveAttention(bool value)
    {
        AttentionObject.SetActive(value);
    }

	public bool IsAttentionActive
	{
		get
		{
			// The marker's own state, also while a parent is inactive.
			return AttentionObject.activeSelf;
		}
	}


}
