/*
 * Popup that shows a fixed waiting-for-purchase message, then calls BlackGUIBehind.
 */
using UnityEngine;

public class PurchaseLoadingGUI : GUIPopup 
{
	public SpriteText lbl_text;

	// Use this for initialization
	public void Init () 
	{
		lbl_text.SetText("Waiting for purchase...");
		
		BlackGUIBehind();
	}
}
