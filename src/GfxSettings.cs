using UnityEngine;

/// <summary>
/// The GUI's size in its own units. GUI units are screen pixels with the origin at the centre, so
/// at 1024x768 the screen spans -512..512 by -384..384.
/// </summary>
public class GfxSettings
{
	private static GfxSettings _instance = null;

	public static GfxSettings Instance()
	{
		if (_instance == null)
		{
			_instance = new GfxSettings();
		}
		return _instance;
	}

	public float GetScreenWidth()
	{
		return Screen.width;
	}

	public float GetScreenHeight()
	{
		return Screen.height;
	}
}
