/*
 * A tappable capsule that can drop in from above the view, fade out, and tell subscribers when it
 * is opened, has landed or has finished hiding. Init must run before Show, because it caches the
 * transform and relays the renderer's hide event with this capsule as the argument. An animated
 * Show blocks input, tweens the capsule down from above, and at landing squashes the bubble and
 * raises the fallen event. After 0.5 s a plain Show restores input. A click, or the start of a
 * drag, plays a sound and raises the opened event, and its subscribers are then cleared.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Capsule : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private ConversionButton buble;
    [SerializeField] private CapsuleRenderingLogic capsuleRenderingLogic;
    [SerializeField] private CircleCollider2D collider;
    [SerializeField] private SoundName openCapsuleSound;

    public event Action<Capsule> CapsuleHidEvent;
    public event Action<Capsule> CapsuleFallenEvent;
    public event Action<Capsule> CapsuleOpenedEvent;
    private int indexCapsule;
    private Transform myTransform;

    private Tweener fallingTween;

    public void Init()
    {
        myTransform = transform;

        capsuleRenderingLogic.Init();
        // Each Init call adds another forwarder, so the renderer's single hide signal reaches
        // CapsuleHidEvent once per Init call.
        capsuleRenderingLogic.CapsuleHidEvent += () =>
        {
            if (CapsuleHidEvent != null)
                CapsuleHidEvent(this);
        };
    }

    public bool IsFalling 
    {
        get {
            // fallingTween is assigned only by an animated Show and cleared in
            // EndAnimationFalling, so this is true exactly during the drop.
            return fallingTween != null;
        }
    }

    public int GetIndexCapsule
    {
        get
        {
            return indexCapsule;
        }
    }

    #region Show and hide
    public void HideCapsule(float timeHidding)
    {
        // Input goes off first so the capsule cannot be opened while it fades; the renderer raises
        // the hide event when the fade of timeHidding seconds ends.
        BlockCapsule();
        capsuleRenderingLogic.Hide(timeHidding);
    }

    public void BlockCapsule()
    {
        collider.enabled = false;
    }

    private void UnblockCapsule()
    {
        collider.enabled = true;
    }

    public void Show(int index, Vector3 position, bool withAnim = false)
    {
        // The index is kept for GetIndexCapsule and for the delayed re-Show after landing.
        indexCapsule = index;
        myTransform.localPosition = position;
        myTransform.localScale = Vector3.one;

        // The renderer resets the sprite to opaque white, so a capsule reused after HideCapsule is
        // fully visible again.
        capsuleRenderingLogic.Show();
        UnblockCapsule();

        if (!withAnim)
        {
            buble.enabled = true;
            buble.SetPause(false);
        }
        else
        {
            // During the drop the collider and bubble stay off; the non-animated Show scheduled in
            // EndAnimationFalling turns them back on.
            BlockCapsule();
            buble.enabled = false;
            buble.SetPause(true);

            float lastLocalPosY = myTransform.localPosition.y;
            // With orthographicSize 5 the capsule starts at local Y 7.5 and falls to its target Y
            // in 0.8 s, accelerating with InCubic.
            myTransform.localPosition = myTransform.localPosition.SetY(Camera.main.orthographicSize * 1.5f);

            fallingTween = myTransform.DOLocalMoveY(lastLocalPosY, 0.8f).SetEase(Ease.InCubic).OnComplete(EndAnimationFalling);
        }
    }

    private void EndAnimationFalling()
    {
        buble.enabled = false;
        var lastScale = buble.transform.localScale;
        // The bubble's Y scale is halved and bounces back over 0.49 s, finishing just before the
        // 0.5 s delayed Show.
        buble.transform.localScale = buble.transform.localScale.SetY(buble.transform.localScale.y * 0.5f);
        buble.transform.DOScale(lastScale, 0.49f).SetEase(Ease.OutBounce);
        DOVirtual.DelayedCall(0.5f, () => 
        {
            Show(indexCapsule, myTransform.localPosition);
        });

        fallingTween = null;
        if (CapsuleFallenEvent != null)
            CapsuleFallenEvent(this);
        // Clearing the event makes the landing a one-shot notice; listeners must subscribe again
        // for the next drop.
        CapsuleFallenEvent = null;
    }
    #endregion

    #region IPointerClickHandler
    public void OnPointerClick (PointerEventData eventData)
    {
        SoundController.Play2D(openCapsuleSound);
        if (CapsuleOpenedEvent != null)
            CapsuleOpenedEvent(this);
        // Opening is also one-shot: later clicks still play the sound but notify no one until
        // someone subscribes again.
        CapsuleOpenedEvent = null;
    }
    #endregion

    #region IDragHandler
    public void OnBeginDrag (PointerEventData eventData)
    {
        SoundController.Play2D(openCapsuleSound);
        // Nulling pointerDrag stops the event system from sending drag events, so a drag counts
        // only as an open.
        eventData.pointerDrag = null;
        if (CapsuleOpenedEvent != null)
            CapsuleOpenedEvent(this);
        CapsuleOpenedEvent = null;
    }

    /// <summary>
    /// The event system picks the drag target by looking for IDragHandler, so these empty handlers
    /// let OnBeginDrag reach the capsule.
    /// </summary>
    public void OnDrag (PointerEventData eventData)
    {
    }

    public void OnEndDrag (PointerEventData eventData)
    {
    }
    #endregion
}
