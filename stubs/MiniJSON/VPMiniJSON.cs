// Stand-in for VP.MiniJSON, the older MiniJSON flavour: jsonDecode hands on to System.Text.Json and
// gives objects as Hashtable, arrays as ArrayList and numbers as double.
using System.Text.Json;

namespace VP
{
	public static class MiniJSON
	{
		// null when the text is null or not JSON
		public static object jsonDecode(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, global::MiniJSON.Json.Options))
				{
					return global::MiniJSON.Json.Convert(doc.RootElement, true);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}
}
