/*
 * Writes each analytics call as one Debug.Log line. Timed events keep their start time by name in
 * a static dictionary. Starting the same name again overwrites that time. Ending a name that was
 * not started logs the line without a duration. The time comes from realtimeSinceStartup, so time
 * scaling does not change it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Analytics front. Each event is written as one log line; the analytics service is not used.
/// </summary>
public static class AnalyticWrapper
{
    static readonly Dictionary<string, float> timedEventStarts = new Dictionary<string, float>();

    public static void StartSession()
    {
        Debug.Log("[Analytics] StartSession");
    }

    public static void LogEvent(string name, params KeyValuePair<string, string>[] parameters)
    {
        Debug.Log(Format(name, parameters));
    }

    public static void LogTimedEvent(string name, params KeyValuePair<string, string>[] parameters)
    {
        timedEventStarts[name] = Time.realtimeSinceStartup;
        Debug.Log(Format("Start " + name, parameters));
    }

    public static void EndTimedEvent(string name, params KeyValuePair<string, string>[] parameters)
    {
        string line = Format("End " + name, parameters);
        float start;
        if (timedEventStarts.TryGetValue(name, out start))
        {
            timedEventStarts.Remove(name);
            // For example, a start at 12.0 and an end at 15.25 append "Duration=3.25".
            float duration = Time.realtimeSinceStartup - start;
            line += " Duration=" + duration.ToString("0.00", CultureInfo.InvariantCulture);
        }
        Debug.Log(line);
    }

    /// <summary>
    /// Each parameter adds a space followed by key=value. For example, "Level" with ("id", "3")
    /// gives "[Analytics] Level id=3".
    /// </summary>
    static string Format(string name, KeyValuePair<string, string>[] parameters)
    {
        var builder = new StringBuilder("[Analytics] ").Append(name);
        foreach (var parameter in parameters)
        {
            builder.Append(' ').Append(parameter.Key).Append('=').Append(parameter.Value);
        }
        return builder.ToString();
    }
}
