/*
 * Keeps inspector-assigned lists of helicopter and weapon prefabs and returns the first one whose
 * Type matches, or null when none does. Instance is set only when Awaken is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Storage : MonoBehaviour
{
	public static Storage Instance;

	public List<Helicopter> p_helicopters;
	public List<HeliWeapon> p_weapons;

	public void Awaken()
	{
		Instance = this;
	}

	public Helicopter GetHelicopterPrefab(HelicopterInfo.eType type)
	{
		foreach (Helicopter h in p_helicopters)
		{
			if (h.Type == type)
				return h;
		}

		return null;
	}

	public HeliWeapon GetWeaponPrefab(WeaponInfo.eType type)
	{
		foreach (HeliWeapon hw in p_weapons)
		{
			if (hw.Type == type)
				return hw;
		}

		return null;
	}
}
