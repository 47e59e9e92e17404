/*
 * Thin extension wrappers over MiniJSON encode and decode. The decoders use an "as" cast, so they
 * return null whenever the decoded top-level value is not the requested collection type.
 */
using System.Collections;
using System.Collections.Generic;

namespace DALMELIO
{
		public static class MiniJsonExtensions
		{
				public static string toJson(this Hashtable obj)
				{
						return MiniJSON.jsonEncode(obj);
				}

				public static string toJson(this Dictionary<string, string> obj)
				{
						return MiniJSON.jsonEncode(obj);
				}

				public static ArrayList arrayListFromJson(this string json)
				{
						// For example, JSON whose top level is an object decodes to something that
						// is not an ArrayList here, so this returns null.
						return MiniJSON.jsonDecode(json) as ArrayList;
				}

				public static Hashtable hashtableFromJson(this string json)
				{
						return MiniJSON.jsonDecode(json) as Hashtable;
				}
		}
}
