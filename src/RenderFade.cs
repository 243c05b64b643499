/*
 * Blends the global fog colour, fog distances and ambient light between the values read from
 * RenderSettings at Start and the end values set in the inspector. A collider on triggerLayer that
 * enters fades toward the end values, and one that exits fades back; each also calls the game
 * manager's EnterCave or ExitCave. The shared field t keeps blend progress between the two
 * directions. A reversal halfway through therefore continues from the current blend instead of
 * jumping.
 */
using UnityEngine;
using System.Collections;

public class RenderFade : MonoBehaviour {

	[System.Serializable]
	public class RenderAttribs
	{
		public Color fogColor;
		public float fogStart;
		public float fogEnd;
		public Color ambient;
	}

	public LayerMask triggerLayer;
	RenderAttribs start;
	public RenderAttribs end;
	public float time = 1.0f;
	/// <summary>
	/// Fraction of the blend covered per second. For example, a time of 2 gives 0.5.
	/// </summary>
	float timeMultiplier;
	float t = 0.0f;

	void Start() 
	{
		timeMultiplier = 1.0f / time;
		start = new RenderAttribs();
		start.fogColor = RenderSettings.fogColor;
		start.fogStart = RenderSettings.fogStartDistance;
		start.fogEnd = RenderSettings.fogEndDistance;
		start.ambient = RenderSettings.ambientLight;
	}

	void OnTriggerEnter(Collider coll)
	{
		// Turns the layer index into a bit and tests it against the mask. For example, layer 8
		// gives 256, which is non-zero only when the mask includes layer 8.
		if (((1 << coll.gameObject.layer) & triggerLayer) != 0)
		{
			// Stopping the running fade first keeps only one loop changing t. Without it, opposite
			// fades would each change t every frame.
			StopAllCoroutines();
			StartCoroutine(Fade(1));
            if (CGame.gameManager != null)
                CGame.gameManager.EnterCave();
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (((1 << coll.gameObject.layer) & triggerLayer) != 0)
		{
			StopAllCoroutines();
			StartCoroutine(Fade(-1));
            if (CGame.gameManager != null)
                CGame.gameManager.ExitCave();
		}
	}
	
	/// <summary>
	/// Each frame applies the blend at the current t, then moves t by deltaTime times
	/// timeMultiplier, until t passes 1 or drops to 0.
	/// </summary>
	IEnumerator Fade(int dir)
	{
		float oT = t;

		if (dir > 0)
		{
			while (t < 1.0f)
			{
				RenderAttribs newAttribs = Blend (start,end,t);
				SetRenderSettings(newAttribs);
				t += Time.deltaTime * timeMultiplier;
				yield return 0;
			}
		}
		else
		{
			while (t > 0.0f)
			{
				RenderAttribs newAttribs = Blend (start,end,t);
				SetRenderSettings(newAttribs);
				t -= Time.deltaTime * timeMultiplier;
				yield return 0;
			}
		}
		yield return 0;
	}

	RenderAttribs Blend(RenderAttribs start, RenderAttribs end, float t)
	{
		RenderAttribs ra = new RenderAttribs();
		ra.fogColor = Color.Lerp(start.fogColor,end.fogColor,t);
		ra.fogStart = Mathf.Lerp(start.fogStart,end.fogStart,t);
		ra.fogEnd = Mathf.Lerp(start.fogEnd,end.fogEnd,t);
		ra.ambient = Color.Lerp(start.ambient,end.ambient,t);
		return ra;
	}

	void SetRenderSettings(RenderAttribs ra)
	{
		RenderSettings.fogColor = ra.fogColor;
		RenderSettings.fogStartDistance = ra.fogStart;
		RenderSettings.fogEndDistance = ra.fogEnd;
		RenderSettings.ambientLight = ra.ambient;
	}		
}
