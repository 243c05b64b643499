/*
 * Runs the second camera mode: in FixedUpdate during play, unless the mode is cam1, it places the
 * main camera behind the helicopter. The distance grows with speed, with height above ground and
 * with how long a target has been set. The rotation blends looking at the helicopter with a small
 * pull toward the target position, then adds altitude-based pitch and halves the yaw back toward
 * straight ahead. prevHeliPos, prevPos, prevAltitude and prevTMProt carry smoothing state from one
 * step to the next.
 */
using UnityEngine;

public class CameraManager1 : MonoBehaviour {
	private Transform target;
		
	private Camera mCamera;

	private Transform heli;
	private Vector3 prevHeliPos;
	private Vector3 prevPos;
	private float prevAltitude;
	private Vector3 lookAtTarget;
	/// <summary>
	/// Rises to 1 over two seconds while a target exists and falls back to 0 over two seconds after
	/// ResetTarget.
	/// </summary>
	private float targetComputeParam; //0 near target, 1 far away target
	private Quaternion prevTMProt;
	/// <summary>
	/// Kept after ResetTarget, so the camera keeps glancing there while targetComputeParam falls to
	/// 0.
	/// </summary>
	private Vector3 targetPos;

	public LayerMask groundLayer;

	public float minDistFromHeli = 1f;
	public float maxDistFromHeli = 11f;
	public float maxHeliSpeed = 1f;
	
	public float minAltitudeOffset = 3.5f;
	public float maxAltitudeOffset = -.5f;
	public float maxHeliAltitude = 12f;
	
	public float minXRotOffset = -2f;
	public float maxXRotOffset = 32f;
	public float xThreshold = 5f;
	public float xDir = 1f;

	public float maxTargetDistanceMultiplier = 5f;
	public float targetLookWeight = 0.1f;
	public float rotFollowMultiplier = 1f;

	// Use this for initialization
	private void Start () {
		mCamera = Camera.main;
		heli = CGame.gameManager.helicopter.transform;
		prevHeliPos = heli.position;
		// The first camera position starts 5 units behind the helicopter on z.
		prevPos = heli.position - Vector3.forward * 5f;
	}
	
	// Update is called once per frame
	private void FixedUpdate () {
		
		if (CGame.gameManager.camMode == GameManager.eCamMode.cam1 || heli == null) {
			return;
		}
		
		if (CGame.gameManager.State != GameManager.eState.inprogress) {
			return;
		}

		if (target) {
			targetComputeParam += Time.deltaTime * 0.5f;

			if (targetComputeParam > 1) { 
				targetComputeParam = 1;
			}

		} else {
			targetComputeParam -= Time.deltaTime * 0.5f;

			if (targetComputeParam < 0) { 
				targetComputeParam = 0;
			}
		}

		float heliAltitude = heli.position.y;
		
		//Calculate altitude
		RaycastHit hit;
		hit = new RaycastHit ();
		// Height is taken above the first ground hit within 300 units; with no hit it stays the
		// world y.
		if (Physics.Raycast (heli.position, Vector3.down, out hit, 300f, groundLayer)) {
			heliAltitude -= hit.point.y;
		}
		// Inside FixedUpdate, Time.deltaTime equals fixedDeltaTime, so every lerp here moves a
		// fixed fraction per physics step.
		heliAltitude = Mathf.Lerp(prevAltitude, heliAltitude, Time.deltaTime);
		prevAltitude = heliAltitude;
		
		// Calculate distance from heli
		float distanceFromHeli = Mathf.Lerp( this.minDistFromHeli, this.maxDistFromHeli, Mathf.Clamp01( (prevHeliPos - heli.position).magnitude / maxHeliSpeed));
		distanceFromHeli += Mathf.Lerp( this.minDistFromHeli, this.maxDistFromHeli, Mathf.Clamp01(heliAltitude / maxHeliAltitude));
		// For example, a still helicopter at height 6 gives 1 + Lerp(1, 11, 0.5) = 7; with a full
		// target factor it adds 5*1*6 = 30, for 37 units.
		distanceFromHeli += maxTargetDistanceMultiplier * targetComputeParam * heliAltitude;
		
		Vector3 finalPos = new Vector3();
		
		//Calculate X positions with threshold
		finalPos.x = heli.position.x + (prevHeliPos - heli.position).x * xThreshold;
		finalPos.x = Mathf.Lerp (prevPos.x, finalPos.x, Time.deltaTime * 3);
		
		//Calculate Y position
		finalPos.y = heli.position.y;
		
		//Calculate Z position
		finalPos.z = Mathf.Lerp(prevPos.z, heli.position.z - distanceFromHeli, Time.fixedDeltaTime);
		
		mCamera.transform.position = finalPos;
		// The camera is aimed twice from the same spot to capture both rotations; only the blend
		// below is kept.
		mCamera.transform.LookAt(heli);

		Quaternion toTestObject = mCamera.transform.rotation;
	
		mCamera.transform.LookAt(targetPos);
		Quaternion toTestTarget = mCamera.transform.rotation;

        // The target pull is at most targetLookWeight (10%) of the way from helicopter to target,
        // and the result eases in at rotFollowMultiplier per second.
        prevTMProt = Quaternion.Lerp(prevTMProt, Quaternion.Lerp(toTestObject, toTestTarget, targetComputeParam * targetLookWeight), Time.deltaTime * rotFollowMultiplier);
        mCamera.transform.rotation = prevTMProt;

		// Calculate Y position
		finalPos.y = heli.position.y + Mathf.Lerp(maxAltitudeOffset, minAltitudeOffset, Mathf.Clamp01(heliAltitude / maxHeliAltitude));
		mCamera.transform.position = finalPos;
		
		// Extra pitch goes from -2 degrees near the ground to 32 degrees at 12 units of height.
		mCamera.transform.Rotate ( Vector3.right, Mathf.Lerp(minXRotOffset, maxXRotOffset, Mathf.Clamp01(heliAltitude / maxHeliAltitude)) );
		
		Vector3 angle = mCamera.transform.eulerAngles;
		
		// Halves the yaw toward 0 in both directions. With xDir 1, a yaw of 340 turns 10 degrees
		// toward 350, and a yaw of 20 turns back by 10.
		if(angle.y > 180) 
		{
			mCamera.transform.Rotate(Vector3.up * xDir, (360f - angle.y) / 2f * Mathf.Abs(xDir));
		} 
		else 
		{
			mCamera.transform.Rotate(Vector3.up * -xDir, angle.y / 2f * Mathf.Abs(xDir));
		}

		// Stored last so the next step measures speed and smooths from this step's final values.
		prevHeliPos = heli.position;
		prevPos = finalPos;
	}


	public void SetHelicopterParams() {
		heli = CGame.gameManager.helicopter.transform;
	}
	
	public void SetTarget(Transform t) {
		if (t.CompareTag ("Saved")) {
			return;
		}
		if (t.CompareTag ("SavedCargo")) {
			return;
		}
		if (t.CompareTag ("Flare")) {
			return;
		}	

		// Same rule as CameraManager: a Soldier target gives way to a non-Soldier; otherwise the
		// first target stays. targetPos is captured only when the target changes.
		if (target) {		// old target exists
			if ( target.CompareTag("Soldier")) {
				if (!t.CompareTag("Soldier")) {
					target = t;
					targetPos = target.position;
				}
			}
		} else {
			target = t;
			targetPos = target.position;
		}
	}
	
	public void ResetTarget() {
		target = null;
	}
}
