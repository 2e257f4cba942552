using DG.Tweening;
using UnityEngine;

/// <summary>
/// Popup that drops in from above the popup canvas and falls out below it when closed.
/// </summary>
public abstract class FallAnimationPopup : BasePopup
{
    [SerializeField] protected float AnimTimeAppear = 0.4f;
    [SerializeField] protected float AnimTimeDisappear = 0.3f;

    protected override Tweener PlayShowAnimation(TweenCallback onComplete)
    {
        transform.localPosition = transform.localPosition.SetY(GetFallHeight());
        return transform.DOLocalMoveY(0f, AnimTimeAppear).SetEase(Ease.OutBack).OnComplete(onComplete);
    }

    protected override Tweener PlayHideAnimation(TweenCallback onComplete)
    {
        return transform.DOLocalMoveY(-GetFallHeight(), AnimTimeDisappear).SetEase(Ease.InBack).OnComplete(onComplete);
    }

    private float GetFallHeight()
    {
        return parentRect.rect.height;
    }
}
