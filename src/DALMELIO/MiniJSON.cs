namespace DALMELIO
{
	/// <summary>
	/// The older MiniJSON flavour: objects come back as Hashtable, arrays as ArrayList and numbers
	/// as double; null when the text is not JSON.
	/// </summary>
	public static class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			return VP.MiniJSON.jsonDecode(json);
		}

		public static string jsonEncode(object json)
		{
			return global::MiniJSON.Json.Serialize(json);
		}
	}
}
