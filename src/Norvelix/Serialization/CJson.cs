using System.Collections.Generic;
using System.Text.Json;

namespace Norvelix.Serialization {
	public class CJson {
		/// <summary>
		/// Reads a flat JSON object of strings, such as a locale file of text ids to texts.
		/// </summary>
		public Dictionary<string, string> Deserialize(string json) {
			return JsonSerializer.Deserialize<Dictionary<string, string>>(json);
		}
	}
}
