using UnityEngine;
using System.Collections;

public static class Util
{
	/// <summary>
	/// Minutes and two-digit seconds, truncated to whole seconds: 90 gives "1:30", 5 gives "0:05".
	/// </summary>
	public static string TimeToStr(float seconds)
	{
		int total = (int)seconds;
		return (total / 60) + ":" + (total % 60).ToString("00");
	}

	/// <summary>
	/// Runs the action after that much game time. The wait runs on CGame's object, so it is dropped
	/// when the scene changes.
	/// </summary>
	public static void CallWithDelay(System.Action action, float seconds)
	{
		CGame.Instance.StartCoroutine(DelayedCall(action, seconds));
	}

	private static IEnumerator DelayedCall(System.Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>
	/// Signed difference of an angle from 0 in -180..180: 350 gives -10, 10 gives 10.
	/// </summary>
	public static float AngleDiffFromZero(float degrees)
	{
		float angle = degrees % 360f;
		if (angle > 180f)
		{
			angle -= 360f;
		}
		else if (angle < -180f)
		{
			angle += 360f;
		}
		return angle;
	}
}
