using System.Collections.Generic;

/// <summary>
/// The game's string table.
/// </summary>
public static class Localization
{
	private static readonly Dictionary<string, string> texts = new Dictionary<string, string>()
	{
		{ "HUD_landingonhelipad", "Land on the helipad!" },
	};

	/// <summary>
	/// An unknown key is returned as it is.
	/// </summary>
	public static string Localize(string key)
	{
		string text;
		if (texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
