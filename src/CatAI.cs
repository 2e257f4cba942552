using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drives one creature's behaviour: the logic picked for its TypeAI changes state every
/// GetTimeNextUpdate() seconds while the AI runs. CatAI is not a MonoBehaviour, so the timing runs
/// on DOTween delayed calls.
/// </summary>
public class CatAI
{
    public event Action CatGivesCoinEvent;

    private readonly Transform catTransform;
    private readonly TypeAI typeAI;
    private readonly BaseAILogic aiLogic;

    private Tween nextUpdateTween;
    private Tween giveCoinTween;

    public CatAI(Transform catTransform, TypeAI typeAI)
    {
        this.catTransform = catTransform;
        this.typeAI = typeAI;

        switch (typeAI)
        {
            case TypeAI.Ball:
                aiLogic = new BallAILogic(catTransform);
                break;
            case TypeAI.PassiveBehaviour:
                aiLogic = new PassiveBehaviourCatAILogic(catTransform);
                break;
            default:
                aiLogic = new CatAILogic(catTransform);
                break;
        }
    }

    public TypeAI GetTypeAI
    {
        get
        {
            return typeAI;
        }
    }

    /// <summary>
    /// The first state change comes after one interval, so a creature that was just placed idles
    /// first.
    /// </summary>
    public void StartAI()
    {
        ScheduleNextUpdate();
    }

    public void Pause()
    {
        KillNextUpdate();
        aiLogic.StopStateAILogic();
    }

    public void Resume()
    {
        ScheduleNextUpdate();
    }

    /// <summary>
    /// A small jump on the spot; the coin is given when it lands. A tap during a jump lands the old
    /// jump at once, so every tap gives its coin.
    /// </summary>
    public void StartGiveCoinAnimate()
    {
        if (giveCoinTween != null)
            giveCoinTween.Kill(true);

        giveCoinTween = catTransform.DOJump(catTransform.position, 0.3f, 1, 0.25f).OnComplete(() =>
        {
            giveCoinTween = null;
            if (CatGivesCoinEvent != null)
                CatGivesCoinEvent();
        });
    }

    public void Dispose()
    {
        KillNextUpdate();
        if (giveCoinTween != null)
        {
            giveCoinTween.Kill();
            giveCoinTween = null;
        }
        aiLogic.StopStateAILogic();
        CatGivesCoinEvent = null;
    }

    private void ScheduleNextUpdate()
    {
        KillNextUpdate();
        nextUpdateTween = DOVirtual.DelayedCall(aiLogic.GetTimeNextUpdate(), () =>
        {
            nextUpdateTween = null;
            aiLogic.TryChangeState();
            ScheduleNextUpdate();
        }, false);
    }

    private void KillNextUpdate()
    {
        if (nextUpdateTween == null)
            return;

        nextUpdateTween.Kill();
        nextUpdateTween = null;
    }
}
