// Stand-in for the Amplitude analytics SDK (Amplitude, AmplitudeLoader): logged events are recorded in a list and printed.
using System;
using System.Collections.Generic;
using System.Linq;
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
        Console.WriteLine("Amplitude: " + eventName
            + (eventProperties == null ? "" : " " + string.Join(", ", eventProperties.Select(x => x.Key + "=" + x.Value))));
    }
}

public class AmplitudeLoader : MonoBehaviour
{
}
