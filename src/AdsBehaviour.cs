using UnityEngine;

/// <summary>
/// The interstitial cooldown: one may show once the given seconds of game time have passed since
/// the start or the last shown one.
/// </summary>
public class AdsBehaviour : MonoBehaviour
{
    private static AdsBehaviour instance;

    private float cooldown;
    private float timeLeft;

    public void Init(int seconds)
    {
        instance = this;
        cooldown = seconds;
        timeLeft = seconds;
    }

    public static bool CanShowInterstitial
    {
        get { return instance != null && instance.timeLeft <= 0; }
    }

    public static void ResetTimer()
    {
        if (instance != null)
            instance.timeLeft = instance.cooldown;
    }

    private void Update()
    {
        if (timeLeft > 0)
            timeLeft -= Time.deltaTime;
    }
}
