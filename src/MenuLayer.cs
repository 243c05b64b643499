/*
 * Owns the three menu screens: main menu, mission select and start game. Each Show first destroys
 * any existing instance, then creates a new one from its prefab under this transform, places it at
 * the origin and calls Init, so at most one of each exists. Close destroys the instance and clears
 * the reference. The forwarding methods do nothing when their screen is not open.
 */
using UnityEngine;

public class MenuLayer : MonoBehaviour 
{
	public MainMenuGUI p_MainMenuGUI;
	public SelectMissionGUI p_SelectMissionGUI;
	public StartGameGUI p_StartGameGUI;

	/// <summary>
	/// Live instances, null when closed. Every call from outside goes through these fields.
	/// </summary>
	private MainMenuGUI mainMenuGUI;
	private SelectMissionGUI selectMissionGUI;
	private StartGameGUI startGameGUI;

	public void ShowMainMenuGUI()
	{
		CloseMainMenuGUI ();
		mainMenuGUI = Instantiate (p_MainMenuGUI) as MainMenuGUI;
		mainMenuGUI.transform.parent = this.transform;
        mainMenuGUI.transform.localPosition = new Vector3(0, 0, 0);
		mainMenuGUI.Init ();
	}

	public void EnableMainMenu(bool enable)
	{
		// This hides or shows the main menu without destroying it, so its state stays intact. It
		// does nothing if the menu is not open.
		if (mainMenuGUI != null) 
			mainMenuGUI.gameObject.SetActive (enable);
	}
    
	public void CloseMainMenuGUI()
	{	
		// The reference is cleared even when it is already null, so this is safe to call
		// repeatedly.
		if (mainMenuGUI != null) 
            Destroy(mainMenuGUI.gameObject);
        mainMenuGUI = null;
	}

	public void ShowSelectMissionGUI()
	{
		CloseSelectMissionGUI ();
		selectMissionGUI = Instantiate (p_SelectMissionGUI) as SelectMissionGUI;
		selectMissionGUI.transform.parent = this.transform;
        selectMissionGUI.transform.localPosition = new Vector3(0, 0, 0);
		selectMissionGUI.Init ();
	}

	/// <summary>
	/// Lets other screens, for example after a purchase, refresh the buy button without holding a
	/// reference to the mission screen.
	/// </summary>
	public void SelectMissionGUI_RefreshBuyButton()
	{
		if (selectMissionGUI != null)
			selectMissionGUI.RefreshBuyButton();
	}

	public void SelectMissionGUI_SetSelectedMission(SelectMissionItemGUI smig)
	{
		if (selectMissionGUI != null)
			selectMissionGUI.SetSelectedMissionItemGUI(smig);
	}

	public void CloseSelectMissionGUI()
	{	
		if (selectMissionGUI != null) 
			Destroy (selectMissionGUI.gameObject);
        selectMissionGUI = null;
	}

	public void ShowStartGameGUI()
	{
		CloseStartGameGUI ();
		startGameGUI = Instantiate (p_StartGameGUI) as StartGameGUI;
		startGameGUI.transform.parent = this.transform;
        startGameGUI.transform.localPosition = new Vector3(0, 0, 0);
		startGameGUI.Init ();
	}

	public void StartGameGUI_Refresh()
	{
		if (startGameGUI != null)
			startGameGUI.Refresh ();
	}

	public void CloseStartGameGUI()
	{	
		if (startGameGUI != null) 
			Destroy (startGameGUI.gameObject);
        startGameGUI = null;
	} 
}
