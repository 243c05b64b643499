/*
 * Keeps player progress and settings in static fields, loaded by the static constructor and stored
 * as one JSON object under "saveData", with short keys and "1"/"0" strings for flags. Changes to
 * these fields are persisted only when Save runs. Soldier counters and the congratulation flag
 * instead go straight to their own PlayerPrefs keys on each access. Unlock checks compare
 * catalogue unlock levels with ActLevel, with premium gating in the free build.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class User
{
	#region Static Variables

	public static bool IsSoundEnabled = true;
	public static bool IsVoiceEnabled = true;
	public static string Version = string.Empty;
	public static int ActLevel = 1;
	public static HelicopterInfo.eType ActHelicopterType = HelicopterInfo.eType.None;
	public static WeaponInfo.eType ActWeaponType = WeaponInfo.eType.None;
	public static bool HasIAP_FullVersion = false;
	public static bool HasIAP_RemoveAds = false;
	/// <summary>
	/// Best time per mission level, 0 meaning none recorded; Load sizes it to
	/// Mission.Missions.Count + 1 entries.
	/// </summary>
	public static List<float> MissionTimes = new List<float>();
	public static bool IsJustLevelUp = false;
    /// <summary>
    /// Initial value only; Load replaces it with the stored "IFr" when present.
    /// </summary>
    public static bool IsFreeDownloadUser = CGame.IsFree;
	
	#endregion

	#region Static Properties

	/// <summary>
	/// Stored outside saveData and written on every set; reads 0 before first set.
	/// </summary>
	public static int SavedSoldiers
	{
		get
		{
			return PlayerPrefs.GetInt( "hr_saved_soldiers" );
		}
		set
		{
			PlayerPrefs.SetInt( "hr_saved_soldiers", value );
		}
	}
	
	public static int PickedUpSoldiersWithoutLanding
	{
		get
		{
			return PlayerPrefs.GetInt( "hr_pickedup_soldiers_wl" );
		}
		set
		{
			PlayerPrefs.SetInt( "hr_pickedup_soldiers_wl", value );
		}	
	}
	
	public static bool GetCongratPopup
	{
		get
		{
			return PlayerPrefs.GetInt( "hr_user_get_congrat_poup" ) == 1;
		}
		set
		{
			PlayerPrefs.SetInt( "hr_user_get_congrat_poup", (value)?1:0 );
		}
	}
	
	#endregion

	#region Static Constructor
	
	/// <summary>
	/// Runs after the field initializers on first use of User, so saved data overrides their
	/// defaults.
	/// </summary>
	static User()
	{
		Load();
	}
	
	#endregion
	
	#region Static Methods
	
	public static bool IsPremium()
	{
		return CGame.IsFree == false || HasIAP_FullVersion || HasIAP_RemoveAds;
	}
	
	/// <summary>
	/// Strictly less: an UnlockLevel of 3 unlocks at ActLevel 4.
	/// </summary>
	public static bool IsHelicopterUnlocked( HelicopterInfo.eType type )
	{
        if ( CGame.IsFree && type == HelicopterInfo.eType.Chinook )
        {
            return IsPremium();
        }

		return HelicopterInfo.GetHelicopterInfo( type ).UnlockLevel < ActLevel;
	}

	public static bool IsWeaponUnlocked( WeaponInfo.eType type )
	{
        if ( CGame.IsFree && type == WeaponInfo.eType.Rocket )
        {
            return IsPremium();
        }

		return WeaponInfo.GetWeaponInfo( type ).UnlockLevel < ActLevel;
	}
	
	public static bool IsMissionUnlocked( int missionLevel )
	{
		return ActLevel >= missionLevel;
	}
	
	/// <summary>
	/// Keeps the lowest time, with 0 as unset: stored 42.5 and new 40 saves; new 45 is ignored.
	/// level must index MissionTimes.
	/// </summary>
	public static void CompleteMission( int level, float time)
	{
		CGame.Instance.CheckMissionsForGameCenter();
		
		if ( MissionTimes[ level ] == 0f || MissionTimes[ level ] > time )
		{
			MissionTimes[ level ] = time;	
			Save();
		}
	}

	public static float GetMissionTime( int level )
	{
		return MissionTimes[ level ];	
	}

	public static Mission.eMedal GetMedal( int level )
	{
		return Mission.GetMission( level ).GetMedalType( GetMissionTime( level ) );
	}
	
	public static bool IsAllMissionCompleted()
	{
		return ActLevel >= 16;
	}

	#endregion
	
	#region Static Save/Load & Serialize-Deserialize Methods

	/// <summary>
	/// Deletes all PlayerPrefs, restores defaults, then Save and Load round-trip them, refilling
	/// MissionTimes with zeros and turning helicopter None into Scout.
	/// </summary>
	public static void Reset()
	{
		PlayerPrefs.DeleteAll();

		ActLevel = 1;
		ActHelicopterType = HelicopterInfo.eType.None;
		ActWeaponType = WeaponInfo.eType.None;
		IsSoundEnabled = true;
		IsVoiceEnabled = true;
		IsJustLevelUp = false;
		
		MissionTimes.Clear();

		SavedSoldiers = 0;
		Version = CGame.VERSION;
		HasIAP_FullVersion = false;
		HasIAP_RemoveAds = false;
        IsFreeDownloadUser = CGame.IsFree;
        
		Tutorial.goBackToMenu = false;

		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 0);
		
		Save();
		Load();
	}
	
	public static void Load()
	{
		// "nodata" marks a missing key and yields an empty table, so every field takes its
		// default.
		string loadString = PlayerPrefs.GetString("saveData", "nodata");

		Hashtable ht = null;

		if (loadString == "nodata")
		{
			ht = new Hashtable();
		}
		else
		{
			ht = MiniJSON_Old.JsonDecode(loadString) as Hashtable;
		}

		// Sized with zeros before loading so LoadFromHashtable can assign by index.
		MissionTimes.Clear();
		for ( int i = 0; i < Mission.Missions.Count + 1; ++ i )
		{
			MissionTimes.Add( 0f );	
		}
		
		LoadFromHashtable(ht);

		if (ActLevel <= 0) ActLevel = 1;

		if (ActHelicopterType == HelicopterInfo.eType.None)
		{
			ActHelicopterType = HelicopterInfo.eType.Scout;
		} 
	}
	
	public static void Save()
	{
		string saveString = MiniJSON_Old.JsonEncode(ToHashtable());

		PlayerPrefs.SetString("saveData", saveString);
	}
	
	private static void LoadFromHashtable(Hashtable ht)
	{
		// Values are strings parsed back; a missing key falls back to the default, e.g. absent
		// "ISE" gives true.
		ActLevel =					ht["AL"] != null	? int.Parse(ht["AL"].ToString())		: 1;
		IsSoundEnabled =			ht["ISE"] != null	? int.Parse(ht["ISE"].ToString()) == 1	: true;
		IsVoiceEnabled =			ht["IVE"] != null	? int.Parse(ht["IVE"].ToString()) == 1	: true;
		Version =					ht["Ver"] != null	? ht["Ver"].ToString() 		: CGame.VERSION;
		ActHelicopterType =			(HelicopterInfo.eType)(ht["AHT"] != null	? int.Parse(ht["AHT"].ToString())		: 0);
		ActWeaponType =				(WeaponInfo.eType)(ht["AWT"] != null	? int.Parse(ht["AWT"].ToString())		: 0);
		IsJustLevelUp =				ht["IJL"] != null	? int.Parse(ht["IJL"].ToString()) == 1	: false;
		HasIAP_FullVersion =		ht["HIF"] != null	? int.Parse(ht["HIF"].ToString()) == 1	: false;
		HasIAP_RemoveAds =			ht["HIR"] != null	? int.Parse(ht["HIR"].ToString()) == 1	: false;
        IsFreeDownloadUser =        ht["IFr"] != null   ? int.Parse(ht["IFr"].ToString()) == 1  : CGame.IsFree;
		
		if (ht["MT"] != null)
		{
			int i = 0;
			// Fills MissionTimes in order from index 0; slots past the saved list stay 0.
			ArrayList ll = ht["MT"] as ArrayList;
			if (ll != null)
			{
				foreach (var item in ll)
				{
					MissionTimes[ i ] = float.Parse( item.ToString() );
					i ++;	
				}
			}
		}
	}
	
	private static Hashtable ToHashtable()
	{
		Hashtable ht = new Hashtable();
		ht["AL"] =	ActLevel.ToString();
		ht["ISE"] =	IsSoundEnabled ? "1" : "0";
		ht["IVE"] =	IsVoiceEnabled ? "1" : "0";
		ht["Ver"] =	Version;
		ht["AHT"] =	((int)ActHelicopterType).ToString();
		ht["AWT"] =	((int)ActWeaponType).ToString();
		ht["IJL"] =	IsJustLevelUp ? "1" : "0";
		ht["HIF"] =	HasIAP_FullVersion ? "1" : "0";
		ht["HIR"] =	HasIAP_RemoveAds ? "1" : "0";
        ht["IFr"] = IsFreeDownloadUser ? "1" : "0";
		
		ArrayList liste = new ArrayList();
		foreach ( float t in MissionTimes )
		{
			liste.Add( t.ToString() );
		}
		ht["MT"] = liste;
		return ht;
	}

	#endregion
}
