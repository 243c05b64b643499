/*
 * Finds a convoy's next waypoint index and spawns the convoy prefab chosen by index at the spawn
 * point.
 */
using UnityEngine;

public class ConvoyManager : MonoBehaviour {

	public Transform[] waypoints;
	public Transform convoySpawnPoint;
	public GameObject[] convoyPrefabs;

	public int index; //0 civilians, 1 - mega one
	
	/// <summary>
	/// Returns the waypoint's index, or -1 when it is the last waypoint or not in the list.
	/// </summary>
	public int CheckWPIdx(Transform target)
	{
		for (int i = 0; i < waypoints.Length; i++)
		{
			if ( waypoints[i] == target )
			{
				if (i == waypoints.Length-1)
				{	
					return -1;
				}
				else
				{
					return i;
				}
			}
		}
		
		return -1;
	}

	public void SpawnNewConvoy()
	{
		// index must be within convoyPrefabs.
		Object newObject = Instantiate(convoyPrefabs[index], this.convoySpawnPoint.position, this.convoySpawnPoint.rotation);
	}
}
