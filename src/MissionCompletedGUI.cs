/*
 * Shows the mission-completed popup. Init fills the result labels, lays out the buttons, plays a
 * sound, asks for a rating and shows a fullscreen ad to non-premium users. A coroutine drops the
 * medals that were not earned and registers the back key only after that. Restart, Menu and Next
 * each wrap a scene change in OpenCompletedGUI. That method may first show the one-time
 * congratulations popup and run the scene change from that popup's OK.
 */
using UnityEngine;
using System.Collections;

public class MissionCompletedGUI : GUIPopup 
{
    public UIButton btn_next;
    public UIButton btn_restart;
    public UIButton btn_menu;

    public SpriteText lbl_mission_name;
    public SpriteText lbl_title;
    public SpriteText lbl_time;
    public SpriteText lbl_besttime;
    public SpriteText lbl_mission_time_1;
    public SpriteText lbl_mission_time_2;
    public SpriteText lbl_mission_time_3;

    public PackedSprite ps_medal_gold;
    public PackedSprite ps_medal_silver;
    public PackedSprite ps_medal_bronze;

    /// <summary>
    /// Set in Init before everything else, since every label, the layout and the medal choice read
    /// it.
    /// </summary>
    private Result _result;

	public void Init(Result result)
    {
        _result = result;
        InitLabels();
        InitButtons();
        BlackGUIBehind();
        PositionThis();
        SoundManager.Instance.PlayGUIMissionCompleted();
        PluginManager.Instance.RateAsk();
        // Escape does nothing until this coroutine ends, because InitBackButton is called at its
        // end.
        StartCoroutine(PlayMedalFall());
        if (!User.IsPremium())
        {
            PluginManager.ads.ShowFullscreenAd(eAdNetwork.AdMob);
        }
	}

    private void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_time.borderColor = Color.black;
        lbl_besttime.borderColor = Color.black;
        lbl_mission_time_1.borderColor = Color.black;
        lbl_mission_time_2.borderColor = Color.black;
        lbl_mission_time_3.borderColor = Color.black;
        lbl_mission_name.borderColor = Color.black;

        lbl_title.SetText("Mission\ncompleted!".ToUpper());
        // Tutorial shows no elapsed time or best time, only the medal thresholds and the name.
        lbl_time.SetText(_result.mission.AppLevel == CGame.eApplicationLevel.tutorial ? string.Empty : Util.TimeToStr(_result.ElapsedTime));
        lbl_besttime.SetText(_result.mission.AppLevel == CGame.eApplicationLevel.tutorial ? string.Empty : "BEST TIME: " + Util.TimeToStr(_result.BestTime));
        // A threshold of float.MaxValue leaves that label empty instead of formatting the value.
        lbl_mission_time_1.SetText(_result.mission.Time1 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time1));
        lbl_mission_time_2.SetText(_result.mission.Time2 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time2));
        lbl_mission_time_3.SetText(_result.mission.Time3 == float.MaxValue ? string.Empty : Util.TimeToStr(_result.mission.Time3));
        // Level 0 gets no number prefix. Otherwise, for example, Level 3 named "Desert" shows "3.
        // DESERT".
        lbl_mission_name.SetText((_result.mission.Level != 0 ? _result.mission.Level + ". " : string.Empty) + _result.mission.Name.ToUpper());
    }

    private void InitButtons()
    {
        btn_next.SetInputDelegate(OnBtn_Next_Input);
        btn_menu.SetInputDelegate(OnBtn_Menu_Input);
        btn_restart.SetInputDelegate(OnBtn_Restart_Input);
    }

    private IEnumerator PlayMedalFall()
    {
        // The medal is worked out once from the elapsed time, before the first wait.
        Mission.eMedal medal = _result.mission.GetMedalType(_result.ElapsedTime);
        yield return new WaitForSeconds(0.5f);

        // Each medal other than the earned one plays its fall animation, 0.2 s apart. Example:
        // gold earned means silver and bronze fall, so the back key works after 0.5 + 0.2 + 0.2 =
        // 0.9 s. If the result matches none of the three, all three fall and it takes 1.1 s.
        if (medal != Mission.eMedal.gold)
        {
            ps_medal_gold.animation.Play("medal_fall");
            yield return new WaitForSeconds(0.2f);
        }

        if (medal != Mission.eMedal.silver)
        {
            ps_medal_silver.animation.Play("medal_fall");
            yield return new WaitForSeconds(0.2f);
        }

        if (medal != Mission.eMedal.bronze)
        {
            ps_medal_bronze.animation.Play("medal_fall");
            yield return new WaitForSeconds(0.2f);
        }

        InitBackButton(OnRestart);
    }

    private void PositionThis()
    {
        // Level 16 hides Next and centres Menu and Restart at x ±100. Other levels spread the
        // three buttons 190 apart.
        if (_result.mission.Level == 16)
        {
            btn_next.gameObject.SetActive(false);
            btn_menu.transform.localPosition = new Vector3(-100, -280, -1);
            btn_restart.transform.localPosition = new Vector3(100, -280, -1);
        }
        else
        {
            btn_next.gameObject.SetActive(true);
            btn_menu.transform.localPosition = new Vector3(-190, -280, -1);
            btn_restart.transform.localPosition = new Vector3(0, -280, -1);
            btn_next.transform.localPosition = new Vector3(190, -280, -1);
        }
    }

    private void OpenCompletedGUI(System.Action action)
    {
        // The popup shows only when all missions are complete, this is Level 16 and the saved flag
        // is still unset. The flag is set first, so the popup appears only once.
        if (User.IsAllMissionCompleted() && _result.mission.Level == 16 && !User.GetCongratPopup)
        {
            User.GetCongratPopup = true;
            // This popup closes before the congratulations popup opens, and the scene change is
            // passed on to run from that popup's OK.
            CGame.popupLayer.CloseMissionCompletedGUI();
            CGame.popupLayer.ShowCongratPopupGUI(action);
        }
        else if (action != null)
        {
            action();   
        }
    }

    private void OnBtn_Restart_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnRestart();
                break;
        }
    }

    private void OnRestart()
    {
        SoundManager.Instance.PlayGUITap();
        OpenCompletedGUI(delegate
            {
                // Reloads the current scene by casting its loaded index to eApplicationLevel,
                // which depends on scene indices matching the enum values.
                CGame.Instance.ChangeApplicationLevel((CGame.eApplicationLevel)Application.loadedLevel);
            });
    }

    private void OnBtn_Menu_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnMenu();
                break;
        }
    }

    private void OnMenu()
    {

        // Menu plays the back sound, while Restart and Next play the tap sound.
        SoundManager.Instance.PlayGUIBack();
        OpenCompletedGUI(delegate
            {
                CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
            });
    }

    private void OnBtn_Next_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnNext();
                break;
        }
    }

    private void OnNext()
    {
        SoundManager.Instance.PlayGUITap();

        // The next mission is looked up by Level + 1.
        Mission nextMission = Mission.GetMission(_result.mission.Level + 1);
        if (nextMission != null)
        {
            // If the next mission is locked, or there is none, the code only logs. The popup stays
            // open and no scene changes.
            if (User.IsMissionUnlocked(nextMission.Level))
            {
                OpenCompletedGUI(delegate
                {
                    CGame.Instance.ChangeApplicationLevel(nextMission.AppLevel);
                });
            }
            else
            {
                Debug.Log("not locked");
            }
        }
        else
        {
            Debug.Log("no more missions");
        }
    }
}
