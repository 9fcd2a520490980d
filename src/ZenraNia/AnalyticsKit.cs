namespace ZenraNia
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Records the game's analytics events. No analytics service is at hand, so each event is
	/// written to the log: "Analytics: name" or "Analytics: name (key: value, ...)".
	/// </summary>
	public class AnalyticsKit : MonoBehaviour
	{
		public void Post (string eventName) {
			Debug.Log("Analytics: " + eventName);
		}

		public void Post (string eventName, Dictionary<string, object> parameters) {
			if (parameters == null || parameters.Count == 0) {
				Post(eventName);
				return;
			}

			StringBuilder line = new StringBuilder("Analytics: " + eventName + " (");
			bool isFirst = true;

			foreach (KeyValuePair<string, object> parameter in parameters) {
				if (!isFirst)
					line.Append(", ");
				line.Append(parameter.Key).Append(": ").Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
				isFirst = false;
			}

			Debug.Log(line.Append(")").ToString());
		}
	}
}
