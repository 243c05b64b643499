/*
 * Maps sound types to FMOD Studio event paths and creates or plays those events through
 * FMOD_StudioSystem.instance. Awake stores the singleton and reads the slow-device flag. That flag
 * picks the event folder and the "_low" suffix, and on slow devices it mutes a fixed set of
 * ambience and effect types. Music_Ingame and Music_Menu follow User.IsSoundEnabled and every
 * other type follows User.IsVoiceEnabled; a closed gate returns null instead of an event. The Play
 * helpers fetch an event, set its named parameters, start it and release it, so FMOD frees it once
 * playback stops.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	bool isLowDevice = false;

	public enum eSoundType
	{
		None,
		Chopper_01,
        Chopper_02,
        Chopper_03,
        Explosions,
        M60_Shoot,
        Minigun_Shoot,
        Rocket_Shoot,
        AMB_JungleDay,
        AMB_JungleSunset,
        AMB_JungleRain,
        AMB_Warfare,
        BulletHit,
        Vehicle_Movement_01,
        Vehicle_Movement_02,
        Vehicle_Movement_03,
        MilitaryRadio,
        MilitaryRadioBG,
        Alarm,
		GUI,
        Music_Ingame,
        Music_Menu,
        Music_End,
		Enemy_Shot,
		Enemy_Rocket
		
	}

    public string GetEventName(eSoundType type)
	{
		// For example, Chopper_01 on a slow device gives "event:/LowPerformance/Chopper_01", then
		// "_low". Otherwise it gives "event:/MidPerformance/Chopper_01".
		string platform = isLowDevice ? "LowPerformance/" : "MidPerformance/";
		string lowEndExtension = isLowDevice ? "_low" : string.Empty;

			switch (type)
			{
			case eSoundType.Chopper_01:
				return "event:/" + platform + "Chopper_01" + lowEndExtension;
			case eSoundType.Chopper_02:
				return "event:/" + platform + "Chopper_02" + lowEndExtension;
			case eSoundType.Chopper_03:
				return "event:/" + platform + "Chopper_03" + lowEndExtension;
			case eSoundType.Explosions:
				return "event:/" + platform + "Explosions"+ lowEndExtension;
			case eSoundType.M60_Shoot:
				return "event:/" + platform + "M60_Shoot"+ lowEndExtension;
			// Some event names differ from the enum names: Minigun_Shoot uses Minigun_Burst,
			// Rocket_Shoot uses Rocket_Launch and BulletHit uses Bullet_hit.
			case eSoundType.Minigun_Shoot:
				return "event:/" + platform + "Minigun_Burst"+ lowEndExtension;
			case eSoundType.Rocket_Shoot:
				return "event:/" + platform + "Rocket_Launch" + lowEndExtension;
			case eSoundType.AMB_JungleDay:
				return "event:/" + platform + "AMB_Jungle_Day" + lowEndExtension;
			case eSoundType.AMB_JungleSunset:
				return "event:/" + platform + "AMB_Jungle_Sunset"+ lowEndExtension;
			case eSoundType.AMB_JungleRain:
				return "event:/" + platform + "AMB_Jungle_Rain"+ lowEndExtension;
			case eSoundType.AMB_Warfare:
				return "event:/" + platform + "AMB_Warfare" + lowEndExtension;
			case eSoundType.BulletHit:
				return "event:/" + platform + "Bullet_hit" + lowEndExtension;
			case eSoundType.Vehicle_Movement_01:
				return "event:/" + platform + "Vehicle_Movement_01"+ lowEndExtension;
			case eSoundType.Vehicle_Movement_02:
				return "event:/" + platform + "Vehicle_Movement_02"+ lowEndExtension;
			case eSoundType.Vehicle_Movement_03:
				return "event:/" + platform + "Vehicle_Movement_03"+ lowEndExtension;
			case eSoundType.MilitaryRadio:
				return "event:/" + platform + "Military_Radio" + lowEndExtension;
			case eSoundType.MilitaryRadioBG:
				return "event:/" + platform + "Military_Radio_BG"+ lowEndExtension;
			case eSoundType.Alarm:
				return "event:/" + platform + "Alarm" + lowEndExtension;
			case eSoundType.GUI:
				return "event:/" + platform + "GUI" + lowEndExtension;
			case eSoundType.Music_Ingame:
				return "event:/" + platform + "Music_Ingame" + lowEndExtension;
			case eSoundType.Music_Menu:
				return "event:/" + platform + "Music_Menu" + lowEndExtension;
			case eSoundType.Music_End:
				return "event:/" + platform + "Music_End" + lowEndExtension;
			case eSoundType.Enemy_Shot:
				return "event:/" + platform + "Enemy_Shot" + lowEndExtension;
			case eSoundType.Enemy_Rocket:
				return "event:/" + platform + "Enemy_Rocket" + lowEndExtension;
				
			// Covers None, which maps to an empty event name.
			default:
				return string.Empty;
			}
	}

	/// <summary>
	/// isLowDevice must be set before any event name is built. Instance stays null for callers that
	/// run before this.
	/// </summary>
	void Awake() 
	{
		Instance = this;
		isLowDevice = CGame.IsSlowDevice();
	}

    /// <summary>
    /// Checks run in order: the slow-device mute list, then the user setting for the type.
    /// Music_End counts as a non-music type here, so the voice setting governs it. Callers must
    /// handle a null result.
    /// </summary>
    public FMOD.Studio.EventInstance GetEvent(eSoundType type)
	{
		if (IsSoundDisabled(type))
			return null;

        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        {
            if (!User.IsSoundEnabled)
                return null;
        }
        else if (!User.IsVoiceEnabled)
            return null;

        return FMOD_StudioSystem.instance.GetEvent(GetEventName(type));
	}

    /// <summary>
    /// Uses the same gates as GetEvent, then plays the event once at the given world position.
    /// </summary>
    public FMOD.Studio.EventInstance PlayOneShot(eSoundType type, Vector3 position)
	{
		if (IsSoundDisabled(type))
		{
			return null;
		}

        if (type == eSoundType.Music_Ingame || type == eSoundType.Music_Menu)
        {
			if (!User.IsSoundEnabled)
			{
				return null;
			}
		}
        else if (!User.IsVoiceEnabled)
            return null;

        return FMOD_StudioSystem.instance.PlayOneShot(GetEventName(type), position);
	}

	/// <summary>
	/// Returns true only on slow devices and only for the listed ambience, alarm, bullet-hit,
	/// radio-background and vehicle types.
	/// </summary>
	bool IsSoundDisabled(eSoundType type)
	{
		if (isLowDevice)
		{
			if (type == eSoundType.Alarm ||
			    type == eSoundType.AMB_JungleDay ||
			    type == eSoundType.AMB_JungleRain ||
			    type == eSoundType.AMB_JungleSunset ||
			    type == eSoundType.AMB_Warfare ||
			    type == eSoundType.BulletHit ||
			    type == eSoundType.MilitaryRadioBG ||
			    type == eSoundType.Vehicle_Movement_01 ||
			    type == eSoundType.Vehicle_Movement_02 ||
			    type == eSoundType.Vehicle_Movement_03)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Places the event at the parent's position and sets its Explosion value. Distance is measured
	/// to the main camera and clamped to 0 to 20, so 35 units sends 20. Reverb is set only if the
	/// event exposes it: 1 while the game manager reports the player in a cave, else 0.
	/// </summary>
	public void PlayExplosion(Transform parent, float pExplosion)
	{
        var eventInstance = Instance.GetEvent(eSoundType.Explosions);
        if (eventInstance != null)
        {
            FMOD.Studio._3D_ATTRIBUTES attr = FMOD.Studio.UnityUtil.to3DAttributes(parent.position);
            eventInstance.set3DAttributes(attr);
            FMOD.Studio.ParameterInstance pExpParam = null;
            FMOD.Studio.ParameterInstance pDistParam = null;
            FMOD.Studio.ParameterInstance pReverbParam = null;

            eventInstance.getParameter("Explosion", out pExpParam);
            eventInstance.getParameter("Distance", out pDistParam);
            eventInstance.getParameter("Reverb", out pReverbParam);

            pExpParam.setValue(pExplosion);
            float dist = Vector3.Distance(parent.position, Camera.main.transform.position);
            pDistParam.setValue(Mathf.Clamp(dist, 0f, 20f));
            if (pReverbParam != null)
            {
                pReverbParam.setValue(CGame.gameManager != null && CGame.gameManager.isInCave ? 1 : 0);
            }
            eventInstance.start();
            eventInstance.release();
        }
	}

    /// <summary>
    /// Writes the caller's value to RadioEvent and starts the event without setting a 3D position,
    /// unlike PlayExplosion.
    /// </summary>
    public void PlayMilitaryRadio(Transform parent, float pParam)
    {
        var eventInstance = Instance.GetEvent(eSoundType.MilitaryRadio);
        if (eventInstance != null)
        {
            FMOD.Studio.ParameterInstance pRadioParam = null;
            eventInstance.getParameter("RadioEvent", out pRadioParam);
            pRadioParam.setValue(pParam);
            eventInstance.start();
            eventInstance.release();
        }
    }

	/// <summary>
	/// The five GUI helpers differ only in the value written to the GUI event's GUI_Event
	/// parameter.
	/// </summary>
	public void PlayGUITap()
    {
        PlayGUISound(1.0f);
    }

	public void PlayGUIBack()
    {
        PlayGUISound(3.0f);
    }

	public void PlayGUIStart()
    {
        PlayGUISound(5.0f);
    }

	public void PlayGUIMissionCompleted()
    {
        PlayGUISound(7.0f);
    }

	public void PlayGUIMissionFailed()
    {
        PlayGUISound(9.0f);
    }
    
	void PlayGUISound(float pParam)
    {
        var eventInstance = Instance.GetEvent(eSoundType.GUI);
        if (eventInstance != null)
        {
            FMOD.Studio.ParameterInstance pGUIParam = null;
            eventInstance.getParameter("GUI_Event", out pGUIParam);
            pGUIParam.setValue(pParam);
            eventInstance.start();
            eventInstance.release();
        }
    }

    /// <summary>
    /// Plays nothing on slow devices, because Alarm is on their mute list.
    /// </summary>
    public void PlayAlarm()
    {
		var eventInstance = Instance.GetEvent(eSoundType.Alarm);
		if (eventInstance != null)
        {
            eventInstance.start();
            eventInstance.release();
        }
    }

    /// <summary>
    /// Returns the handle after starting and releasing it, or null when a gate blocks the event.
    /// </summary>
    public FMOD.Studio.EventInstance PlayMusicEnd()
    {
        var eventInstance = Instance.GetEvent(eSoundType.Music_End);
        if (eventInstance != null)
        {
            eventInstance.start();
            eventInstance.release();
        }

        return eventInstance;
    }
}
