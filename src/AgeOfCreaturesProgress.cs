/*
 * Shifts a scroll content panel horizontally by a fixed step for each index past 3, then forces a
 * canvas refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeOfCreaturesProgress : MonoBehaviour
{
    [SerializeField] private RectTransform scrollContentRect;
    [SerializeField] private CreatureScrollManager creatureScrollManager;
    [SerializeField] private float offset=-449;
    
    public void RefreshCreatureScroll()
    {
        var value = creatureScrollManager.GetIndex;
        if (value>3)
        {
            // At index 5 with the default offset -449, x becomes -(-449 × 2) = 898; indices up to
            // 3 leave the position unchanged.
            scrollContentRect.anchoredPosition=scrollContentRect.anchoredPosition.SetX(-(offset * (value - 3)));  
        }
        Canvas.ForceUpdateCanvases();
    }
}
