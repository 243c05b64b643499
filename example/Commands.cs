// The start's command reader: the player's hands and eyes on the game, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	public const string Help = "commands: show | tap BUTTON [N] | back | hold left|right|both|none | wait SECONDS | enter|stay|exit OBJECT OTHER | hit OBJECT OTHER | seen|unseen OBJECT | network on|off | pause | quit";

	/// <summary>
	/// The device (a phone at 1024x768 with touch controls; this machine's cores and memory, no
	/// network), the saved game in prefsFile (memory when null), the scenes and the ground joined to
	/// the engine, and the menu scene loaded. Each level load is reported on output.
	/// </summary>
	public static void Launch(string prefsFile, TextWriter output)
	{
		Screen.width = 1024;
		Screen.height = 768;
		Application.platform = RuntimePlatform.Android;
		PlayerPrefs.UseFile(prefsFile);
		Scenes.Install(delegate(int n) { output.WriteLine("loaded level " + n); });
		Host.LoadLevel(0);
	}

	/// <summary>
	/// Reads commands until the input ends, quit is read or the game asks to quit.
	/// </summary>
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
		{
			try
			{
				if (!Execute(line, output))
					break;
			}
			catch (Exception e)
			{
				// As the engine does, a script's exception is logged and the game goes on.
				output.WriteLine(e);
			}
		}
	}

	/// <summary>
	/// Runs one command line; false after quit or once the game has asked to quit. Blank lines and
	/// '#' comments do nothing; a mistyped command or name is reported and ignored.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		string text = line.Trim();
		if (text.Length == 0 || text.StartsWith("#"))
			return !Host.QuitRequested;

		string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string command = words[0].ToLowerInvariant();
		switch (command)
		{
		case "show":
			Show(output);
			break;
		case "tap":
			if (words.Length < 2 || words.Length > 3)
				output.WriteLine("usage: tap BUTTON [N]");
			else
				Tap(words[1], words.Length == 3 ? words[2] : null, output);
			break;
		case "back":
			Input.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Input.SetKey(KeyCode.Escape, false);
			break;
		case "hold":
			if (words.Length != 2 || !Hold(words[1].ToLowerInvariant()))
				output.WriteLine("usage: hold left|right|both|none");
			break;
		case "wait":
			float seconds;
			if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
				output.WriteLine("usage: wait SECONDS");
			else
				Host.Run(seconds);
			break;
		case "enter":
		case "stay":
		case "exit":
		case "hit":
			if (words.Length != 3)
			{
				output.WriteLine("usage: " + command + " OBJECT OTHER");
				break;
			}
			GameObject target = Find(words[1], output);
			GameObject other = target != null ? Find(words[2], output) : null;
			if (target == null || other == null)
				break;
			if (command == "hit")
				Host.SendCollision("OnCollisionEnter", target, other);
			else
				Host.SendTrigger(command == "enter" ? "OnTriggerEnter" : command == "stay" ? "OnTriggerStay" : "OnTriggerExit", target, other);
			break;
		case "seen":
		case "unseen":
			if (words.Length != 2)
			{
				output.WriteLine("usage: " + command + " OBJECT");
				break;
			}
			GameObject viewed = Find(words[1], output);
			if (viewed == null)
				break;
			if (viewed.GetComponent<Renderer>() == null)
				output.WriteLine("'" + words[1] + "' has no renderer for the camera to see");
			else
				Host.SendVisibility(viewed, command == "seen");
			break;
		case "network":
			if (words.Length != 2 || (words[1] != "on" && words[1] != "off"))
				output.WriteLine("usage: network on|off");
			else
				Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
			break;
		case "pause":
			Host.SendPause(true);
			Host.SendPause(false);
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("unknown command '" + words[0] + "'; " + Help);
			break;
		}
		return !Host.QuitRequested;
	}

	#region INPUT
	private static readonly Vector2 LeftTouch = new Vector2(256f, 384f);
	private static readonly Vector2 RightTouch = new Vector2(768f, 384f);

	private static bool Hold(string side)
	{
		switch (side)
		{
		case "left":
			Input.SetTouches(LeftTouch);
			return true;
		case "right":
			Input.SetTouches(RightTouch);
			return true;
		case "both":
			Input.SetTouches(LeftTouch, RightTouch);
			return true;
		case "none":
			Input.SetTouches();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The n-th (from 1) visible button of that name on the topmost screen that has one, looking no
	/// further down than the first screen with a black or block background behind it.
	/// </summary>
	private static void Tap(string name, string nth, TextWriter output)
	{
		int n = 1;
		if (nth != null && (!int.TryParse(nth, out n) || n < 1))
		{
			output.WriteLine("usage: tap BUTTON [N]");
			return;
		}
		string missing = "no visible button '" + name + "'" + (nth != null ? " number " + n : string.Empty);
		foreach (GUILayer screen in Screens(true))
		{
			List<UIButton> buttons = new List<UIButton>();
			foreach (GameObject go in Visible(screen.gameObject))
			{
				UIButton button = go.GetComponent<UIButton>();
				if (button != null && go.name == name)
					buttons.Add(button);
			}
			if (buttons.Count >= n)
			{
				buttons[n - 1].Tap();
				return;
			}
			if (HasBackground(screen))
			{
				output.WriteLine(missing + " on " + screen.GetType().Name + ", whose background covers the screens behind it");
				return;
			}
		}
		output.WriteLine(missing);
	}

	/// <summary>
	/// Whether the screen has put its black or block background behind itself
	/// (GUILayer.BlackGUIBehind, BlockGUIBehind), which keeps touches from the screens below.
	/// </summary>
	private static bool HasBackground(GUILayer screen)
	{
		Transform t = screen.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (child.activeSelf && ((screen.blackBGPrefab != null && NameIs(child, screen.blackBGPrefab.name))
				|| (screen.blockBGPrefab != null && NameIs(child, screen.blockBGPrefab.name))))
				return true;
		}
		return false;
	}
	#endregion

	#region SHOW
	/// <summary>
	/// Open screens: live active menus and popups. Menus come first, then the popups from the
	/// bottom one to the topmost (the most negative z), or the other way round when topmostFirst.
	/// </summary>
	public static List<GUILayer> Screens(bool topmostFirst)
	{
		List<GUILayer> menus = new List<GUILayer>();
		List<GUILayer> popups = new List<GUILayer>();
		foreach (GameObject go in Host.SceneObjects().ToList())
		{
			if (go == null || !go.activeInHierarchy)
				continue;
			GUILayer layer = go.GetComponent<GUILayer>();
			if (layer == null)
				continue;
			if (layer is GUIPopup)
				popups.Add(layer);
			else
				menus.Add(layer);
		}
		popups.Sort((a, b) => b.transform.position.z.CompareTo(a.transform.position.z));
		List<GUILayer> screens = new List<GUILayer>(menus);
		screens.AddRange(popups);
		if (topmostFirst)
			screens.Reverse();
		return screens;
	}

	private static void Show(TextWriter output)
	{
		foreach (GUILayer screen in Screens(false))
		{
			output.WriteLine("[" + screen.GetType().Name + "]");
			List<string> buttons = new List<string>();
			List<string> sprites = new List<string>();
			foreach (GameObject go in Visible(screen.gameObject, true))
			{
				SpriteText label = go.GetComponent<SpriteText>();
				if (label != null && !string.IsNullOrWhiteSpace(label.Text) && !InScrollList(go, screen))
					output.WriteLine("  " + go.name + ": " + label.Text.Replace("\n", " "));

				UIProgressBar bar = go.GetComponent<UIProgressBar>();
				if (bar != null)
					output.WriteLine("  " + go.name + ": " + bar.Value.ToString("0.00", CultureInfo.InvariantCulture));

				UIScrollList list = go.GetComponent<UIScrollList>();
				if (list != null)
					output.WriteLine("  " + go.name + ": " + list.transform.childCount + " rows, scrolled to " + list.ScrollPosition.ToString("0.00", CultureInfo.InvariantCulture));

				SelectMissionItemGUI item = go.GetComponent<SelectMissionItemGUI>();
				if (item != null)
					output.WriteLine("  " + MissionItem(item));

				PackedSprite sprite = go.GetComponent<PackedSprite>();
				if (sprite != null)
					sprites.Add(Sprite(sprite));

				UIButton button = go.GetComponent<UIButton>();
				if (button != null)
					buttons.Add(go.name + (button.controlState == UIButton.CONTROL_STATE.DISABLED ? " (DISABLED)" : string.Empty));
			}
			if (screen is SelectMissionGUI)
				buttons.Add("btn_bgr N (mission N)");
			if (sprites.Count > 0)
				output.WriteLine("  sprites: " + string.Join(", ", sprites));
			if (buttons.Count > 0)
				output.WriteLine("  buttons: " + string.Join(", ", buttons));
		}

		GameManager gm = CGame.gameManager;
		if (gm != null)
		{
			string heli = "none";
			if (gm.helicopter != null)
			{
				Vector3 p = gm.helicopter.transform.position;
				heli = "(" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ")";
			}
			output.WriteLine("mission " + gm.mission.Level + ": " + gm.State + ", helicopter at " + heli
				+ ", health " + gm.health.ToString("0", CultureInfo.InvariantCulture) + "/" + gm.maxHealth.ToString("0", CultureInfo.InvariantCulture)
				+ ", on board " + gm.onHeli + ", saved " + gm.saved
				+ (gm.weapon != null ? ", weapon " + gm.weapon.Type : string.Empty)
				+ ", rounds in flight " + gm.ammos.Count + " (enemy shots " + gm.enemyAmmos.Count + ", enemy rockets " + gm.enemyRocketAmmos.Count + ")"
				+ ", fog end " + Number(RenderSettings.fogEndDistance)
				+ ", ambient (" + Number(RenderSettings.ambientLight.r) + ", " + Number(RenderSettings.ambientLight.g) + ", " + Number(RenderSettings.ambientLight.b) + ")");

			List<string> unseen = new List<string>();
			foreach (GameObject go in Host.SceneObjects())
			{
				DisableIfNotVisible hider = go.GetComponent<DisableIfNotVisible>();
				if (hider != null && hider.objectToDisable != null && !hider.objectToDisable.enabled)
					unseen.Add(go.name + " paused");
				if (go.GetComponent<Vietcong>() != null && !go.activeSelf)
					unseen.Add(go.name + " hidden");
			}
			if (unseen.Count > 0)
				output.WriteLine("out of view: " + string.Join(", ", unseen));
		}

		List<FMOD.Studio.EventInstance> instances = FMOD_StudioSystem.instance.Instances;
		List<string> sounds = new List<string>();
		foreach (FMOD.Studio.EventInstance e in instances.Where(e => e.isPlaying && !e.isReleased))
		{
			string sound = e.path + Parameters(e);
			if (!sounds.Contains(sound))
				sounds.Add(sound);
		}
		output.WriteLine("sounds: " + (sounds.Count > 0 ? string.Join(", ", sounds) : "none"));

		// One-shots are released as they start, so they are listed once: those made since the last show.
		if (instances != shownInstances)
			shownCount = 0;
		List<string> oneShots = instances.Skip(shownCount).Where(e => e.isPlaying && e.isReleased)
			.GroupBy(e => e.path).Select(g => g.Key + " x" + g.Count()).ToList();
		shownInstances = instances;
		shownCount = instances.Count;
		if (oneShots.Count > 0)
			output.WriteLine("one-shots: " + string.Join(", ", oneShots));

		if (Host.GuiLabels.Count > 0)
			output.WriteLine("gui: " + string.Join(", ", Host.GuiLabels));

		List<string> phone = new List<string>();
		if (PluginManager.ads.FullscreenAdsShown > 0)
			phone.Add("ads shown " + PluginManager.ads.FullscreenAdsShown);
		if (PluginManager.Instance.RateAsked > 0)
			phone.Add("rate asked " + PluginManager.Instance.RateAsked);
		foreach (var group in PluginManager.iap.Asked.GroupBy(id => id))
			phone.Add("store asked " + group.Key + " x" + group.Count() + " (unpaid)");
		foreach (var group in PluginManager.analytics.Events.GroupBy(e => e.Item1 + "{" + string.Join(", ", e.Item2.Select(p => p.Key + "=" + p.Value)) + "}"))
			phone.Add("event " + group.Key + (group.Count() > 1 ? " x" + group.Count() : string.Empty));
		foreach (var pair in PluginManager.social.Achievements)
			if (pair.Value > 0f)
				phone.Add("achievement " + pair.Key + " " + pair.Value.ToString("0", CultureInfo.InvariantCulture) + "%");
		if (phone.Count > 0)
			output.WriteLine("phone: " + string.Join(", ", phone));
	}

	// The sound instances that the last show went through, and how many of them.
	private static List<FMOD.Studio.EventInstance> shownInstances;
	private static int shownCount;

	/// <summary>
	/// The parameters that the game set on a sound event, e.g. " (Attack=6)"; empty when none.
	/// </summary>
	private static string Parameters(FMOD.Studio.EventInstance e)
	{
		if (e.parameters.Count == 0)
			return string.Empty;
		return " (" + string.Join(", ", e.parameters.Select(p => p.Key + "=" + Number(p.Value.value))) + ")";
	}

	private static string Number(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A sprite's name, with the texture it was given and the animation it last played.
	/// </summary>
	private static string Sprite(PackedSprite sprite)
	{
		string text = sprite.gameObject.name;
		Renderer renderer = sprite.GetComponent<Renderer>();
		if (renderer != null && renderer.material.mainTexture != null)
			text += " (" + renderer.material.mainTexture.name + ")";
		Animation anim = sprite.GetComponent<Animation>();
		if (anim != null && anim.lastPlayed != null)
			text += " (" + anim.lastPlayed + ")";
		return text;
	}

	private static string MissionItem(SelectMissionItemGUI item)
	{
		string text = "mission " + item._mission.Level;
		if (item.btn_bgr_selected.gameObject.activeSelf)
			text += " selected";
		if (item.ps_lock.gameObject.activeSelf)
			text += " locked";
		if (item.ps_medal_gold.gameObject.activeSelf)
			text += " gold";
		if (item.ps_medal_silver.gameObject.activeSelf)
			text += " silver";
		if (item.ps_medal_bronze.gameObject.activeSelf)
			text += " bronze";
		if (item.ps_unlock_helicopter.gameObject.activeSelf)
			text += " unlocks-helicopter";
		if (item.ps_unlock_weapon.gameObject.activeSelf)
			text += " unlocks-weapon";
		return text;
	}

	private static bool InScrollList(GameObject go, GUILayer screen)
	{
		for (Transform t = go.transform.parent; t != null && t != screen.transform; t = t.parent)
			if (t.GetComponent<UIScrollList>() != null)
				return true;
		return false;
	}

	/// <summary>
	/// The object and its active descendants, depth first in child order.
	/// </summary>
	private static IEnumerable<GameObject> Visible(GameObject root)
	{
		return Visible(root, false);
	}

	/// <summary>
	/// With skipItems, a mission item of the select screen stands for all its parts.
	/// </summary>
	private static IEnumerable<GameObject> Visible(GameObject root, bool skipItems)
	{
		if (!root.activeInHierarchy)
			yield break;
		yield return root;
		if (skipItems && root.GetComponent<SelectMissionItemGUI>() != null)
			yield break;
		Transform t = root.transform;
		for (int i = 0; i < t.childCount; i++)
			foreach (GameObject go in Visible(t.GetChild(i).gameObject, skipItems))
				yield return go;
	}
	#endregion

	#region NAMES
	/// <summary>
	/// A live scene object by name, active ones first; "(Clone)" may be left off, "Helicopter" and
	/// "Weapon" name the mission's helicopter and weapon, and "A/B" is B among A's descendants.
	/// </summary>
	public static GameObject Find(string path, TextWriter output)
	{
		string[] parts = path.Split('/');
		GameObject found = FindRoot(parts[0]);
		for (int i = 1; found != null && i < parts.Length; i++)
			found = FindBelow(found.transform, parts[i]);
		if (found == null)
			output.WriteLine("no object '" + path + "'");
		return found;
	}

	private static GameObject FindRoot(string name)
	{
		List<GameObject> all = Host.SceneObjects().Where(go => go != null).ToList();
		GameObject found = all.FirstOrDefault(go => go.activeInHierarchy && NameIs(go, name))
			?? all.FirstOrDefault(go => NameIs(go, name));
		if (found != null)
			return found;
		GameManager gm = CGame.gameManager;
		if (gm != null && name == "Helicopter" && gm.helicopter != null)
			return gm.helicopter.gameObject;
		if (gm != null && name == "Weapon" && gm.weapon != null)
			return gm.weapon.gameObject;
		return null;
	}

	private static GameObject FindBelow(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (NameIs(child.gameObject, name))
				return child.gameObject;
		}
		for (int i = 0; i < parent.childCount; i++)
		{
			GameObject found = FindBelow(parent.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	private static bool NameIs(GameObject go, string name)
	{
		return go.name == name || go.name == name + "(Clone)";
	}
	#endregion
}
