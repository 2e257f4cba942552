using System;
using UnityEngine;

/// <summary>
/// The part of the screen creatures and capsules live in, in world units, worked out from the main
/// camera: the middle of the screen between the top panel and the bottom buttons.
/// </summary>
public static class CatsLifeZone
{
    public static event Action LifeZoneCalculatedEvent;

    private const float MinScreenX = 0.1f;
    private const float MaxScreenX = 0.9f;
    private const float MinScreenY = 0.2f;
    private const float MaxScreenY = 0.65f;

    private static Camera zoneCamera;
    private static Vector3 minPoint;
    private static Vector3 maxPoint;

    public static Vector3 GetMinPointOfCatsLifeZone
    {
        get
        {
            CalculateLifeZone();
            return minPoint;
        }
    }

    public static Vector3 GetMaxPointOfCatsLifeZone
    {
        get
        {
            CalculateLifeZone();
            return maxPoint;
        }
    }

    public static Vector2 GetCenterOfZone
    {
        get
        {
            CalculateLifeZone();
            return (minPoint + maxPoint) / 2f;
        }
    }

    public static Vector2 GetRandomVector2
    {
        get
        {
            CalculateLifeZone();
            return new Vector2(UnityEngine.Random.Range(minPoint.x, maxPoint.x), UnityEngine.Random.Range(minPoint.y, maxPoint.y));
        }
    }

    public static bool IsPointInSafeZone(Vector3 point)
    {
        CalculateLifeZone();
        return point.x >= minPoint.x && point.x <= maxPoint.x && point.y >= minPoint.y && point.y <= maxPoint.y;
    }

    /// <summary>
    /// Worked out again only when the main camera changes (a new scene).
    /// </summary>
    private static void CalculateLifeZone()
    {
        var camera = Camera.main;
        if (camera == zoneCamera)
            return;

        zoneCamera = camera;
        minPoint = camera.ScreenToWorldPoint(new Vector3(Screen.width * MinScreenX, Screen.height * MinScreenY, 0f)).SetZ(0f);
        maxPoint = camera.ScreenToWorldPoint(new Vector3(Screen.width * MaxScreenX, Screen.height * MaxScreenY, 0f)).SetZ(0f);

        if (LifeZoneCalculatedEvent != null)
            LifeZoneCalculatedEvent();
    }
}
