/*
 * Holds a fixed table of three helicopter specs, built lazily on first access. Lookups by type or
 * by unlock level return the first match, or null when nothing matches.
 */
using System.Collections.Generic;


public class HelicopterInfo {

	public enum eType {
		None = 0,
		Huey = 1,
		Scout = 2,
		Chinook = 3
	}

	public eType Type;
	public string Name;
	public int Slots;
	public float Handling;
	public float Health;
	public int UnlockLevel;

	public HelicopterInfo(eType type, string name, int slots, float handling, float health, int unlocklevel)
	{
		this.Type = type;
		this.Name = name;
		this.Slots = slots;
		this.Handling = handling;
		this.Health = health;
		this.UnlockLevel = unlocklevel;
	}
	
	private static List<HelicopterInfo> _helicopterInfos = null;
	
	/// <summary>
	/// Built on the first read, then the same list instance is returned to every caller, so any
	/// change to it is seen everywhere.
	/// </summary>
	public static List<HelicopterInfo> HelicopterInfos
	{
		get
		{
			if(_helicopterInfos == null)
			{
				_helicopterInfos = new List<HelicopterInfo>();

				_helicopterInfos.Add(new HelicopterInfo(eType.Scout, "Cayuse", 4, 1.2f, 1.0f, 0));
				_helicopterInfos.Add(new HelicopterInfo(eType.Huey, "Huey", 6, 1.0f, 2.0f, 4));
				_helicopterInfos.Add(new HelicopterInfo(eType.Chinook, "Chinook", 8, 0.7f, 3.0f, 12));

			}
			
			return _helicopterInfos;
		}
	}

	/// <summary>
	/// Level 4 returns the Huey and level 12 the Chinook; a level with no entry returns null.
	/// </summary>
	public static HelicopterInfo GetHelicopterInfoByUnlockLevel(int level)
	{
		foreach(HelicopterInfo info in HelicopterInfos)
		{
			if(info.UnlockLevel == level)
			{
				return info;
			}
		}

		return null;
	}

	public static HelicopterInfo GetHelicopterInfo(eType type)
	{
		foreach(HelicopterInfo info in HelicopterInfos)
		{
			if(info.Type == type)
			{
				return info;
			}
		}

		return null;
	}

}
