/*
 * Sets up each scene at load: it chooses quality from how capable the device is, orders
 * transparent materials and builds the popup and menu layers. It also starts the single-mode
 * GameManager when that object exists. Start then runs the right GUI or game flow for the loaded
 * scene index. The class holds static handles (Instance, popupLayer, menuLayer, gameManager, the
 * camera managers) that other scripts read, so Awake must finish before they use them. It also
 * handles purchase events, pause-on-background, multi-touch gating and menu music.
 */
using UnityEngine;
using System.Collections;

public class CGame : MonoBehaviour
{
	#region MONOBEHAVIOURS
	void Awake()
	{
		// Slow devices get the lowest quality level and a shader LOD cap of 200; other devices get
		// quality level 1 and no LOD cap.
		if (IsSlowDevice())
		{
			Shader.globalMaximumLOD = 200;
			QualitySettings.SetQualityLevel(0, true);
		}
		else
		{
			Shader.globalMaximumLOD = int.MaxValue;
			QualitySettings.SetQualityLevel(1, true);
		}
		
		int i = 0;
		foreach (Material material in materialQueue)
		{
			// Render queue 3000 is Unity's transparent queue, so array order sets draw order:
			// element 0 draws at 3000, element 1 at 3001, and so on.
			material.renderQueue = 3000 + i;
			i++;
		}
		
		if (User.Version != VERSION)
		{
			User.Version = VERSION;
		}
		
		Application.targetFrameRate = 60;
		Instance = this;

		IsMultiTouchEnabled = false;

		// Scene index 1 is the tutorial in eApplicationLevel.
		IsTutorial = (Application.loadedLevel == 1);

		InitLayers();
		
		// The scene must contain an object named "Storage" with a Storage component, or this
		// throws before the rest of Awake runs.
		Storage storage = GameObject.Find("Storage").GetComponent<Storage>();
		storage.Awaken();
		
		GameObject gmo = GameObject.Find("/GameManager");
		// Only gameplay scenes have /GameManager; menu scenes leave gameManager and the camera
		// managers null, and multi-touch stays off.
		if(gmo != null)
		{
			IsMultiTouchEnabled = true;

			gameManager = gmo.GetComponent<GameManager>();
			cameraManager = gmo.GetComponent<CameraManager>();
			cameraManager1 = gmo.GetComponent<CameraManager1>();

			// Init single mode game manager
			if (gameManager != null)
			{
				gameManager.Init();
			}
		}

		// Runs after the layers and managers exist; it only touches resolution once per process.
		ScreenSetter();
	}

	public  static int width = Screen.width;
	public  static int height = Screen.height;

	/// <summary>
	/// The static flag survives scene loads, so the screen is scaled down only once. For example,
	/// 1920x1080 becomes 1440x810 fullscreen, and a later scene sees width 1440 and leaves it
	/// alone.
	/// </summary>
	private void ScreenSetter(){
		if (cock)
		{
			return;
		}
		cock = true;

		if (Screen.width > 1200)
		{
			Screen.SetResolution ((int)(Screen.width*0.75f), (int)(Screen.height*0.75f),true);
		}
	}
	private void Start()
	{
		// Casts the scene build index to eApplicationLevel, so the enum values must match the
		// build order.
		switch((eApplicationLevel)Application.loadedLevel)
		{
		case eApplicationLevel.menu:
			// The menu runs at a tenth of normal speed, so any scene animation there plays slowly.
			Time.timeScale = 0.1f;
			menuLayer.ShowMainMenuGUI();
			InitMenuMusic();
			break;
			
		case eApplicationLevel.mission1:
		case eApplicationLevel.mission2:
		case eApplicationLevel.mission3:
		case eApplicationLevel.mission4:
		case eApplicationLevel.mission5:
		case eApplicationLevel.mission6:
		case eApplicationLevel.mission7:
		case eApplicationLevel.mission8:
		case eApplicationLevel.mission9:
		case eApplicationLevel.mission10:
		case eApplicationLevel.mission11:
		case eApplicationLevel.mission12:
		case eApplicationLevel.mission13:
		case eApplicationLevel.mission14:
		case eApplicationLevel.mission15:
		case eApplicationLevel.mission16:
        case eApplicationLevel.mission17:
        case eApplicationLevel.mission18:
        case eApplicationLevel.mission19:
        case eApplicationLevel.mission20:
        case eApplicationLevel.mission21:
        case eApplicationLevel.mission22:
        case eApplicationLevel.mission23:
        case eApplicationLevel.mission24:
			Time.timeScale = 1f;
			menuLayer.ShowStartGameGUI();
			break;

		case eApplicationLevel.tutorial:
			// Relies on Awake having found a GameManager in the tutorial scene; otherwise
			// gameManager is null here.
			gameManager.hud.gameObject.SetActive(true);
			gameManager.ChangeState(GameManager.eState.inprogress);
			gameManager.StartGame();
			break;
		}

		// Each handler is removed before it is added, so this instance's handler is never
		// registered twice on the iap object.
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseSuccess += OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseCancelled += OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnPurchaseFailed += OnPurchaseFailedGeneral;
		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;
		PluginManager.iap.OnProductsSet += OnIAPProductsSet;
	}

	private void OnDestroy()
	{
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;
	}

	private void OnApplicationPause(bool paused)
	{
		// Pauses only during play outside the tutorial, and only when no pause popup is already
		// shown, so a second pause event does not stack popups.
		if (paused && gameManager != null && gameManager.State == GameManager.eState.inprogress)
		{
			if (gameManager.mission.AppLevel != eApplicationLevel.tutorial)
			{
				if (!popupLayer.HasPauseGUI())
				{
					Time.timeScale = 0f;
					popupLayer.ShowPauseGUI();
				}
			}
		}
	}

	private void LateUpdate()
	{
		// Enable/disable multi-touch, so user can't shoot if he has button clicked 
		// and starts to use joystick
		if (Input.GetMouseButtonUp(0))
		{
			// Releasing the first mouse button or touch waits until every finger is lifted and
			// then applies the stored multi-touch setting.
			StartCoroutine(SetMultitouch());
		}
	}

	//prevents multitouch from being disabled before touch count if back on 0
	IEnumerator SetMultitouch()
	{
		while(Input.touchCount != 0) yield return new WaitForEndOfFrame();
		// Reassigning the property runs its setter, which changes Input.multiTouchEnabled only
		// when touchCount is 0, as it now is after the loop.
		IsMultiTouchEnabled = IsMultiTouchEnabled;
	}
	#endregion
	
	#region INIT
	private void InitLayers()
	{
		// Both layers are created from prefab fields set in the inspector; popupLayer needs Init
		// before any Show call.
		popupLayer = Instantiate(p_PopupLayer) as PopupLayer;
		popupLayer.transform.localPosition = new Vector3(0, 0, -1);
		popupLayer.Init();

		menuLayer = Instantiate(p_MenuLayer) as MenuLayer;
		menuLayer.transform.localPosition = new Vector3(0, 0, -1);
	}
	#endregion
	
	#region CALLBACKS
	public void ChangeApplicationLevel(eApplicationLevel level)
	{
		if (level == eApplicationLevel.menu)
		{
			// -2 is Unity's SleepTimeout.SystemSetting, which lets the screen dim in the menu; -1
			// (NeverSleep) keeps it on in every other scene.
			Screen.sleepTimeout = -2;
		}
		else
		{
			Screen.sleepTimeout = -1;
		}
		
		popupLayer.ShowLoadingGUI();
		// The loading popup is shown first so it stays visible while LoadLevel replaces the scene.
		Application.LoadLevel((int)level);
	}

	//Game Centre Achievements
	public void CheckMissionsForGameCenter()
	{
		// Full progress is judged against LEVELCOUNT (16), not against the number of mission enum
		// values.
		if(User.ActLevel >= LEVELCOUNT) {
			PluginManager.social.ReportAchievement(eAchievement.dustoff_survivor, 100);
        }

		float goldMedals = 0, allMedals = 0;

        foreach (Mission m in Mission.Missions)
        {
            Mission.eMedal medal = User.GetMedal(m.Level);
			if (medal == Mission.eMedal.gold)
				goldMedals++;
			
			// The hero count includes both gold and silver medals.
			if (medal == Mission.eMedal.gold || medal == Mission.eMedal.silver)
				allMedals++;
        }

		// Progress is a percentage capped at 100. For example, 8 gold medals give 8/16*100 = 50,
		// and 20 give 125, which is reported as 100.
		PluginManager.social.ReportAchievement(eAchievement.dustoff_legend, 	Mathf.Min((goldMedals/(float)LEVELCOUNT)*100, 100));
		PluginManager.social.ReportAchievement(eAchievement.dustoff_hero, 		Mathf.Min((allMedals/(float)LEVELCOUNT)*100, 100));
	}
	#endregion
	
	#region GETTERS - SETTERS
	/// <summary>
	/// The stored flag always changes, but the input setting changes only when no finger is down,
	/// so a live gesture is never switched mid-touch.
	/// </summary>
	public static bool IsMultiTouchEnabled
	{
		get
		{
			return _isMultiTouchEnabled;
		}
		set
		{
			_isMultiTouchEnabled = value;
			
			if (Input.touchCount == 0)
			{
				Input.multiTouchEnabled = value;
			}
		}
	}
	#endregion
	
	#region VARIABLES
	public const int LEVELCOUNT = 16;
	
	public enum eApplicationLevel
	{
		menu = 0,
		tutorial = 1,
		mission1 = 2,
		mission2 = 3,
		mission3 = 4,
		mission4 = 5,
		mission5 = 6,
		mission6 = 7,
		mission7 = 8,
		mission8 = 9,
		mission9 = 10,
		mission10 = 11,
		mission11 = 12,
		mission12 = 13,
		mission13 = 14,
		mission14 = 15,
		mission15 = 16,
		mission16 = 17,
		mission17 = 18,
		mission18 = 19,
		mission19 = 20,
		mission20 = 21,
		mission21 = 22,
		mission22 = 23,
		mission23 = 24,
		mission24 = 25,
	}
	
	public static string VERSION = "1.0";
	public static bool IsFree    = true;
	
	public static CGame Instance;
	public static PopupLayer popupLayer;
	public static MenuLayer menuLayer;
	public static GameManager gameManager;
	public static CameraManager cameraManager;
	public static CameraManager1 cameraManager1;
	public bool IsTutorial;
	public PopupLayer p_PopupLayer;
	public MenuLayer p_MenuLayer;
	public Camera GUICamera;
	public Material[] materialQueue;

	private static bool cock = false;

	#endregion

	#region WRITE ON RELEASE
	private static bool debug_isMainMenuEnabled = true;
	#endregion
	
	private static bool _isMultiTouchEnabled = false;
	/// <summary>
	/// The two listed device models count as fast whatever they report. Any other device counts as
	/// slow if it has fewer than 4 cores or under 1000 MB of system memory.
	/// </summary>
	public static bool IsSlowDevice() {
		if (SystemInfo.deviceModel.Contains("GT-I9300")) {
			return false;
		} else if (SystemInfo.deviceModel.Contains("SGH-T999")) {
			return false;
		}
		if (SystemInfo.processorCount < 4) {
			return true;
		} else if (SystemInfo.systemMemorySize < 1000) {
			return true;
		}
		return false;
	}

	// SOUNDS
	[System.NonSerialized]
	public FMOD.Studio.EventInstance audio_menumusic; //Menu Music

	public FMOD.Studio.ParameterInstance audio_menumusic_end; //End of Level parameter


	//initializes the menu music, starts it from the beginning, gets the parameter of the end of level event instance
	public void InitMenuMusic() {

		// When the sound manager returns no event, the music fields stay null and DestroyMenuMusic
		// does nothing.
		this.audio_menumusic = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Music_Menu);

		if (this.audio_menumusic != null) {
			this.audio_menumusic.start();
			// audio_menumusic_end is taken from the event's "End" parameter after start, for use
			// by other code.
			this.audio_menumusic.getParameter("End", out this.audio_menumusic_end);
		}
	}

	//releases resources if we go to a new level
	public void DestroyMenuMusic() {
		if (this.audio_menumusic != null) {
			// Stops at once, releases the event and nulls both fields, so a second call is
			// harmless.
			this.audio_menumusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			this.audio_menumusic.release();
			this.audio_menumusic = null;
			this.audio_menumusic_end = null;
		}
	}

	void OnDisable() {
		DestroyMenuMusic();
	}

    /// <summary>
    /// A repeat purchase of an item the user already owns still saves and refreshes the GUI, but
    /// does not show the success popup.
    /// </summary>
    public void OnIAPPurchasedGeneral(eIAP iapId)
    {
		bool isNew = true;
		
        switch (iapId)
        {
            case eIAP.FullVersion:
				if (User.HasIAP_FullVersion) {
					isNew = false;
				}
                User.HasIAP_FullVersion = true;
                User.Save();
		
                // This only closes the popup; it does not load a new scene.
                popupLayer.CloseBuyFullVersionGUI();
                break;
            case eIAP.RemoveAds:
				if (User.HasIAP_RemoveAds) {
					isNew = false;
				}
                User.HasIAP_RemoveAds = true;
                User.Save();
		
                // Both menu views are refreshed so the ad-related buttons reflect the new
                // RemoveAds flag.
                menuLayer.StartGameGUI_Refresh();
                menuLayer.SelectMissionGUI_RefreshBuyButton();

		
                break;
        }

        // The purchase spinner is closed for every product id, including ones the switch does not
        // handle.
        popupLayer.ClosePurchaseLoadingGUI();
		if (isNew) {
            popupLayer.ShowInfoPopupGUI("Purchase success!");
		}
    }

    public void OnPurchaseFailedGeneral(eIAP iapId, string message)
    {
        popupLayer.ClosePurchaseLoadingGUI();
    }

    public void OnPurchaseCancelledGeneral(eIAP iapId)
    {
        popupLayer.ClosePurchaseLoadingGUI();
    }

    private void OnIAPProductsSet()
    {
        // This event can arrive when no popup layer has been created yet, so a null popupLayer is
        // skipped.
        if (popupLayer != null)
        {
            popupLayer.BuyFullVersionGUI_RefreshProduct();
        }
    }
}
