/*
 * Base class for GUI screens. It can put a backdrop prefab behind its own children and maps the
 * Escape key to a single registered handler. Update fires that handler only when IsTopLayer allows
 * it, so subclasses can block the key while something else is on top.
 */
using UnityEngine;

public class GUILayer : MonoBehaviour
{
    public delegate void dClick();

    public GameObject blackBGPrefab;
    public GameObject blockBGPrefab;
    private dClick _click;

    protected bool forceShow;

    protected bool _inputEnabled = true;

    protected void BlackGUIBehind()
    {
        if (blackBGPrefab != null)
        {
            var bg = Instantiate(blackBGPrefab) as GameObject;
            bg.transform.parent = this.transform;
            // Local z 1 puts the backdrop deeper than controls that subclasses such as HUD place
            // at z -1.
            bg.transform.localPosition = new Vector3(0, 0, 1);
        }
    }

    protected void BlockGUIBehind()
    {
        if (blockBGPrefab != null)
        {
            var bg = Instantiate(blockBGPrefab) as GameObject;
            bg.transform.parent = this.transform;
            bg.transform.localPosition = new Vector3(0, 0, 1);
        }
    }

    protected void InitBackButton(dClick click)
    {
        // A null argument is ignored, so this call can replace a handler but never clear one.
        if (click != null)
            _click = click;
    }

    protected virtual bool IsTopLayer()
    {
        return true;
    }

    protected virtual void Update()
    {
        // Unity reports the Android back button as Escape, so this covers both.
        if (Input.GetKeyDown(KeyCode.Escape) && _click != null && IsTopLayer())
        {
            _click();
        }
    }
}
