/*
 * Shows an outlined, fixed "LOADING..." label; no buttons.
 */
using UnityEngine;

public class LoadingGUI : GUIPopup 
{
    public SpriteText lbl_text;

    public void Init()
    {
        lbl_text.borderColor = Color.black;
        lbl_text.SetText("LOADING...");
    }
}
