using DG.Tweening;
using UnityEngine;

/// <summary>
/// Popup that grows from nothing to full size and shrinks back when closed.
/// </summary>
public abstract class ScaleGrowUpAnimationPopup : BasePopup
{
    [SerializeField] protected float AnimTimeAppear = 0.3f;
    [SerializeField] protected float AnimTimeDisappear = 0.3f;

    protected override Tweener PlayShowAnimation(TweenCallback onComplete)
    {
        transform.localScale = Vector3.zero;
        return transform.DOScale(1f, AnimTimeAppear).SetEase(Ease.OutBack).OnComplete(onComplete);
    }

    protected override Tweener PlayHideAnimation(TweenCallback onComplete)
    {
        return transform.DOScale(0f, AnimTimeDisappear).SetEase(Ease.InBack).OnComplete(onComplete);
    }
}
