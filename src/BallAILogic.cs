using UnityEngine;

/// <summary>
/// The universe's last creature: it keeps near the centre of the zone and only rolls a little
/// around it.
/// </summary>
public class BallAILogic : CatAILogic
{
    private const float RangeAroundCenter = 0.5f;

    public BallAILogic(Transform catTransform) : base(catTransform) => TypeAILogic = TypeAI.Ball;

    protected override Vector3 GetWalkTarget()
    {
        Vector2 center = CatsLifeZone.GetCenterOfZone;
        return new Vector3(
            center.x + Random.Range(-RangeAroundCenter, RangeAroundCenter),
            center.y + Random.Range(-RangeAroundCenter, RangeAroundCenter) / 2f,
            CatTransform.localPosition.z);
    }
}
