// Stand-in for the Amplitude analytics SDK (Amplitude, AmplitudeLoader): logged events are recorded in a list.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
    private static readonly Amplitude instance = new Amplitude();

    public readonly List<KeyValuePair<string, IDictionary<string, object>>> LoggedEvents =
        new List<KeyValuePair<string, IDictionary<string, object>>>();

    public static Amplitude Instance { get { return instance; } }

    public void logEvent(string eventName)
    {
        logEvent(eventName, null);
    }

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        LoggedEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(eventName, eventProperties));
    }
}

public class AmplitudeLoader : MonoBehaviour
{
}
