/*
 * Classifies a UI drag into one of eight directions or None and raises SwipedEvent with it when
 * the drag ends. OnBeginDrag resets the direction, and each OnDrag overwrites it from that frame's
 * movement only, so the reported swipe is the direction of the last drag step, not the overall
 * drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<TypeSwipe> SwipedEvent;
    
    private const float RoundValue = 0.35f;
    
    private TypeSwipe currentSwipe;


    private void Awake()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        currentSwipe = TypeSwipe.None;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Components of the unit-length delta inside the open range (-0.35, 0.35) snap to 0 and
        // others to their sign. Example: a delta of (3, 4) normalizes to (0.6, 0.8) and becomes
        // (1, 1), UpRight; (5, 1) gives about (0.98, 0.2) and becomes (1, 0), Right. A zero delta
        // stays zero and gives None.
        Vector2 swipeDelta = eventData.delta.normalized;
        
        if (swipeDelta.x > -RoundValue && swipeDelta.x < RoundValue)
            swipeDelta = swipeDelta.SetX(0);
        else
            swipeDelta = swipeDelta.SetX(Math.Sign(swipeDelta.x));
        if (swipeDelta.y > -RoundValue && swipeDelta.y < RoundValue)
            swipeDelta = swipeDelta.SetY(0);
        else
            swipeDelta = swipeDelta.SetY(Math.Sign(swipeDelta.y));

        RefreshCurrentSwipe(swipeDelta);
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        if (SwipedEvent != null)
        {
            SwipedEvent(currentSwipe);
        }
        
    }

    /// <summary>
    /// Components arrive as exactly -1, 0 or 1, so the nested switches cover all nine combinations.
    /// </summary>
    private void RefreshCurrentSwipe(Vector2 delta)
    {
        switch ((int)delta.x)
        {
            case -1:
            {
                switch ((int)delta.y)
                {
                    case -1:
                    {
                        currentSwipe = TypeSwipe.DownLeft;
                        break;
                    }
                    case 0:
                    {
                        currentSwipe = TypeSwipe.Left;
                        break;
                    }
                    case 1:
                    {
                        currentSwipe = TypeSwipe.UpLeft;
                        break;
                    }
                }
                break;
            }
            case 0:
            {
                switch ((int)delta.y)
                {
                    case -1:
                    {
                        currentSwipe = TypeSwipe.Down;
                        break;
                    }
                    case 0:
                    {
                        currentSwipe = TypeSwipe.None;
                        break;
                    }
                    case 1:
                    {
                        currentSwipe = TypeSwipe.Up;
                        break;
                    }
                }
                break;
            }
            case 1:
            {
                switch ((int)delta.y)
                {
                    case -1:
                    {
                        currentSwipe = TypeSwipe.DownRight;
                        break;
                    }
                    case 0:
                    {
                        currentSwipe = TypeSwipe.Right;
                        break;
                    }
                    case 1:
                    {
                        currentSwipe = TypeSwipe.UpRight;
                        break;
                    }
                }
                break;
            }
        }
    }
}
