/*
 * Runs the tutorial as a stage machine: SetState picks the handler that Update calls every frame.
 * Each handler reads which screen halves are touched, shows prompts through the popup layer and
 * lerps the time scale, slowing it near zero while a gesture is awaited. The helicopter's height,
 * angle or position moves play to the next stage. Handlers stop all coroutines before starting a
 * new lerp, so only one drives Time.timeScale.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial implementation. 
/// </summary>
public class Tutorial : MonoBehaviour 
{
	#region Contains defines and contsant

	public static Tutorial instance;
	
	private delegate void UpdateDelegate();
	
	public enum eTutorialState
	{
		TakeOff1 = 0,
		Land1,
		Land2,
		TakeOff2,
		Tilt,
		GoLeft,
		Restore,
		Land3,
		PickUp,
		Rescue,
	};
	
	#endregion
	
	#region Public static new variables
	
	public eTutorialState currentState;
	
	#endregion

	#region Public static varialbes

	/// <summary>
	/// Static flag the stage handlers clear while waiting for a gesture and set once the expected
	/// sides are held.
	/// </summary>
	public static bool isInputEnabled = true;
	public static bool goBackToMenu = false;
	
	#endregion
	
	#region Variables
	
	/// <summary>
	/// Handler of the current stage; SetState assigns it and Update invokes it, so Start must run
	/// SetState first.
	/// </summary>
	private UpdateDelegate UpdateMethod;

	/// <summary>
	/// Physics step read at Start; lerps multiply it by the time scale, e.g. 0.02 at scale 0.5
	/// becomes 0.01, keeping its real-time rate.
	/// </summary>
	private float fixedDeltaTime;

	public bool leftInputHeld  = false;
	public bool rightInputHeld = false;
	
	/// <summary>
	/// Latches on the first two-sided hold in Land2 so speed is restored once, not restarted every
	/// frame.
	/// </summary>
	private bool isLand2Tapped   = false;
	
	private float travelAltitude = 0f;
	
	#endregion
	
	#region Private methods

	/// <summary>
	/// Only swaps the handler; prompts, input flag and time scale are set by the caller, except
	/// that TakeOff1 resets the time scale.
	/// </summary>
	private void SetState(eTutorialState state)
	{
		switch (state)
		{
		case eTutorialState.TakeOff1:
			UpdateMethod = TakeOffMethod;
			
			Time.timeScale = 1f;
			// |= adds the X freeze and keeps existing constraints; Land2 removes it with &= ~ on
			// touchdown.
			CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			
			break;
			
		case eTutorialState.Land1:
			UpdateMethod = Land1Method;
			
			break;
			
		case eTutorialState.Land2:
			UpdateMethod = Land2Method;
			
			break;
			
		case eTutorialState.TakeOff2:
			UpdateMethod = TakeOff2Method;
			
			break;
			
		case eTutorialState.Tilt:
			UpdateMethod = TiltMethod;
			
			break;
			
		case eTutorialState.GoLeft:
			UpdateMethod = GoLeftMethod;
			
			break;
			
		case eTutorialState.Restore:
			UpdateMethod = RestoreMethod;
			
			break;
			
		case eTutorialState.PickUp:
			UpdateMethod = PickUpMethod;
			
			break;
			
		case eTutorialState.Rescue:
			UpdateMethod = RescueMethod;
		
			break;
		}
	}
	
	void Start()
	{
		fixedDeltaTime = Time.fixedDeltaTime;
		
		SetState(eTutorialState.TakeOff1);
	}
	
	void Update() 
	{
		UpdateMethod();
	}
	
	/// <summary>
	/// A touch left of the screen centre holds the left side, otherwise the right. One touch clears
	/// the other side and none clears both. With three or more, only the first touch is read and
	/// the other flag keeps its last value. Example: width 800, touches at x 100 and 600 hold both.
	/// </summary>
	private void UpdateInputHold()
	{
		if (Input.touchCount >= 1)
		{
			if (Input.touches[0].position.x < Screen.width / 2)
			{
				leftInputHeld = true;
				if (Input.touchCount == 1)
					rightInputHeld = false;
			}
			else
			{
				rightInputHeld = true;
				if (Input.touchCount == 1)
					leftInputHeld = false;
			}
			if (Input.touchCount == 2)
			{
				if (Input.touches[1].position.x < Screen.width / 2)
				{
					leftInputHeld = true;
				}
				else
				{
					rightInputHeld = true;
				}
			}
		}
		else
		{
			leftInputHeld = false;
			rightInputHeld = false;
		}
	}
	
	/// <summary>
	/// Moves Time.timeScale linearly from its current value to the target over duration real
	/// seconds, one step per frame. Example: 1 to 0.001 over 2 s gives about 0.5 after one real
	/// second.
	/// </summary>
	private IEnumerator LerpTimescale(float to, float duration)
	{
		float t = 0.0f;
		float from = Time.timeScale;
		while (t < duration)
		{
			Time.timeScale = Mathf.Lerp(from, to, t / duration);
			if (from > to ? Time.timeScale <= to : Time.timeScale >= to)
			{
				Time.timeScale = to;
			}
			
			Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
			yield return 0;
			// deltaTime shrinks with the time scale, so dividing by it recovers real seconds; a
			// scaled count would stall near 0.001.
			t += Time.deltaTime * (1 / Time.timeScale);
		}
		Time.timeScale = to;
		Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
	}
	
	/// <summary>
	/// Handles the take off stage.
	/// </summary>
	private void TakeOffMethod()
	{
		// Holding both sides closes the prompt and restores speed over 2 s; otherwise the prompt
		// reopens and time slows until the hold.
		UpdateInputHold();
		
		if (leftInputHeld && rightInputHeld)
		{
			if (CGame.popupLayer.IsTutorialOpen())
			{
				CGame.popupLayer.CloseTutorialGUI();
				isInputEnabled = true;
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 2f));
			}
		}
		else
		{
			if (!CGame.popupLayer.IsTutorialOpen())
			{	
				CGame.popupLayer.ShowTutorialGUI("Take Off", "Hold both sides of the screen to lift up", 1, 1);
				isInputEnabled = false;
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(0.001f, 2f));
			}
		}
		
		// Climbing above 20 local units starts Land1, whatever scale the running lerp has reached.
		if (CGame.gameManager.helicopter.transform.localPosition.y > 20f)
		{
			SetState(eTutorialState.Land1);
		
			CGame.popupLayer.ShowTutorialGUI("Landing", "Release both sides of the screen to decrease altitude", 0, 0);
			isInputEnabled = true;
		}
	}
	
	/// <summary>
	/// Handles the land stage.
	/// </summary>
	private void Land1Method()
	{
		UpdateInputHold();
		
		// Exactly one side held disables input; none or both re-enable it and restore speed.
		if (leftInputHeld ^ rightInputHeld)
		{
			if (isInputEnabled)
			{
				isInputEnabled = false;
			}
		}
		else
		{
			if (!isInputEnabled)
			{
				isInputEnabled = true;
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 2f));
			}
		}
		
		if (CGame.gameManager.helicopter.transform.localPosition.y < 10f)
		{
			SetState(eTutorialState.Land2);
			
			CGame.popupLayer.ShowTutorialGUI("Landing 2", "Touch both sides of the screen a few times\nto slow down before landing", 2, 2);
			StopAllCoroutines();
			StartCoroutine(LerpTimescale(0.001f, 0.75f));
			isInputEnabled = true;
		}
	}
	
	private void Land2Method()
	{
		UpdateInputHold();
		
		if (leftInputHeld && rightInputHeld)
		{
			isInputEnabled = true;
			
			if (!isLand2Tapped)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 2f));
			}
			isLand2Tapped = true;
		}
		else
		{
			isInputEnabled = false;
		}
		
		if (CGame.gameManager.helicopter.isLanded)
		{
			SetState(eTutorialState.TakeOff2);
			
			CGame.popupLayer.ShowTutorialGUI("Take Off Again", " ", 1, 1);
			isInputEnabled = true;
			
			CGame.gameManager.helicopter.rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
		}
	}
	
	private void TakeOff2Method()
	{
		UpdateInputHold();
		
		if (leftInputHeld && rightInputHeld)
		{
			isInputEnabled = true; 
		}
		else
		{
			isInputEnabled = false;
		}
		
		if (CGame.gameManager.helicopter.transform.localPosition.y > 2.5f)
		{
			SetState(eTutorialState.GoLeft);
			
			CGame.popupLayer.ShowTutorialGUI("Travel", "Touch and hold left side of the screen to go left", 1, 0);
			StopAllCoroutines();
			StartCoroutine(LerpTimescale(0f, 0.3f));
			isInputEnabled = false;
		}
	}
	
	/// <summary>
	/// Normal speed only while the left side alone is held, else time nearly freezes. A local z
	/// rotation between 30 and 200 degrees locks Y, records the altitude and starts GoLeft.
	/// </summary>
	private void TiltMethod()
	{
		UpdateInputHold();
		
		if (leftInputHeld && !rightInputHeld)
		{
			if (!isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 0.75f));
			}
			isInputEnabled = true;
		}
		else
		{
			if (isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(0.001f, 0.3f));
			}
			isInputEnabled = false;
		}
		
		if (CGame.gameManager.helicopter.transform.localEulerAngles.z > 30f && CGame.gameManager.helicopter.transform.localEulerAngles.z < 200f)
		{
			CGame.gameManager.helicopter.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
			SetState(eTutorialState.GoLeft);
			
			CGame.popupLayer.ShowTutorialGUI("Travel", "Touch and hold both sides of the screen to go left", 1, 1);
			StopAllCoroutines();
			StartCoroutine(LerpTimescale(0f, 0.3f));
			isInputEnabled = false;
			
			travelAltitude = CGame.gameManager.helicopter.transform.position.y;
		}
	}
	
	/// <summary>
	/// Same left-only gate as Tilt, but time stops fully; local x below -50 starts Restore.
	/// </summary>
	private void GoLeftMethod()
	{
		UpdateInputHold();
		
		if (leftInputHeld && !rightInputHeld)
		{
			if (!isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 1.3f));
			}
			isInputEnabled = true;
		}
		else
		{
			if (isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(0f, 0.3f));
			}
			isInputEnabled = false;
		}
		
		if (CGame.gameManager.helicopter.transform.localPosition.x < -50f)
		{
			SetState(eTutorialState.Restore);
		
			CGame.popupLayer.ShowTutorialGUI("Balance", "Hold right side of the screen for a brief of time to restore balance", 0, 1);
			isInputEnabled = false;
			StopAllCoroutines();
			StartCoroutine(LerpTimescale(0.0001f, 0.3f));
		}
	}
	
	private void RestoreMethod()
	{
		UpdateInputHold();
		
		if (!leftInputHeld && rightInputHeld)
		{
			if (!isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(1f, 0.75f));
			}
			isInputEnabled = true;
		}
		else
		{
			if (isInputEnabled)
			{
				StopAllCoroutines();
				StartCoroutine(LerpTimescale(0.001f, 0.3f));
			}
			isInputEnabled = false;
		}
		
		// localEulerAngles.z lies in 0–360, so a slight opposite tilt reads as e.g. 355 and passes
		// the over-260 test.
		if (CGame.gameManager.helicopter.transform.localEulerAngles.z < 10f || CGame.gameManager.helicopter.transform.localEulerAngles.z > 260f)
		{
			SetState(eTutorialState.PickUp);
			
			CGame.popupLayer.ShowTutorialGUI("Pickup", "Land near the soldiers to pick them up", 0, 0);
			
			StopAllCoroutines();
			StartCoroutine(WaitBeforPickupMethod());
			
			isInputEnabled = false;
		}
	}
	
	private IEnumerator WaitBeforPickupMethod()
	{
		yield return(StartCoroutine(LerpTimescale(0.001f, 0.65f)));
		
		// Scaled time: at scale 0.001 this 0.002 s wait lasts about 2 real seconds.
		yield return new WaitForSeconds(0.002f);
		
		isInputEnabled = true;
		
		float duration = 1f;
		float t = 0.0f;
		float from = Time.timeScale;
		float to = 1f;

		while (t < duration)
		{
			Time.timeScale = Mathf.Lerp(from, to, t / duration);

			Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
			yield return 0;
			t += Time.deltaTime * (1 / Time.timeScale);
		}
		Time.timeScale = to;

		Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
	}
	
	private void PickUpMethod()
	{
		UpdateInputHold();
		
		if (CGame.gameManager.onHeli == 4)
		{
			SetState(eTutorialState.Rescue);
		
			CGame.popupLayer.ShowTutorialGUI("Rescue", "Go back to the base to rescue the soldiers", 0, 0);
		}
	}
	
	/// <summary>
	/// Writes the played flag once, on the first frame saved equals 4; the handler keeps running
	/// afterwards.
	/// </summary>
	private bool saved = false;
	private void RescueMethod()
	{
		if (CGame.gameManager.saved == 4)
		{
			if (!saved)
			{	
				PlayerPrefs.SetInt( "TUTORIAL_PLAYED", 1 );
			}
			saved = true;
		}
	}
	#endregion
}
