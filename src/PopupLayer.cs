/*
 * Manages the game's popup windows: each Show method first closes any earlier copy of that popup,
 * moves the shared depth back by DISTANCE_Z, instantiates the prefab under this layer at that
 * depth, then calls the popup's own Init with its arguments. Each Close method destroys the
 * instance, gives the depth back and clears the reference. ACTUAL_Z is static, so every PopupLayer
 * and the static queries share one counter. The counter tracks how many popups are open, not which
 * depths they use.
 */
using UnityEngine;

public class PopupLayer : MonoBehaviour
{
    /// <summary>
    /// Shared depth counter. It is 0 when no popup is open and drops by DISTANCE_Z for each open
    /// popup. For example, two open popups give -1000.
    /// </summary>
    private static float ACTUAL_Z = 0;
    /// <summary>
    /// Local z spacing between popups. Multiples of 500 are exact in float, so the counter returns
    /// to exactly 0 and the != 0 test in HasOpenedPopup stays reliable.
    /// </summary>
    private static float DISTANCE_Z = 500;

    /// <summary>
    /// Prefabs cloned by the Show methods. The private fields below hold the live clones, each
    /// non-null only while its popup is open.
    /// </summary>
    public MissionCompletedGUI p_MissionCompletedGUI;
    public MissionFailedGUI p_MissionFailedGUI;
    public PauseGUI p_PauseGUI;
    public OptionsGUI p_OptionsGUI;
    public LoadingGUI p_LoadingGUI;
    public UnlockPopupGUI p_UnlockPopupGUI;
    public CongratPopupGUI p_CongratPopupGUI;
    public BuyFullVersionGUI p_BuyFullVersionGUI;
	public PurchaseLoadingGUI p_PurchaseLoadingGUI;
	public InfoPopupGUI p_InfoPopupGUI;
	public TutorialGUI p_TutorialGUI;
	public TutorialSuccessGUI p_TutorialSuccessGUI;
	
	// instanciak
    private MissionCompletedGUI missionCompletedGUI = null;
    private MissionFailedGUI missionFailedGUI = null;
    private PauseGUI pauseGUI = null;
    private OptionsGUI optionsGUI = null;
    private LoadingGUI loadingGUI = null;
    private UnlockPopupGUI unlockPopupGUI = null;
    private CongratPopupGUI congratPopupGUI = null;
    private BuyFullVersionGUI buyFullVersionGUI = null;
	private PurchaseLoadingGUI purchaseLoadingGUI = null;
	private InfoPopupGUI infoPopupGUI = null;
	private TutorialGUI tutorialGUI = null;
	private TutorialSuccessGUI tutorialSuccessGUI = null;

    public void Init()
    {
        // Resets only the shared depth. The instance fields are untouched, so a popup still open
        // keeps its reference, and its Close will later add DISTANCE_Z on top of the new zero.
        ACTUAL_Z = 0;
    }

    // ===================================
    // MISSION COMPLETED GUI
    // ===================================

    public void ShowMissionCompletedGUI(Result result)
    {
        // Closing first makes a repeated Show replace the popup rather than stack it. Close adds
        // 500 back and the next step subtracts it again, so the popup is counted once.
        CloseMissionCompletedGUI();

        // Trace: with nothing open, ACTUAL_Z goes 0 to -500 and this popup sits at z -500. A
        // second popup opened later would sit at -1000.
        ACTUAL_Z -= DISTANCE_Z;
        missionCompletedGUI = Instantiate(p_MissionCompletedGUI) as MissionCompletedGUI;
        // The parent is set before localPosition, so the position is taken relative to this layer
        // rather than to the world.
        missionCompletedGUI.transform.parent = transform;
        missionCompletedGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        // Init runs after placement, so the popup is already under this layer at its depth when it
        // sets itself up.
        missionCompletedGUI.Init(result);
    }

    public void CloseMissionCompletedGUI()
    {
        // Only a popup that is really open gives its depth back. Calling Close with nothing open
        // leaves ACTUAL_Z unchanged, and the reference is cleared either way.
        if (missionCompletedGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(missionCompletedGUI.gameObject);
        }
        missionCompletedGUI = null;
    }

    // ===================================
    // MISSION FAILED GUI
    // ===================================

    public void ShowMissionFailedGUI(Result result)
    {
        CloseMissionFailedGUI();

        ACTUAL_Z -= DISTANCE_Z;
        missionFailedGUI = Instantiate(p_MissionFailedGUI) as MissionFailedGUI;
        missionFailedGUI.transform.parent = transform;
        missionFailedGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        missionFailedGUI.Init(result);
    }

    public void CloseMissionFailedGUI()
    {
        if (missionFailedGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(missionFailedGUI.gameObject);
        }
        missionFailedGUI = null;
    }

    // ===================================
    // PAUSE GUI
    // ===================================

    public void ShowPauseGUI()
    {        
        ClosePauseGUI();

        ACTUAL_Z -= DISTANCE_Z;
        pauseGUI = Instantiate(p_PauseGUI) as PauseGUI;
        pauseGUI.transform.parent = transform;
        pauseGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        pauseGUI.Init();
    }

	/// <summary>
	/// True from ShowPauseGUI until ClosePauseGUI clears the reference.
	/// </summary>
	public bool HasPauseGUI()
	{
		return pauseGUI != null;	
	}

    public void ClosePauseGUI()
    {
        if (pauseGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(pauseGUI.gameObject);
        }

        pauseGUI = null;
    }

    // ===================================
    // OPTIONS GUI
    // ===================================

    public void ShowOptionsGUI()
    {
        CloseOptionsGUI();

        ACTUAL_Z -= DISTANCE_Z;
        optionsGUI = Instantiate(p_OptionsGUI) as OptionsGUI;
        optionsGUI.transform.parent = transform;
        optionsGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        optionsGUI.Init();
    }

    public void CloseOptionsGUI()
    {
        if (optionsGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(optionsGUI.gameObject);
        }
        optionsGUI = null;
    }

    // ===================================
    // LOADING GUI
    // ===================================

    public void ShowLoadingGUI()
    {
        CloseLoadingGUI();

        ACTUAL_Z -= DISTANCE_Z;
        loadingGUI = Instantiate(p_LoadingGUI) as LoadingGUI;
        loadingGUI.transform.parent = transform;
        loadingGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        loadingGUI.Init();
    }

    public void CloseLoadingGUI()
    {
        if (loadingGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(loadingGUI.gameObject);
        }
        loadingGUI = null;
    }

    // ===================================
    // UNLOCK POPUP GUI
    // ===================================

    public void ShowUnlockPopupGUI(string title, HelicopterInfo heliInfo, WeaponInfo weaponInfo)
    {
        CloseUnlockPopupGUI();
        // Example of the depth rule: open A at -500 and B at -1000, then close A, which raises the
        // counter to -500. The next popup opened lands at -1000, the same depth as B.
        ACTUAL_Z -= DISTANCE_Z;
        unlockPopupGUI = Instantiate(p_UnlockPopupGUI) as UnlockPopupGUI;
        unlockPopupGUI.transform.parent = transform;
        unlockPopupGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        unlockPopupGUI.Init(title, heliInfo, weaponInfo);
    }

    public void CloseUnlockPopupGUI()
    {
        if (unlockPopupGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(unlockPopupGUI.gameObject);
        }

        unlockPopupGUI = null;
    }

    // ===================================
    // BUY POPUPS
    // ===================================

    public void ShowCongratPopupGUI(System.Action onOk)
    {
        CloseCongratPopupGUI();

        ACTUAL_Z -= DISTANCE_Z;
        congratPopupGUI = Instantiate(p_CongratPopupGUI) as CongratPopupGUI;
        congratPopupGUI.transform.parent = transform;
        congratPopupGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        congratPopupGUI.Init(onOk);
    }

    public void CloseCongratPopupGUI()
    {
        if (congratPopupGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(congratPopupGUI.gameObject);
        }

        congratPopupGUI = null;
    }

    public void ShowBuyFullVersionGUI()
    {
        CloseBuyFullVersionGUI();

        ACTUAL_Z -= DISTANCE_Z;
        buyFullVersionGUI = Instantiate(p_BuyFullVersionGUI) as BuyFullVersionGUI;
        buyFullVersionGUI.transform.parent = transform;
        buyFullVersionGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
        buyFullVersionGUI.Init();
    }

    /// <summary>
    /// Forwards to the open buy popup and does nothing when it is not shown.
    /// </summary>
    public void BuyFullVersionGUI_RefreshProduct()
    {
        if (buyFullVersionGUI != null)
        {
            buyFullVersionGUI.RefreshProduct();
        }
    }

    public void CloseBuyFullVersionGUI()
    {
        if (buyFullVersionGUI != null)
        {
            ACTUAL_Z += DISTANCE_Z;
            Destroy(buyFullVersionGUI.gameObject);
        }

        buyFullVersionGUI = null;
    }

	public void ShowPurchaseLoadingGUI()
	{
		ClosePurchaseLoadingGUI();
		
		ACTUAL_Z -= DISTANCE_Z;
		purchaseLoadingGUI = Instantiate(p_PurchaseLoadingGUI) as PurchaseLoadingGUI;
		purchaseLoadingGUI.transform.parent = transform;
		purchaseLoadingGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
		purchaseLoadingGUI.Init();
	}
	
	public void ClosePurchaseLoadingGUI()
	{
		if (purchaseLoadingGUI != null)
		{
			ACTUAL_Z += DISTANCE_Z;
			Destroy(purchaseLoadingGUI.gameObject);
		}
		
		purchaseLoadingGUI = null;
	}
	
	public void ShowInfoPopupGUI(string text)
	{
		CloseInfoPopupGUI();
		
		ACTUAL_Z -= DISTANCE_Z;
		infoPopupGUI = Instantiate(p_InfoPopupGUI) as InfoPopupGUI;
		infoPopupGUI.transform.parent = transform;
		infoPopupGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
		infoPopupGUI.Init(text);
	}
	
	public void CloseInfoPopupGUI()
	{
		if (infoPopupGUI != null)
		{
			ACTUAL_Z += DISTANCE_Z;
			Destroy(infoPopupGUI.gameObject);
		}
		
		infoPopupGUI = null;
	}
	
	/// <summary>
	/// The two touch values are passed through unchanged to TutorialGUI.Init.
	/// </summary>
	public void ShowTutorialGUI(string title, string desc, int leftTouch, int rightTouch)
	{
		CloseTutorialGUI();
		
		ACTUAL_Z -= DISTANCE_Z;
		tutorialGUI = Instantiate(p_TutorialGUI) as TutorialGUI;
		tutorialGUI.transform.parent = transform;
		tutorialGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
		tutorialGUI.Init(title, desc, leftTouch, rightTouch);
	}
	
	/// <summary>
	/// True only while the tutorial popup reference is held.
	/// </summary>
	public bool IsTutorialOpen()
	{
		return tutorialGUI != null;	
	}
	
	public void CloseTutorialGUI()
	{
		if (tutorialGUI != null)
		{
			ACTUAL_Z += DISTANCE_Z;
			Destroy(tutorialGUI.gameObject);
		}
		
		tutorialGUI = null;
	}
	
	public void ShowTutorialSuccessGUI(Result result)
	{
		CloseTutorialSuccessGUI();
		
		ACTUAL_Z -= DISTANCE_Z;
		tutorialSuccessGUI = Instantiate(p_TutorialSuccessGUI) as TutorialSuccessGUI;
		tutorialSuccessGUI.transform.parent = transform;
		tutorialSuccessGUI.transform.localPosition = new Vector3(0, 0, ACTUAL_Z);
		tutorialSuccessGUI.Init(result);
	}
	
	public void CloseTutorialSuccessGUI()
	{
		if (tutorialSuccessGUI != null)
		{
			ACTUAL_Z += DISTANCE_Z;
			Destroy(tutorialSuccessGUI.gameObject);
		}
		
		tutorialSuccessGUI = null;
	}

    /// <summary>
    /// Static check against the shared counter. It is true whenever at least one popup on any
    /// PopupLayer is open, for example -500 after one Show.
    /// </summary>
    public static bool HasOpenedPopup()
    {
        return ACTUAL_Z != 0;
    }

    /// <summary>
    /// Returns the depth given to the most recently shown popup, as long as popups were closed in
    /// the reverse order of opening.
    /// </summary>
    public static float GetActualPopupZ()
    {
        return ACTUAL_Z;
    }

    public void RefreshUserCashInfoGUI()
    {
    }
}
