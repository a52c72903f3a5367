using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug values set from anywhere, shown as "key: value" lines while this component is enabled.
/// </summary>
public class DebugInfo : SingletonMono<DebugInfo>
{
    public Text text;

    // Keys in the order they were first set.
    static readonly List<string> keys = new List<string>();
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Works without a DebugInfo in the scene. A list is kept as its count.
    /// </summary>
    public static void SetText(string key, object value)
    {
        if (!values.ContainsKey(key))
        {
            keys.Add(key);
        }
        ICollection collection = value as ICollection;
        values[key] = collection != null ? collection.Count : value;
    }

    void Update()
    {
        if (text == null)
        {
            return;
        }
        var builder = new StringBuilder();
        foreach (string key in keys)
        {
            if (builder.Length > 0)
            {
                builder.Append('\n');
            }
            builder.Append(key).Append(": ").Append(System.Convert.ToString(values[key], CultureInfo.InvariantCulture));
        }
        text.text = builder.ToString();
    }

    void OnDisable()
    {
        if (text != null)
        {
            text.text = "";
        }
    }
}
