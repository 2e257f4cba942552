/*
 * Slides a tab horizontally between a hidden and a shown anchored X using DOTween, raising an
 * event when a slide completes. Init must run first to cache components and start the tab hidden
 * and unclickable. Showing or hiding kills the running tween, so the new slide starts from
 * wherever the tab is.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TabButtonSpript : MonoBehaviour
{
    public event Action TabOpenedEvent;
    public event Action TabHiddenEvent;

    [SerializeField]
    private float showedXPosition;
    [SerializeField]
    private float hiddenXPosition;
    [SerializeField]
    private float animationTime;

    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;
    
    private Tween animationTween;
    
    
    public void Init()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();

        rectTransform.anchoredPosition = rectTransform.anchoredPosition.SetX(hiddenXPosition);
        canvasGroup.blocksRaycasts = false;
    }

    public void ShowButton()
    {
        // Clicks are accepted as soon as the tab starts sliding in; hiding turns them off before
        // the slide starts.
        canvasGroup.blocksRaycasts = true;
        
        Reset();
        
        animationTween = rectTransform.DOAnchorPosX(showedXPosition, animationTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (TabOpenedEvent != null)
            {
                TabOpenedEvent();
            }
        });
    }
    
    public void HideButton()
    {
        canvasGroup.blocksRaycasts = false;

        Reset();
        
        animationTween = rectTransform.DOAnchorPosX(hiddenXPosition, animationTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (TabHiddenEvent != null)
            {
                TabHiddenEvent();
            }
        });
    }
    
    private void Reset()
    {
        // Killing the tween without completing it means an interrupted slide never raises its
        // event.
        if (animationTween != null) animationTween.Kill();
    }
}
