/*
 * Shows the popup for finishing all missions. It has fixed outlined texts and starts an FMOD music
 * event when opened. OK, or the back key, stops and releases the music, closes the popup through
 * the popup layer and then runs the callback passed to Init. OnDisable also releases the music, so
 * the event does not outlive the popup if it is closed another way.
 */
using UnityEngine;

public class CongratPopupGUI : GUIPopup 
{
    public UIButton btn_ok;
    public SpriteText lbl_title;
    public SpriteText lbl_text;
    public SpriteText lbl_text2;
    public SpriteText lbl_text_coming_soon;

    FMOD.Studio.EventInstance audio_music_end;

    private System.Action _onOk;

    public void Init(System.Action onOk)
    {
        // The callback may be null. OnOk then only closes the popup.
        _onOk = onOk;
        InitLabels();
        InitButtons();
        BlackGUIBehind();
        InitBackButton(OnOk);

        // A null event means there is no music, and the rest of the popup still works.
        audio_music_end = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Music_End);
        if (audio_music_end != null)
            audio_music_end.start();    
    }

    private void InitLabels()
    {
        lbl_title.borderColor = Color.black;
        lbl_text.borderColor = Color.black;
        lbl_text2.borderColor = Color.black;
        lbl_text_coming_soon.borderColor = Color.black;

        lbl_title.SetText("Congratulations".ToUpper());
        lbl_text.SetText("All missions completed!!".ToUpper());
        lbl_text2.SetText("You deserve a medal as big as a frying pan. You have done a fantastic job!".ToUpper());
        lbl_text_coming_soon.SetText("New missions coming soon!!".ToUpper());
    }

    private void InitButtons()
    {
        btn_ok.SetInputDelegate(OnBtn_Ok_Input);
    }

    private void DestroyAudioMusicEnd()
    {
        // The null check and the reset afterwards make a second call do nothing, so OnOk and then
        // OnDisable can both run this method.
        if (audio_music_end != null)
        {
            audio_music_end.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            audio_music_end.release();
            audio_music_end = null;
        }
    }

    private void OnDisable()
    {
        DestroyAudioMusicEnd();
    }

    private void OnBtn_Ok_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled)
                    return;
                OnOk();
                break;
        }
    }

    private void OnOk()
    {
        SoundManager.Instance.PlayGUITap();
        // Stopping happens before closing, and the callback runs last, after this popup is gone.
        DestroyAudioMusicEnd();
        CGame.popupLayer.CloseCongratPopupGUI();

        if (_onOk != null)
            _onOk();
    }
}
