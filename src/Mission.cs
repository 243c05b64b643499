/*
 * Builds a fixed catalog of missions the first time Missions is read and keeps it in a static list
 * for the rest of the run. Each entry holds its level, mode, the count shown in its description,
 * its medal time limits, its ambience and two intensity values. GetMission and
 * GetMissionByApplevel scan that list in order and return null when nothing matches. GetMedalType
 * turns a finish time into a medal using the entry's three time limits.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission
{
	/// <summary>
	/// Null until the Missions getter first runs. After that the same list instance is returned on
	/// every access.
	/// </summary>
	static List<Mission> _missions = null;

	public int Level;
	public CGame.eApplicationLevel AppLevel;
	public string Name;
	public string Desc;
	public eMissionMode Mode;
	/// <summary>
	/// The count placed into the description's {0}. Whether it counts soldiers, equipment or
	/// hostages depends on the description text.
	/// </summary>
	public int SaveParam;

	/// <summary>
	/// The three limits never decrease from gold to bronze in any entry shown. They use the same
	/// units as the time passed to GetMedalType.
	/// </summary>
	public float Time1; //gold
	public float Time2; //silver
	public float Time3; //bronze
	
	public eAmbient AmbientType;
	public int WarfareIntensity;
	public int MilitaryIntensity;

	public Mission( int level, CGame.eApplicationLevel appLevel, string name, string desc, eMissionMode mode, int saveParam, float time1, float time2, float time3, eAmbient ambientType, int warfareIntensity, int militaryIntensity)
	{
		this.Level = level;
		this.AppLevel = appLevel;
		this.Name = name;
		this.Mode = mode;
		// Desc holds the final formatted text. For example, "{0} soldiers are missing!" with
		// saveParam 4 becomes "4 soldiers are missing!". An empty template stays empty.
		this.Desc = string.Format(desc, saveParam);
		this.SaveParam = saveParam;
		this.Time1 = time1;
		this.Time2 = time2;
		this.Time3 = time3;
		this.AmbientType = ambientType;
		this.WarfareIntensity = warfareIntensity;
		this.MilitaryIntensity = militaryIntensity;
	}

	/// <summary>
	/// The time is cut to a whole number and then checked against the gold, silver and bronze
	/// limits in turn; the first limit it fits wins. With mission 1's limits (60, 90, 150): 60.9
	/// becomes 60 and gets gold, 61.2 gets silver, 150.5 gets bronze and 151 gets none. A time of
	/// zero or less always gets none.
	/// </summary>
	public eMedal GetMedalType(float time)
	{
		if (time > 0.0f)
		{
			if ((int)time <= Time1)
				return eMedal.gold;
			else if ((int)time <= Time2)
				return eMedal.silver;
			else if ((int)time <= Time3)
				return eMedal.bronze;
		}
		return eMedal.none;
	}

    public enum eMissionMode
    {
        Soldier,
        Cargo,
		Convoj
    }

    /// <summary>
    /// Missions 1 to 20 are added first and the tutorial last. A list index therefore does not
    /// equal Level, so look entries up by Level.
    /// </summary>
    public static List<Mission> Missions
    {
        get
        {
            if (_missions == null)
            {
                _missions = new List<Mission>();

				// Arguments in order: level, application level, name, description template, mode,
				// count, gold, silver and bronze limits, ambience, warfare intensity, military
				// intensity.
				_missions.Add(new Mission(1, CGame.eApplicationLevel.mission1, "Ricefield Rescue", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 4, 60,90,150, eAmbient.jungle_day, 15, 5));
				_missions.Add(new Mission(2, CGame.eApplicationLevel.mission2, "Riverside", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 8, 100,120,180, eAmbient.jungle_day, 40, 5));
				_missions.Add(new Mission(3, CGame.eApplicationLevel.mission3, "Stolen Cargo", "The VC-s took {0} military equipment!\nReturn them to the base!", eMissionMode.Cargo, 2, 80,120,150, eAmbient.jungle_day, 15, 5));
				_missions.Add(new Mission(4, CGame.eApplicationLevel.mission4, "The Prisoncamp", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 12, 135,165,195, eAmbient.jungle_sunset, 65, 5));
				_missions.Add(new Mission(5, CGame.eApplicationLevel.mission5, "Cave Entrance", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 12, 130, 155, 180, eAmbient.jungle_day, 65, 5));
				_missions.Add(new Mission(6, CGame.eApplicationLevel.mission6, "Runaway Truck", "The VC-s took {0} hostages!\nFind the convoy and rescue them!", eMissionMode.Convoj, 6, 60,90,120,eAmbient.jungle_day, 15, 5));
				_missions.Add(new Mission(7, CGame.eApplicationLevel.mission7, "Convoy Rescue", "The VC-s took {0} hostages!\nFind the convoy and rescue them!", eMissionMode.Convoj, 12, 140,200,260, eAmbient.jungle_sunset, 90, 5));
				_missions.Add(new Mission(8, CGame.eApplicationLevel.mission8, "Monsoon Mayhem", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 18, 255,310,365, eAmbient.jungle_rain, 15, 5));
				_missions.Add(new Mission(9, CGame.eApplicationLevel.mission9, "Mountain Range", "The VC-s took {0} military equipment!\nReturn them to the base!", eMissionMode.Cargo, 3, 150,195,240, eAmbient.jungle_day, 40, 5));
				_missions.Add(new Mission(10, CGame.eApplicationLevel.mission10, "Swamp Convoy", "The VC-s took {0} hostages!\nFind the convoy and rescue them!", eMissionMode.Convoj, 12, 130,190,250, eAmbient.jungle_day, 15, 5));
				_missions.Add(new Mission(11, CGame.eApplicationLevel.mission11, "Awaiting Tanks", "The VC-s took {0} military equipment!\nReturn them to the base!", eMissionMode.Cargo, 3, 180,240,300, eAmbient.jungle_sunset, 90, 5));
				_missions.Add(new Mission(12, CGame.eApplicationLevel.mission12, "Heavy Rain", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 24, 300,360,420, eAmbient.jungle_rain, 65, 5));
				_missions.Add(new Mission(13, CGame.eApplicationLevel.mission13, "The Hidden Valley", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 18, 360,420,480, eAmbient.jungle_day, 15, 5));
				_missions.Add(new Mission(14, CGame.eApplicationLevel.mission14, "Minecargo", "The VC-s took {0} military equipment!\nReturn them to the base!", eMissionMode.Cargo, 4, 240,300,360, eAmbient.jungle_day, 40, 5));
				_missions.Add(new Mission(15, CGame.eApplicationLevel.mission15, "Flood Convoy", "The VC-s took {0} hostages!\nFind the convoy and rescue them!", eMissionMode.Convoj, 12, 150,240,330, eAmbient.jungle_rain, 90, 5));
				_missions.Add(new Mission(16, CGame.eApplicationLevel.mission16, "The Last Stand", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 30, 570,630,690, eAmbient.jungle_sunset, 90, 5));
				_missions.Add(new Mission(17, CGame.eApplicationLevel.mission17, "Napalm Maniac", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 16, 570,630,690, eAmbient.jungle_day, 90, 5));
				_missions.Add(new Mission(18, CGame.eApplicationLevel.mission18, "Underground", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 16, 570,630,690, eAmbient.jungle_day, 90, 5));
				_missions.Add(new Mission(19, CGame.eApplicationLevel.mission19, "Canyon", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 16, 570,630,690, eAmbient.jungle_day, 90, 5));
				// Names are not unique here (levels 19 and 20 are both "Canyon"), so find missions
				// by Level or AppLevel rather than by Name.
				_missions.Add(new Mission(20, CGame.eApplicationLevel.mission20, "Canyon", "{0} soldiers are missing!\nFind and get them back to the base!", eMissionMode.Soldier, 16, 570,630,690, eAmbient.jungle_day, 90, 5));

                // The tutorial uses level 0 and an empty description. Its limits are
                // float.MaxValue, so GetMedalType gives gold for any positive time.
                _missions.Add(new Mission(0, CGame.eApplicationLevel.tutorial, "How to play", string.Empty, eMissionMode.Soldier, 4, float.MaxValue, float.MaxValue, float.MaxValue, eAmbient.jungle_day, 15, 5));
            }

            return _missions;
        }
    }

    /// <summary>
    /// Reading Missions here builds the catalog if needed. The first entry whose Level matches is
    /// returned.
    /// </summary>
    public static Mission GetMission(int level)
    {
        foreach (Mission mission in Missions)
        {
            if (mission.Level == level)
                return mission;
        }

        return null;
    }

    /// <summary>
    /// Compares the enum's underlying integer with the argument, so callers pass a
    /// CGame.eApplicationLevel value cast to int.
    /// </summary>
    public static Mission GetMissionByApplevel(int applevel)
    {
        foreach (Mission mission in Missions)
        {
            if ((int)mission.AppLevel == applevel)
                return mission;
        }
        return null;
    }

	/// <summary>
	/// none is listed first, so default(eMedal) is none.
	/// </summary>
	public enum eMedal
	{
		none,
		gold,
		silver,
		bronze
	}

	public enum eAmbient
	{
		none,
		jungle_day,
		jungle_sunset,
		jungle_rain
	}
}
