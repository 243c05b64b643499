// Launches the game through the start, as a player would, and drives it with the start's commands.
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static StringWriter Output;

	/// <summary>
	/// A fresh launch: the engine, the sound system and the phone's services start empty, the game's
	/// statics are read back from the save file (memory when null), and the menu scene has run its
	/// first frame. fastDevice gives a 4-core phone with 2 GB; otherwise a slow one, 2 cores and 512 MB.
	/// </summary>
	public static void Launch(string prefsFile = null, bool fastDevice = false)
	{
		Host.Reset();
		PluginManager.Reset();
		FMOD_StudioSystem.Reset();
		SystemInfo.processorCount = fastDevice ? 4 : 2;
		SystemInfo.systemMemorySize = fastDevice ? 2048 : 512;
		Tutorial.isInputEnabled = true;
		Tutorial.goBackToMenu = false;
		PlayerPrefs.UseFile(prefsFile);
		User.Load();
		Output = new StringWriter();
		Commands.Launch(prefsFile, Output);
		Do("wait 0.1");
	}

	/// <summary>
	/// Runs the start's commands, one a line.
	/// </summary>
	public static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Execute(line, Output);
	}

	/// <summary>
	/// The landing that the tutorial teaches, for a helicopter sinking below y = 2: two taps of both
	/// sides 0.6 s apart, then time to touch down unharmed.
	/// </summary>
	public static readonly string[] Touchdown = { "hold both", "wait 0.1", "hold none", "wait 0.6", "hold both", "wait 0.1", "hold none", "wait 2" };

	/// <summary>
	/// What the start's show command prints now.
	/// </summary>
	public static string Show()
	{
		StringWriter w = new StringWriter();
		Commands.Execute("show", w);
		return w.ToString();
	}

	/// <summary>
	/// The open screen of that kind, or null.
	/// </summary>
	public static T Screen<T>() where T : GUILayer
	{
		return Commands.Screens(true).OfType<T>().FirstOrDefault();
	}

	/// <summary>
	/// Every sound event made so far with this name in its path.
	/// </summary>
	public static FMOD.Studio.EventInstance[] Sounds(string name)
	{
		return FMOD_StudioSystem.instance.Instances.Where(e => e.path.Contains("/" + name)).ToArray();
	}

	/// <summary>
	/// From a fresh launch into a mission's start screen, with the tutorial already played and the
	/// level reached that the mission needs.
	/// </summary>
	public static void StartScreen(int level, bool fastDevice = false)
	{
		Launch(null, fastDevice);
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		User.ActLevel = level;
		Do("tap btn_play", "wait 0.2", "tap btn_bgr " + level, "tap btn_start", "wait 2");
	}
}
