using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Root of every popup: counts the open popups, blurs the game while any is open and answers the
/// Yes/No/Close buttons. The show animation ends with OpenedEvent, the hide animation with
/// ClosedEvent.
/// </summary>
public abstract class BasePopup : MonoBehaviour
{
    private const float BlurAmount = 1.5f;

    private static int countPopups;

    public static event Action<int> CountPopupsChangedEvent;
    public static event Action BlurChangedEvent;

    public event Action<BasePopup> ClosedEvent;
    public event Action YesEvent;
    public event Action NoEvent;
    public event Action OpenedEvent;

    protected RectTransform parentRect;

    private Tweener animationTween;
    private bool isShown;
    private bool isClosing;

    public static int GetCountPopups
    {
        get { return countPopups; }
    }

    public void Init(RectTransform parent)
    {
        parentRect = parent;
        Init();
    }

    protected virtual void Init()
    {
    }

    /// <summary>
    /// Counts the popup once and plays its show animation; a second call does nothing.
    /// </summary>
    public void SafeShow()
    {
        if (isShown)
        {
            return;
        }

        isShown = true;
        ChangeCountPopups(1);
        animationTween = PlayShowAnimation(OnOpenWindowComplete);
    }

    public virtual void Close()
    {
        if (isClosing)
        {
            return;
        }

        isClosing = true;
        KillAnimation();
        animationTween = PlayHideAnimation(OnCloseWindowComplete);
    }

    public void PressYes()
    {
        if (!isClosing)
        {
            OnPressYes();
        }
    }

    public void PressNo()
    {
        if (!isClosing)
        {
            OnPressNo();
        }
    }

    public void Dispose()
    {
        KillAnimation();
        ClosedEvent = null;
        YesEvent = null;
        NoEvent = null;
        OpenedEvent = null;
    }

    protected virtual void OnPressYes()
    {
        YesEvent?.Invoke();
        Close();
    }

    protected virtual void OnPressNo()
    {
        NoEvent?.Invoke();
        Close();
    }

    protected abstract Tweener PlayShowAnimation(TweenCallback onComplete);

    protected abstract Tweener PlayHideAnimation(TweenCallback onComplete);

    /// <summary>
    /// The count drops after the closed handlers ran, so a popup opened by a count listener is
    /// never mistaken for the one closing.
    /// </summary>
    protected virtual void OnCloseWindowComplete()
    {
        animationTween = null;
        ClosedEvent?.Invoke(this);
        if (isShown)
        {
            isShown = false;
            ChangeCountPopups(-1);
        }
    }

    private void OnOpenWindowComplete()
    {
        animationTween = null;
        OpenedEvent?.Invoke();
    }

    private void KillAnimation()
    {
        if (animationTween != null)
        {
            animationTween.Kill();
        }

        animationTween = null;
    }

    private static void ChangeCountPopups(int delta)
    {
        countPopups = Mathf.Max(0, countPopups + delta);
        BlurManager.SetBlur(countPopups > 0 ? BlurAmount : 0f);
        CountPopupsChangedEvent?.Invoke(countPopups);
        BlurChangedEvent?.Invoke();
    }
}
