using UnityEngine;

/// <summary>
/// Rain missions: thunder now and then while the mission is in progress. GameManager moves this
/// object with the camera and the wind.
/// </summary>
public class ThunderManager : MonoBehaviour
{
	public float minInterval = 5f;
	public float maxInterval = 15f;

	private float nextThunder;

	void Start()
	{
		nextThunder = Random.Range(minInterval, maxInterval);
	}

	/// <summary>
	/// Only game time spent in progress counts toward the next thunder.
	/// </summary>
	void Update()
	{
		if (CGame.gameManager.State == GameManager.eState.inprogress)
		{
			nextThunder -= Time.deltaTime;
			if (nextThunder <= 0f)
			{
				CGame.gameManager.PlayThunderSound();
				nextThunder = Random.Range(minInterval, maxInterval);
			}
		}
	}
}
