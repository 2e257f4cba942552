using UnityEngine;

/// <summary>
/// Asks whether to use the diamond magnet; its Yes button is the one the tutorial points at.
/// </summary>
public class MagnetPopup : FallAnimationPopup
{
    [Header("Settings of popup window")]
    [SerializeField]
    private GameObject useMagnetButton;

    public GameObject GetUseMagnetButton()
    {
        return useMagnetButton;
    }
}
