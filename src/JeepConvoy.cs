using UnityEngine;

/// <summary>
/// A convoy vehicle carrying hostages in its SoldierCollector. It drives along the ConvoyManager's
/// waypoints and attacks like a jeep; reaching the end of the route with hostages aboard fails the
/// mission.
/// </summary>
public class JeepConvoy : JeepController
{
	public Transform target;
	public ConvoyManager convoyManager;
	public float speed = 3f;

	private SoldierCollector collector;
	private bool finished;

	void Start()
	{
		if (convoyManager == null)
		{
			GameObject cm = GameObject.Find("ConvoyManager");
			if (cm != null)
			{
				convoyManager = cm.GetComponent<ConvoyManager>();
			}
		}
		// Kept from the start: the collector is deactivated when its cage breaks.
		collector = GetComponentInChildren<SoldierCollector>();
	}

	void Update()
	{
		if (finished || convoyManager == null || CGame.gameManager.State != GameManager.eState.inprogress)
			return;

		// SoldierCollector clears the target when hostages board, which sends the convoy to the
		// start of its route.
		if (target == null)
		{
			if (convoyManager.waypoints.Length == 0)
				return;
			target = convoyManager.waypoints[0];
		}

		if (Drive())
		{
			int i = convoyManager.CheckWPIdx(target);
			if (i >= 0)
			{
				target = convoyManager.waypoints[i + 1];
			}
			else
			{
				EndOfRoute();
			}
		}
	}

	/// <summary>
	/// Moves toward the target in the x/z plane; true once there.
	/// </summary>
	private bool Drive()
	{
		Vector3 pos = transform.position;
		Vector3 toTarget = new Vector3(target.position.x - pos.x, 0f, target.position.z - pos.z);
		float step = speed * Time.deltaTime;
		float distance = toTarget.magnitude;

		if (distance <= step)
		{
			transform.position = new Vector3(target.position.x, pos.y, target.position.z);
			return true;
		}
		transform.position = pos + toTarget * (step / distance);
		return false;
	}

	private void EndOfRoute()
	{
		finished = true;
		if (collector != null && !collector.isEmpty)
		{
			CGame.gameManager.deathType = GameManager.eDeathType.hostages;
			CGame.gameManager.ChangeState(GameManager.eState.failed);
		}
	}
}
