// Stand-in for the JSON node of UTNotifications' bundled JSON reader (notifications asset), needed
// by src/UTNotifications/JSON.cs: Parse reads the text with Newtonsoft.Json and the node keeps the
// result. Stand-in, not the vendor's code.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UTNotifications
{
	public class JSONNode
	{
		private readonly JToken m_token;

		private JSONNode(JToken token)
		{
			m_token = token;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JToken.Parse(aJSON));
		}

		public override string ToString()
		{
			return m_token.ToString(Formatting.None);
		}
	}
}
