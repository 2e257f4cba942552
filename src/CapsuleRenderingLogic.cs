/*
 * Keeps a capsule sprite's draw order and depth in step with its vertical position and fades it
 * out on request. Init must run first to cache the transform. FixedUpdate recomputes only after
 * local Y has moved more than 0.1. Hide fades alpha linearly from 1 to 0, then raises
 * CapsuleHidEvent, and Show makes the sprite opaque white again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CapsuleRenderingLogic : MonoBehaviour
{
    [SerializeField] private SpriteRenderer capsuleSpriteRenderer;

    public event Action CapsuleHidEvent;
    private float lastYPosition;
    private Transform myTransform;

    public void Init()
    {
        myTransform = transform;
    }

    private void FixedUpdate()
    {
        if (Mathf.Abs(lastYPosition - myTransform.localPosition.y) > 0.1f)
        {
            lastYPosition = myTransform.localPosition.y;
            ChangedPosition();
        }
    }

    private void ChangedPosition()
    {
        // Lower capsules draw on top: Y 0.5 gives 20004 − 500 = 19504, and Y 1 gives 19004.
        capsuleSpriteRenderer.sortingOrder = 20004 - Mathf.RoundToInt(lastYPosition * 1000);
        // Z follows Y, so Y 0.5 becomes Z 50.
        myTransform.localPosition = myTransform.localPosition.SetZ(Mathf.RoundToInt(myTransform.localPosition.y * 100));
    }

    #region Show and hide
    public void Hide(float timeHidding)
    {
        Color color = Color.white;
        DOVirtual.
        Float(1, 0, timeHidding, (value) => 
        {
            // The colour starts as white each call, so any earlier tint is replaced while fading.
            color = color.SetAlpha(value);
            capsuleSpriteRenderer.color = color;
        }).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (CapsuleHidEvent != null)
                CapsuleHidEvent();
        });
    }

    public void Show()
    {
        capsuleSpriteRenderer.color = Color.white;
    }
    #endregion
}
