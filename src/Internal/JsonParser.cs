using Newtonsoft.Json.Linq;

namespace FendaLin.Basic.Internal
{
	/// <summary>
	/// Parses JSON text with Newtonsoft.Json. The tokens it returns (JObject, JArray, JValue) are
	/// dynamic objects, so script and C# callers can read members by name.
	/// </summary>
	internal class JsonParser
	{
		public object Parse(string text)
		{
			return JToken.Parse(text);
		}
	}
}
