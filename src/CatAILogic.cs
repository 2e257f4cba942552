using UnityEngine;
using DG.Tweening;

/// <summary>
/// A creature that idles or walks a short way to a random point inside CatsLifeZone.
/// </summary>
public class CatAILogic : BaseAILogic
{
    private const float WalkSpeed = 0.6f;
    private const float MaxStep = 1.5f;

    public CatAILogic(Transform catTransform) : base(catTransform) => TypeAILogic = TypeAI.Cat;

    public override void TryChangeState()
    {
        base.TryChangeState();
        // The int range is max-exclusive, so this draws Idle (1) or Walk (2).
        State = (StateAI)Random.Range(1, 3);
        if (State == StateAI.Idle) StartIdleProcess();
        else StartWalkProcess();
    }

    protected override void StartIdleProcess()
    {
        base.StartIdleProcess();
        ProcessOfStateTween = DOTween.Sequence();
        ProcessOfStateTween.AppendInterval(Random.Range(1f, 2f));
        ProcessOfStateTween.OnComplete(EndIdleProcess);
    }

    protected override void StartWalkProcess()
    {
        base.StartWalkProcess();
        Vector3 target = GetWalkTarget();
        // Z follows y as CatsRenderingLogic keeps it.
        target.z = Mathf.RoundToInt(target.y * 100f);
        float time = Mathf.Max(0.2f, Vector2.Distance(CatTransform.localPosition, target) / WalkSpeed);

        ProcessOfStateTween = DOTween.Sequence();
        ProcessOfStateTween.Append(CatTransform.DOLocalMove(target, time).SetEase(Ease.Linear));
        ProcessOfStateTween.OnComplete(EndWalkProcess);
    }

    /// <summary>
    /// A point at most MaxStep away on each axis, kept inside the zone.
    /// </summary>
    protected virtual Vector3 GetWalkTarget()
    {
        Vector3 position = CatTransform.localPosition;
        Vector3 min = CatsLifeZone.GetMinPointOfCatsLifeZone;
        Vector3 max = CatsLifeZone.GetMaxPointOfCatsLifeZone;
        return new Vector3(
            Mathf.Clamp(position.x + Random.Range(-MaxStep, MaxStep), min.x, max.x),
            Mathf.Clamp(position.y + Random.Range(-MaxStep, MaxStep), min.y, max.y),
            position.z);
    }
}
