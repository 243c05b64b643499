/*
 * In-game HUD. Init shows or hides controls based on the mission, sets label outlines and anchors
 * the widgets to the screen edges. The game then pushes values in through the Set methods.
 * Counters rebuild both "act/max" labels on every set. Life and time skip updates when the value
 * has not changed. Pause, by button or back key, freezes time and opens the pause popup.
 */
using UnityEngine;

public class HUD : GUIMenu 
{
    public UIButton btn_pause;
    public UIButton btn_tap_left;
    public UIButton btn_tap_right;
    public UIProgressBar pb_life;

    public PackedSprite ps_time_bgr;
    public PackedSprite ps_save_bgr;
    public PackedSprite ps_heli_bgr;

    public PackedSprite ps_time;
    public PackedSprite ps_save_people;
    public PackedSprite ps_save_box;
    public PackedSprite ps_heli;

    public SpriteText lbl_heli;
    public SpriteText lbl_saved;
    public SpriteText lbl_time;
    public SpriteText lbl_ingame_info;

    /// <summary>
    /// A value of -1 makes the first SetLife or SetTime call apply, as long as the value passed is
    /// not -1.
    /// </summary>
    private float _lastLife = -1;
    private float _lastTime = -1;

    private int heli_act = 0;
    private int heli_max = 0;
    private int saved_act = 0;
    private int saved_max = 0;

    /// <summary>
    /// Tracks whether the tap controls are still shown. Nothing here turns them back on.
    /// </summary>
    private bool controlVisible = true;

    public void Init()
    {
        InitButtons();
        InitLabels();
        PositionThis();
        InitBackButton(OnPause);
    }

    private void InitLabels()
    {
        lbl_heli.borderColor = Color.black;
        lbl_saved.borderColor = Color.black;
        lbl_time.borderColor = Color.black;
        lbl_ingame_info.borderColor = Color.black;

        lbl_ingame_info.gameObject.SetActive(false);
    }

    private void InitButtons()
    {
        btn_pause.SetInputDelegate(OnBtn_Pause_Input);

        // Soldier and Convoj missions show the people icon. Every other mode shows the box icon.
        bool save_people = CGame.gameManager.mission.Mode == Mission.eMissionMode.Soldier || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj;
        ps_save_people.gameObject.SetActive(save_people);
        ps_save_box.gameObject.SetActive(!save_people);

        // Tutorial hides the pause button, but Init still registers the back key to OnPause.
        btn_pause.gameObject.SetActive(CGame.gameManager.mission.AppLevel != CGame.eApplicationLevel.tutorial);
    }

    public void SetHeliAct(int value)
    {
        heli_act = value;
        RefreshLabels();
    }

    public void SetHeliMax(int value)
    {
        heli_max = value;
        RefreshLabels();
    }

    public void SetSavedAct(int value)
    {
        saved_act = value;
        RefreshLabels();
    }

    public void SetSavedMax(int value)
    {
        saved_max = value;
        RefreshLabels();
    }

    private void RefreshLabels()
    {
        // Example: act 2 and max 5 give "2/5". All four setters call this, so both labels are
        // refreshed on each change.
        lbl_heli.SetText(string.Empty + heli_act + "/" + heli_max);
        lbl_saved.SetText(string.Empty + saved_act + "/" + saved_max);
    }

    public void SetLife(float value)
    {
        // Exact float comparison, so only an identical value skips the update. It avoids
        // reassigning the bar every frame.
        if (_lastLife != value)
        {
            _lastLife = value;
            pb_life.Value = value;
        }
    }

    public void SetTime(float value)
    {
        if (_lastTime != value)
        {
            _lastTime = value;
            // The cache means the text is rebuilt only when the time value actually changes.
            lbl_time.SetText(Util.TimeToStr(value));
        }
    }

    public void SetIngameInfo(string text)
    {
        // The label is hidden in InitLabels and first shown here. Nothing in this class hides it
        // again.
        lbl_ingame_info.gameObject.SetActive(true);
        lbl_ingame_info.SetText(text.ToUpper());
    }

    public void HideControlButtons()
    {
        if (controlVisible)
        {
            btn_tap_left.gameObject.SetActive(false);
            btn_tap_right.gameObject.SetActive(false);
            controlVisible = false;
        }
    }

    private void PositionThis()
    {
        // Half-extents with the origin at screen centre. Example: a width of 1280 gives w=640, so
        // the pause button lands at x=-590, which is 50 units in from the left edge.
        float w = GfxSettings.Instance().GetScreenWidth() / 2;
        float h = GfxSettings.Instance().GetScreenHeight() / 2;

        btn_pause.transform.localPosition = new Vector3(-w + 50, h - 50, -1);
        pb_life.transform.localPosition = new Vector3(0, -h + 50, -1);

        ps_time_bgr.transform.localPosition = new Vector3(-w + 180, h - 50, -1);
        ps_save_bgr.transform.localPosition = new Vector3(w - 100, h - 50, -1);
        ps_heli_bgr.transform.localPosition = new Vector3(w - 250, h - 50, -1);

        btn_tap_left.transform.localPosition = new Vector3(-w + 100, 0, -1);
        btn_tap_right.transform.localPosition = new Vector3(w - 100, 0, -1);

        lbl_ingame_info.transform.localPosition = new Vector3(0, h - 50, -1);
    }

    private void OnBtn_Pause_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnPause();
                break;
        }
    }

    private void OnPause()
    {
        // The check stops a second pause popup from opening when the button or key is pressed
        // again.
        if (!CGame.popupLayer.HasPauseGUI())
        {
            SoundManager.Instance.PlayGUITap();
            // A timeScale of 0 freezes time-based gameplay. The pause popup's code must restore
            // it.
            Time.timeScale = 0;
            CGame.popupLayer.ShowPauseGUI();
        }
    }
}
