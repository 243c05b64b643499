/*
 * Popup layer that counts as topmost when its local z equals PopupLayer's current popup z.
 */
using UnityEngine;

public class GUIPopup : GUILayer
{
	protected override bool IsTopLayer()
	{
		return PopupLayer.GetActualPopupZ() == transform.localPosition.z;
	}
}
