// The start's scene layouts, made from the game's own classes with blank placeholder art:
// build index 0 the menu, 1 the tutorial, 2.. one mission scene for each entry of Mission.Missions.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public const int PlayerLayer = 8;
	public const int GroundLayer = 9;

	/// <summary>
	/// Prefabs are made once and kept (a level load does not destroy them); Host.Reset does, and then
	/// they are made again.
	/// </summary>
	static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

	/// <summary>
	/// Joins the layouts and the ground to the engine; onLoad (may be null) hears each build index
	/// before it is laid out.
	/// </summary>
	public static void Install(Action<int> onLoad)
	{
		Host.LevelLayout = delegate(int n)
		{
			if (onLoad != null)
				onLoad(n);
			Layout(n);
		};
		Host.AfterFixedStep = Ground;
	}

	public static void Layout(int buildIndex)
	{
		Mission mission = buildIndex == 0 ? null : Mission.GetMissionByApplevel(buildIndex);
		if (buildIndex != 0 && mission == null)
			throw new ArgumentException("no scene with build index " + buildIndex);

		GameObject camera = Make("Main Camera", new Vector3(0f, 5f, -15f));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject ground = Make("Ground", Vector3.zero);
		ground.tag = "Ground";
		ground.layer = GroundLayer;
		ground.AddComponent<BoxCollider>();

		// SoundManager wakes before CGame, which reaches it through GameManager.Init.
		Make("SoundManager", Vector3.zero).AddComponent<SoundManager>();

		Storage storage = Make("Storage", Vector3.zero).AddComponent<Storage>();
		storage.p_helicopters = new List<Helicopter> { HelicopterPrefab(HelicopterInfo.eType.Scout), HelicopterPrefab(HelicopterInfo.eType.Huey), HelicopterPrefab(HelicopterInfo.eType.Chinook) };
		storage.p_weapons = new List<HeliWeapon> { WeaponPrefab(WeaponInfo.eType.M60), WeaponPrefab(WeaponInfo.eType.Minigun), WeaponPrefab(WeaponInfo.eType.Rocket) };

		GameManager gm = null;
		if (mission != null)
			gm = GameManagerObject(mission);

		CGame game = Make("CGame", Vector3.zero).AddComponent<CGame>();
		game.p_PopupLayer = PopupLayerPrefab();
		game.p_MenuLayer = MenuLayerPrefab();
		game.materialQueue = new Material[0];

		Make("Decoration", Vector3.zero).AddComponent<DestroyOnSlowDevice>();
		Make("LowDecoration", Vector3.zero).AddComponent<DestroyOnSlowDevice>().isRewerse = true;

		if (mission == null)
		{
			DebugFrame frame = Make("DebugFrame", Vector3.zero).AddComponent<DebugFrame>();
			frame.color = Color.red;
			frame.w = 512f;
			frame.h = 384f;
			if (!HasComponent<FPSCounter>())
				Make("FPSCounter", Vector3.zero).AddComponent<FPSCounter>();
			return;
		}

		Make("SafeZone", Vector3.zero).AddComponent<SafeZone>();

		if (mission.AppLevel == CGame.eApplicationLevel.tutorial)
		{
			Make("Tutorial", Vector3.zero).AddComponent<Tutorial>();
			// The tutorial is a soldier mission too (its entry's mode), with its rambo last.
			for (int i = 0; i < mission.SaveParam; i++)
				MakeSoldier("Soldier" + (i + 1), new Vector3(-58f - 1.5f * i, 0f, 0f)).isRambo = i == mission.SaveParam - 1;
			return;
		}

		switch (mission.Mode)
		{
		case Mission.eMissionMode.Soldier:
			// Groups of four, 15 apart, from x = 30 outward; the last soldier is the rambo.
			for (int i = 0; i < mission.SaveParam; i++)
				MakeSoldier("Soldier" + (i + 1), new Vector3(30f + 15f * (i / 4) + 1.5f * (i % 4), 0f, 0f)).isRambo = i == mission.SaveParam - 1;
			break;
		case Mission.eMissionMode.Cargo:
			for (int i = 0; i < mission.SaveParam; i++)
			{
				GameObject crate = Make("Crate" + (i + 1), new Vector3(25f + 15f * i, 0f, 0f));
				crate.tag = "Cargo";
				crate.AddComponent<Rigidbody>();
				crate.AddComponent<BoxCollider>();
				crate.AddComponent<Renderer>();
			}
			break;
		case Mission.eMissionMode.Convoj:
			MakeConvoy(mission);
			break;
		}

		MakeVehicle<TankController>("Tank", "Tank", new Vector3(90f, 0f, 0f), WeaponInfo.eType.Enemy_Rocket, 20f, 0.5f);
		MakeVehicle<JeepController>("Jeep", "Jeep", new Vector3(-40f, 0f, 0f), WeaponInfo.eType.Enemy_Shot, 4f, 2f);

		Vietcong vc = Make("Vietcong", new Vector3(-20f, 0f, 0f)).AddComponent<Vietcong>();
		vc.gameObject.AddComponent<Renderer>();
		vc.gameObject.AddComponent<Animation>();
		vc.animRun = new AnimationClip[] { Clip(vc.animation, "run") };
		vc.torso = Child(vc.gameObject, "torso").AddComponent<Renderer>();

		if (mission.AmbientType == Mission.eAmbient.jungle_rain)
		{
			gm.thunder = Make("ThunderManager", Vector3.zero).AddComponent<ThunderManager>();
			gm.maxWindSpeed = 0.15f;
		}

		// Caves fade the fog in and give the rotor and the weapon their reverb.
		if (mission.Name.Contains("Cave") || mission.Name == "Underground" || mission.Name == "Minecargo")
		{
			RenderFade fade = Make("Cave", new Vector3(-30f, 0f, 0f)).AddComponent<RenderFade>();
			fade.triggerLayer = 1 << PlayerLayer;
			fade.end = new RenderFade.RenderAttribs();
			fade.end.fogColor = Color.black;
			fade.end.fogStart = 0f;
			fade.end.fogEnd = 30f;
			fade.end.ambient = new Color(0.2f, 0.2f, 0.2f);
		}
	}

	#region SCENE OBJECTS
	private static GameManager GameManagerObject(Mission mission)
	{
		GameObject go = Make("GameManager", Vector3.zero);
		GameManager gm = go.AddComponent<GameManager>();
		gm.control = GameManager.cMode.Hold;
		gm.p_HUD = Cached<HUD>("HUD");
		if (gm.p_HUD == null)
			prefabs["HUD"] = gm.p_HUD = GuiPrefab<HUD>("HUD");
		gm.ropePrefabs = new List<GameObject> { RopePrefab("RopeScout"), RopePrefab("RopeHuey"), RopePrefab("RopeChinook") };

		// A flag at the base shows the wind in rain missions.
		GameObject flag = Make("Flag", new Vector3(3f, 0f, 2f));
		Clip(flag.AddComponent<Animation>(), "wave");
		gm.flag = new GameObject[] { flag };
		gm.flagPos = new Transform[] { flag.transform };

		go.AddComponent<CameraManager>();
		go.AddComponent<CameraManager1>();
		return gm;
	}

	/// <summary>
	/// A soldier who waits until the helicopter's awake trigger calls him, then runs to it.
	/// </summary>
	private static Soldier MakeSoldier(string name, Vector3 position)
	{
		GameObject go = Make(name, position);
		go.tag = "Soldier";
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<Renderer>();
		Animation anim = go.AddComponent<Animation>();
		Soldier soldier = go.AddComponent<Soldier>();
		soldier.speed = 2f;
		soldier.animRunToHeli = new AnimationClip[] { Clip(anim, "run"), Clip(anim, "run_crouch") };
		soldier.animIdle = new AnimationClip[] { Clip(anim, "idle") };
		soldier.animRunToSave = Clip(anim, "run_save");
		soldier.animWave = Clip(anim, "wave");
		Clip(anim, "stand");
		Clip(anim, "sit");
		anim.Play("idle");
		DisableIfNotVisible hider = go.AddComponent<DisableIfNotVisible>();
		hider.objectToDisable = soldier;
		return soldier;
	}

	/// <summary>
	/// A convoy truck on the ConvoyManager's route with its hostages seated in a locked cage.
	/// </summary>
	private static void MakeConvoy(Mission mission)
	{
		ConvoyManager cm = Make("ConvoyManager", Vector3.zero).AddComponent<ConvoyManager>();
		float[] route = { 30f, 60f, 100f, 150f };
		cm.waypoints = new Transform[route.Length];
		for (int i = 0; i < route.Length; i++)
			cm.waypoints[i] = Child(cm.gameObject, "WP" + i, new Vector3(route[i], 0f, 0f)).transform;
		cm.convoySpawnPoint = Child(cm.gameObject, "SpawnPoint", new Vector3(20f, 0f, 0f)).transform;
		cm.convoyPrefabs = new GameObject[0];

		GameObject convoy = Make("Convoy", cm.convoySpawnPoint.position);
		convoy.tag = "Convoy";
		Rigidbody body = convoy.AddComponent<Rigidbody>();
		body.isKinematic = true;
		convoy.AddComponent<BoxCollider>();
		JeepConvoy jc = convoy.AddComponent<JeepConvoy>();
		jc.convoyManager = cm;
		jc.speed = 1f;
		jc.rateOfFire = 1f;
		jc.ammoBox = AmmoBox(convoy, "ConvoyShot", WeaponInfo.eType.Enemy_Shot, 4f);

		GameObject collectorGo = Child(convoy, "collector", new Vector3(0f, 1f, 0f));
		SoldierCollector collector = collectorGo.AddComponent<SoldierCollector>();
		collector.isFriendly = false;
		collector.slots = Seats(collectorGo, mission.SaveParam);

		GameObject cageGo = Child(convoy, "Cage", new Vector3(0f, 1f, 0f));
		cageGo.tag = "Cage";
		cageGo.AddComponent<BoxCollider>();
		Cage cage = cageGo.AddComponent<Cage>();
		cage.collector = collector;
		cage.life = 30f;
		cage.alive = Child(cageGo, "alive");
		cage.alive.AddComponent<Renderer>();
		cage.destroyed = Child(cageGo, "destroyed");
		cage.destroyed.AddComponent<Renderer>();
		cage.destroyed.SetActive(false);

		List<GameObject> hostages = new List<GameObject>();
		for (int i = 0; i < mission.SaveParam; i++)
			hostages.Add(MakeSoldier("Hostage" + (i + 1), convoy.transform.position + new Vector3(0f, 0f, 1f)).gameObject);
		HostageSeats seats = Make("HostageSeats", Vector3.zero).AddComponent<HostageSeats>();
		seats.collector = collectorGo;
		seats.hostages = hostages;
	}

	private static void MakeVehicle<T>(string name, string tag, Vector3 position, WeaponInfo.eType ammoType, float damage, float rateOfFire) where T : JeepController
	{
		GameObject go = Make(name, position);
		go.tag = tag;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		T controller = go.AddComponent<T>();
		controller.turret = Child(go, "turret", new Vector3(0f, 1.5f, 0f)).transform;
		controller.ammoBox = AmmoBox(controller.turret.gameObject, name + (ammoType == WeaponInfo.eType.Enemy_Rocket ? "Rocket" : "Shot"), ammoType, damage);
		controller.rateOfFire = rateOfFire;
	}
	#endregion

	#region PREFABS
	private static Helicopter HelicopterPrefab(HelicopterInfo.eType type)
	{
		string name = type.ToString();
		Helicopter cached = Cached<Helicopter>(name);
		if (cached != null)
			return cached;

		HelicopterInfo info = HelicopterInfo.GetHelicopterInfo(type);
		GameObject go = Host.Prefab(name);
		go.tag = "Player";
		go.layer = PlayerLayer;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.drag = 2f;
		body.angularDrag = 4f;
		go.AddComponent<BoxCollider>();

		Helicopter heli = go.AddComponent<Helicopter>();
		heli.Type = type;
		// Holding both sides climbs to a ceiling near y = 32. Letting go sinks at up to 3.6 units a
		// second, so a fall from higher than about 1.7 units lands hard (26 health); a 0.1 s tap of
		// both sides stops the sink, so a tap or two just before touchdown land unharmed. One side
		// tilts and drifts that way: the Huey and the Chinook settle near 40 degrees, while the
		// Cayuse's self-righting stays below its torque, so it keeps tilting and about 12 s of holding
		// rolls it over; let go sooner and it rights itself.
		heli.liftForce = 4.5f;
		heli.torqueForce = 2f * info.Handling;
		heli.maxRot = 45f;
		heli.maxDeTorque = heli.torqueForce * (type == HelicopterInfo.eType.Scout ? 0.8f : 45f / 40f);
		heli.maxHealth = 100f * info.Health;
		heli.groundLayer = 1 << GroundLayer;

		heli.playable = Child(go, "playable");
		heli.playable.AddComponent<Renderer>();
		heli.rotorMain = Child(heli.playable, "rotorMain", new Vector3(0f, 1f, 0f)).transform;
		heli.rotorSecondary = Child(heli.playable, "rotorSecondary", new Vector3(0f, 0.5f, -3f)).transform;
		heli.glass = Child(heli.playable, "glass");
		heli.glass.AddComponent<Renderer>();
		heli.destroyed = Child(go, "destroyed");
		heli.destroyed.AddComponent<Renderer>();
		heli.destroyed.SetActive(false);

		GameObject collector = Child(go, "soldierCollector");
		collector.AddComponent<SphereCollider>();
		heli.soldierCollector = collector.AddComponent<SoldierCollector>();
		heli.soldierCollector.isFriendly = true;
		heli.soldierCollector.slots = Seats(collector, info.Slots);

		heli.dust = Child(go, "dust", new Vector3(0f, -1f, 0f)).AddComponent<ParticleSystem>();
		heli.smoke = Child(go, "smoke").AddComponent<ParticleSystem>();
		heli.treeHit = Child(go, "treeHit").AddComponent<ParticleSystem>();

		heli.awakeTriggers = new List<AwakeTrigger>
		{
			Trigger(go, "awakeSoldiers", AwakeTrigger.tType.Soldiers),
			Trigger(go, "awakeEnemies", AwakeTrigger.tType.Enemies),
			Trigger(go, "cameraTarget", AwakeTrigger.tType.CameraTarget),
		};

		prefabs[name] = heli;
		return heli;
	}

	private static HeliWeapon WeaponPrefab(WeaponInfo.eType type)
	{
		string name = type.ToString();
		HeliWeapon cached = Cached<HeliWeapon>(name);
		if (cached != null)
			return cached;

		WeaponInfo info = WeaponInfo.GetWeaponInfo(type);
		GameObject go = Host.Prefab(name);
		HeliWeapon weapon = go.AddComponent<HeliWeapon>();
		weapon.Type = type;
		// Shots a second, and a cone that narrows with accuracy.
		weapon.rateOfFire = info.FireRate * 4f;
		weapon.fireDistance = 15f;
		weapon.fireCone = 2f / info.Accuracy;
		go.AddComponent<SphereCollider>();
		weapon.muzzleMesh = Child(go, "muzzleMesh", new Vector3(0f, 0f, 1f)).transform;
		weapon.muzzleMesh.gameObject.AddComponent<Renderer>();
		weapon.ammoBox = AmmoBox(go, "Round", type, info.Damage);

		prefabs[name] = weapon;
		return weapon;
	}

	/// <summary>
	/// The cargo rope: a root with the hook that takes a crate.
	/// </summary>
	private static GameObject RopePrefab(string name)
	{
		GameObject cached = Cached<GameObject>(name);
		if (cached != null)
			return cached;

		GameObject go = Host.Prefab(name);
		GameObject hook = Child(go, "hook");
		hook.AddComponent<LineRenderer>();
		hook.AddComponent<Rigidbody>().isKinematic = true;
		hook.AddComponent<CharacterJoint>();
		hook.AddComponent<SphereCollider>();
		CargoCollector cc = hook.AddComponent<CargoCollector>();
		cc.ropes = new Transform[] { hook.transform };
		cc.hookModel = Child(hook, "hookModel").transform;
		cc.hookModel.gameObject.AddComponent<Renderer>();

		prefabs[name] = go;
		return go;
	}

	private static PopupLayer PopupLayerPrefab()
	{
		PopupLayer cached = Cached<PopupLayer>("PopupLayer");
		if (cached != null)
			return cached;

		PopupLayer layer = Host.Prefab("PopupLayer").AddComponent<PopupLayer>();
		layer.p_MissionCompletedGUI = GuiPrefab<MissionCompletedGUI>("MissionCompletedGUI");
		layer.p_MissionFailedGUI = GuiPrefab<MissionFailedGUI>("MissionFailedGUI");
		layer.p_PauseGUI = GuiPrefab<PauseGUI>("PauseGUI");
		layer.p_OptionsGUI = GuiPrefab<OptionsGUI>("OptionsGUI");
		layer.p_OptionsGUI.p_GameCreditsTitle = GuiPrefab<GameCreditsTitle>("GameCreditsTitle");
		layer.p_OptionsGUI.p_GameCreditsTitle.gameObject.AddComponent<UIListItemContainer>();
		layer.p_OptionsGUI.p_GameCreditsName = GuiPrefab<GameCreditsName>("GameCreditsName");
		layer.p_OptionsGUI.p_GameCreditsName.gameObject.AddComponent<UIListItemContainer>();
		layer.p_OptionsGUI.p_GameCreditsStartEmpty = Host.Prefab("GameCreditsStartEmpty");
		layer.p_OptionsGUI.p_GameCreditsStartEmpty.AddComponent<UIListItemContainer>().height = 400f;
		layer.p_OptionsGUI.p_GameCreditsEmpty = Host.Prefab("GameCreditsEmpty");
		layer.p_OptionsGUI.p_GameCreditsEmpty.AddComponent<UIListItemContainer>();
		layer.p_LoadingGUI = GuiPrefab<LoadingGUI>("LoadingGUI");
		layer.p_UnlockPopupGUI = GuiPrefab<UnlockPopupGUI>("UnlockPopupGUI");
		layer.p_CongratPopupGUI = GuiPrefab<CongratPopupGUI>("CongratPopupGUI");
		layer.p_BuyFullVersionGUI = GuiPrefab<BuyFullVersionGUI>("BuyFullVersionGUI");
		layer.p_PurchaseLoadingGUI = GuiPrefab<PurchaseLoadingGUI>("PurchaseLoadingGUI");
		layer.p_InfoPopupGUI = GuiPrefab<InfoPopupGUI>("InfoPopupGUI");
		layer.p_TutorialGUI = GuiPrefab<TutorialGUI>("TutorialGUI");
		layer.p_TutorialSuccessGUI = GuiPrefab<TutorialSuccessGUI>("TutorialSuccessGUI");

		prefabs["PopupLayer"] = layer;
		return layer;
	}

	private static MenuLayer MenuLayerPrefab()
	{
		MenuLayer cached = Cached<MenuLayer>("MenuLayer");
		if (cached != null)
			return cached;

		MenuLayer layer = Host.Prefab("MenuLayer").AddComponent<MenuLayer>();
		layer.p_MainMenuGUI = GuiPrefab<MainMenuGUI>("MainMenuGUI");
		layer.p_SelectMissionGUI = GuiPrefab<SelectMissionGUI>("SelectMissionGUI");
		layer.p_SelectMissionGUI.go_missions_parent = Child(layer.p_SelectMissionGUI.gameObject, "go_missions_parent");
		layer.p_SelectMissionGUI.p_SelectMissionItemGUI = GuiPrefab<SelectMissionItemGUI>("SelectMissionItemGUI");
		layer.p_StartGameGUI = GuiPrefab<StartGameGUI>("StartGameGUI");

		prefabs["MenuLayer"] = layer;
		return layer;
	}

	/// <summary>
	/// A GUI prefab: the component T on a new prefab, and for each public field of a GUI control
	/// type a child object named after the field carrying that control, assigned to the field.
	/// Popups and menus darken what is behind them with a shared black background prefab.
	/// </summary>
	public static T GuiPrefab<T>(string name) where T : Component
	{
		GameObject go = Host.Prefab(name);
		T gui = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (type != typeof(UIButton) && type != typeof(SpriteText) && type != typeof(PackedSprite) && type != typeof(UIProgressBar) && type != typeof(UIScrollList))
				continue;
			GameObject child = Child(go, field.Name);
			Component control = child.AddComponent(type);
			if (type == typeof(PackedSprite))
			{
				child.AddComponent<Renderer>();
				Clip(child.AddComponent<Animation>(), "medal_fall");
			}
			field.SetValue(gui, control);
		}
		GUILayer layer = gui as GUILayer;
		if (layer != null)
			layer.blackBGPrefab = BlackBGPrefab();
		return gui;
	}

	private static GameObject BlackBGPrefab()
	{
		GameObject cached = Cached<GameObject>("BlackBG");
		if (cached != null)
			return cached;
		GameObject go = Host.Prefab("BlackBG");
		go.AddComponent<Renderer>();
		prefabs["BlackBG"] = go;
		return go;
	}
	#endregion

	#region HELPERS
	private static T Cached<T>(string name) where T : Object
	{
		Object o;
		if (prefabs.TryGetValue(name, out o) && o != null)
			return (T)o;
		return null;
	}

	private static GameObject Make(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		return Child(parent, name, Vector3.zero);
	}

	private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	private static AnimationClip Clip(Animation anim, string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		anim.AddClip(clip, name);
		return clip;
	}

	private static SoldierCollector.slot[] Seats(GameObject collector, int count)
	{
		SoldierCollector.slot[] slots = new SoldierCollector.slot[count];
		for (int i = 0; i < count; i++)
		{
			slots[i] = new SoldierCollector.slot();
			// Two rows: the back row sits, the front row stands.
			slots[i].position = Child(collector, "seat" + (i + 1), new Vector3(0.5f * (i / 2) - 1f, 0f, i % 2 == 0 ? -0.5f : 0.5f)).transform;
			slots[i].isStanding = i >= count / 2;
		}
		return slots;
	}

	private static AwakeTrigger Trigger(GameObject heli, string name, AwakeTrigger.tType type)
	{
		GameObject go = Child(heli, name);
		go.AddComponent<SphereCollider>();
		AwakeTrigger trigger = go.AddComponent<AwakeTrigger>();
		trigger.awakeType = type;
		return trigger;
	}

	/// <summary>
	/// An ammo box of ten pooled rounds, inactive until fired.
	/// </summary>
	private static Transform AmmoBox(GameObject owner, string roundName, WeaponInfo.eType type, float damage)
	{
		GameObject box = Child(owner, "ammoBox");
		for (int i = 0; i < 10; i++)
		{
			GameObject round = Child(box, roundName);
			round.tag = "Projectile";
			round.AddComponent<SphereCollider>();
			round.AddComponent<Renderer>();
			Ammo ammo = round.AddComponent<Ammo>();
			ammo.type = type;
			ammo.damage = damage;
			ammo.speed = type == WeaponInfo.eType.Rocket || type == WeaponInfo.eType.Enemy_Rocket ? 20f : 40f;
			ammo.lifetime = 1f;
			round.SetActive(false);
		}
		return box.transform;
	}

	private static bool HasComponent<T>() where T : Component
	{
		foreach (GameObject go in Host.SceneObjects())
			if (go.GetComponent<T>() != null)
				return true;
		return false;
	}
	#endregion

	#region GROUND
	private static readonly HashSet<Rigidbody> grounded = new HashSet<Rigidbody>();

	/// <summary>
	/// The ground at y = 0: a body that falls below it is put back on it with its downward speed
	/// taken away and told of the contact; lifting off again ends the contact. A helicopter's
	/// altitude is its height over that ground, as its ground ray would measure it.
	/// </summary>
	public static void Ground()
	{
		grounded.RemoveWhere(b => b == null);
		GameObject ground = GameObject.Find("Ground");
		if (ground == null)
			return;

		List<GameObject> objects = new List<GameObject>(Host.SceneObjects());
		foreach (GameObject go in objects)
		{
			if (go == null || !go.activeInHierarchy)
				continue;
			Rigidbody body = go.GetComponent<Rigidbody>();
			if (body == null || body.isKinematic)
				continue;

			Vector3 p = go.transform.position;
			if (p.y < 0f)
			{
				go.transform.position = new Vector3(p.x, 0f, p.z);
				Vector3 v = body.velocity;
				bool wasGrounded = grounded.Contains(body);
				if (!wasGrounded)
				{
					grounded.Add(body);
					Host.SendCollision("OnCollisionEnter", go, ground);
				}
				if (v.y < 0f)
					body.velocity = new Vector3(v.x, 0f, v.z);
			}
			else if (p.y > 0f && grounded.Contains(body))
			{
				grounded.Remove(body);
				Host.SendCollision("OnCollisionExit", go, ground);
			}

			Helicopter heli = go.GetComponent<Helicopter>();
			if (heli != null)
				heli.altitude = Mathf.Max(0f, go.transform.position.y);
		}
	}
	#endregion
}

/// <summary>
/// Seats the convoy's hostages once the scene has started (their Start must have run): the collector
/// hears each of them enter, as physics would have told it.
/// </summary>
public class HostageSeats : MonoBehaviour
{
	public GameObject collector;
	public List<GameObject> hostages;

	void Update()
	{
		foreach (GameObject hostage in hostages)
			Host.SendTrigger("OnTriggerEnter", collector, hostage);
		Destroy(gameObject);
	}
}
