using UnityEngine;

/// <summary>
/// Hints for the mission failed screen, taken from what the tutorial and the failure causes tell
/// the player.
/// </summary>
public static class HintSystem
{
	private static readonly string[] hints = new string[]
	{
		"Hold both sides of the screen to lift up.",
		"Release both sides of the screen to decrease altitude.",
		"Touch both sides of the screen a few times to slow down before landing.",
		"Hold one side of the screen for a brief time to restore balance.",
		"Land near the soldiers to pick them up.",
		"Go back to the base to rescue the soldiers.",
		"Avoid enemy fire!",
		"Watch out for the trees!",
		"Do not hit the ground too hard.",
		"Shoot the cage before the convoy escapes with the hostages.",
	};

	public static string GetRandomHint()
	{
		return hints[Random.Range(0, hints.Length)];
	}
}
