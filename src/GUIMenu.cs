/*
 * Menus answer the back key only while no popup is open.
 */
using UnityEngine;

public class GUIMenu : GUILayer 
{
    protected override bool IsTopLayer()
    {
        return !PopupLayer.HasOpenedPopup();
    }
}
