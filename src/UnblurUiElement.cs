/*
 * Moves a UI element to another parent while keeping the layout it had when Init ran, and can send
 * it back to the parent it started under.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UnblurUiElement : MonoBehaviour {
    private RectTransform myRectTransform;

    private Transform parentDefault;

    private Vector3 scale;
    private Vector2 position;
    private Vector2 size;
    private Vector2 pivot;

    /// <summary>
    /// Must run before either reparenting method, since they read the transform and values captured
    /// here.
    /// </summary>
    public void Init() {
        myRectTransform = GetComponent<RectTransform>();
        parentDefault = myRectTransform.parent;
        scale = myRectTransform.localScale;
        position = myRectTransform.anchoredPosition;
        size = myRectTransform.sizeDelta;
        pivot = myRectTransform.pivot;
    }

    public void SetNewParent(Transform newParent) {
        if (newParent == myRectTransform.parent)
            return; // do nothing

        // SetParent keeps world placement by default and changes local values, so the captured
        // ones are written back after the move.
        myRectTransform.SetParent(newParent);
        myRectTransform.localScale = scale;
        myRectTransform.anchoredPosition = position;
        myRectTransform.sizeDelta = size;
        myRectTransform.pivot = pivot;
    }

    public void SetDefaultParent() {
        SetNewParent(parentDefault);
    }
}
