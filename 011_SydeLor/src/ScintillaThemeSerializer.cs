using Newtonsoft.Json;

namespace SydeLor
{
	/// <summary>
	/// Provides JSON serialization and deserialization helpers for <see cref="ScintillaTheme"/> objects.
	/// </summary>
	public static class ScintillaThemeSerializer
	{
		/// <summary>
		/// Serializes the theme to a formatted JSON string.
		/// </summary>
		/// <param name="theme">The theme to serialize.</param>
		/// <returns>A JSON string representation of the theme.</returns>
		public static string Serialize(this ScintillaTheme theme) =>
			JsonConvert.SerializeObject(theme, Formatting.Indented, new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			});

		/// <summary>
		/// Deserializes a JSON string to a <see cref="ScintillaTheme"/> object.
		/// </summary>
		/// <param name="json">The JSON string to deserialize.</param>
		/// <returns>The deserialized <see cref="ScintillaTheme"/> object.</returns>
		public static ScintillaTheme Deserialize(string json) =>
			JsonConvert.DeserializeObject<ScintillaTheme>(json);
	}
}
