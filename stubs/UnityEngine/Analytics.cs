// Stand-in for the Unity engine (UnityEngine.Analytics.Analytics): records each custom event and prints it; sends nothing.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Every event sent since the last EngineHost.Reset: its name and a copy of its data (null when none was given).
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = eventData == null ? null : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            StringBuilder sb = new StringBuilder("Analytics: ").Append(customEventName);
            if (data != null)
            {
                sb.Append(" {");
                bool first = true;
                foreach (KeyValuePair<string, object> kv in data)
                {
                    sb.Append(first ? "" : ", ").Append(kv.Key).Append('=').Append(kv.Value);
                    first = false;
                }
                sb.Append('}');
            }
            EngineHost.Print(sb.ToString());
        }

        public static void ResetForHost()
        {
            events.Clear();
        }
    }
}
