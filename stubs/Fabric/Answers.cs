// Stand-in for Fabric Answers, Fabric.Answers.Answers (analytics service): accepts custom events
// and logs them; nothing is sent. Stand-in, not the vendor's code.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			StringBuilder line = new StringBuilder("Answers: ").Append(eventName);
			if (customAttributes != null)
			{
				foreach (KeyValuePair<string, object> attribute in customAttributes)
				{
					line.Append(' ').Append(attribute.Key).Append('=').Append(attribute.Value);
				}
			}
			Debug.Log(line.ToString());
		}
	}
}
