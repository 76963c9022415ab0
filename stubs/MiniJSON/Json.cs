// Replacement for MiniJSON (Json.Serialize/Deserialize), handing on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON into Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null;
		/// null when the text is not valid JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					JToken token = JToken.ReadFrom(reader);
					if (reader.Read())
					{
						return null;
					}
					return ToPlain(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			// Newtonsoft writes other objects by their public members; MiniJSON writes any object
			// outside its collections, strings, numbers and bools as its quoted ToString() text.
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						dict[property.Name] = ToPlain(property.Value);
					}
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
					{
						list.Add(ToPlain(item));
					}
					return list;
				case JTokenType.Integer:
					return (long)token;
				case JTokenType.Float:
					return (double)token;
				case JTokenType.String:
					return (string)token;
				case JTokenType.Boolean:
					return (bool)token;
				default:
					return null;
			}
		}
	}
}
