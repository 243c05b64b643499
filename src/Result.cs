/*
 * Holds one mission attempt's mission, elapsed time, best time and death type.
 */
using UnityEngine;

public class Result
{
	public Mission mission;
	public float ElapsedTime;
	public float BestTime;
	public GameManager.eDeathType deathType;
}
