/*
 * Turns EventSystem pointer callbacks on a creature into four plain events. Init must run first,
 * as every position read uses the cached transform. A drag begins only if SetDraggable(true) was
 * called, and isDragging gates the rest of that drag and suppresses taps while it lasts.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer input on a creature: a click that was not part of a drag is a tap; a drag moves the
/// creature with the pointer, but only while it is draggable.
/// </summary>
public class CatTapDragLogic : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action ClickEvent;
    public event Action StartDragEvent;
    public event Action DragEvent;
    public event Action EndDragEvent;

    private Transform myTransform;
    private bool isDraggable;
    private bool isDragging;
    private Vector3 dragOffset;

    public void Init()
    {
        myTransform = transform;
    }

    public void SetDraggable(bool value)
    {
        isDraggable = value;
        // Turning dragging off mid-drag ends it silently: later drag calls return early and
        // EndDragEvent is not raised.
        if (!value)
            isDragging = false;
    }

    private Vector3 GetPointerWorldPosition(PointerEventData eventData)
    {
        // Keeps the creature's own z, so dragging never changes its depth.
        return Camera.main.ScreenToWorldPoint(eventData.position).SetZ(myTransform.position.z);
    }

    #region IPointerClickHandler
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
            return;

        if (ClickEvent != null)
            ClickEvent();
    }
    #endregion

    #region IDragHandler
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isDraggable)
            return;

        isDragging = true;
        // The offset keeps the grab point: a creature at x = 2 grabbed at x = 1.5 stays 0.5 to the
        // right of the pointer.
        dragOffset = myTransform.position - GetPointerWorldPosition(eventData);
        if (StartDragEvent != null)
            StartDragEvent();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;

        myTransform.position = GetPointerWorldPosition(eventData) + dragOffset;
        if (DragEvent != null)
            DragEvent();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;

        // The last pointer position is applied before the flag clears, so EndDragEvent listeners
        // see the final spot.
        myTransform.position = GetPointerWorldPosition(eventData) + dragOffset;
        isDragging = false;
        if (EndDragEvent != null)
            EndDragEvent();
    }
    #endregion
}
