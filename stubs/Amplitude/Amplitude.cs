// Stand-in for the Amplitude analytics SDK: records each logged event and writes it to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    /// <summary>
    /// Every event logged since the last reset, oldest first.
    /// </summary>
    public readonly List<(string EventType, Dictionary<string, object> Properties)> Events =
        new List<(string EventType, Dictionary<string, object> Properties)>();

    public void logEvent(string eventType, Dictionary<string, object> eventProperties)
    {
        var properties = eventProperties == null
            ? new Dictionary<string, object>()
            : new Dictionary<string, object>(eventProperties);
        Events.Add((eventType, properties));
        Debug.Log("Amplitude: " + eventType + " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}");
    }

    internal static void Reset()
    {
        Instance.Events.Clear();
    }
}
