/*
 * Moves the main camera after the helicopter in FixedUpdate while camera mode cam1 is active
 * outside the main menu. During play it blends a point ahead of the helicopter, based on its
 * velocity, with a smoothed focus: the current target if set, otherwise the ground under the
 * helicopter. It then sets depth from distance and elevation, and eases pitch and yaw. SetTarget
 * keeps one focus and lets a non-Soldier target replace a Soldier.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	public Transform target;
	public LayerMask groundLayer;
	public float distance;
	public float elevation;

	private Camera mCamera;

	private Vector3 hV;
	private Rigidbody hR;
	private Transform hT;
	private Vector3 tP;
	private Vector3 hV2;
	private Vector3 currentPos;

	private float extraZoom;

	// Use this for initialization
	private void Start () {
		mCamera = Camera.main;
		// Reads the helicopter from CGame.gameManager, which CGame.Awake fills before any Start
		// runs.
		SetHelicopterParams ();
		distance = 1f;
		elevation = 6;
		extraZoom = 0;
	}
	
	// Update is called once per frame
	private void FixedUpdate () {

		if (CGame.gameManager.camMode == GameManager.eCamMode.cam2 || CGame.gameManager.State == GameManager.eState.mainmenu) {
			return;
		}

		if (hT != null) {
			
			if (CGame.gameManager.State == GameManager.eState.inprogress) {

				//Calculate target position
				hV = hR.velocity;
				// Elevation eases toward the game manager's altitude and later bounds the camera
				// depth and pitch.
				this.elevation = Mathf.Lerp (this.elevation, CGame.gameManager.altitude, Time.fixedDeltaTime);

				//Rotate camera to heli direction
				mCamera.transform.eulerAngles = new Vector3 (
					mCamera.transform.eulerAngles.x,
					Mathf.LerpAngle (mCamera.transform.eulerAngles.y, hV.x, Time.fixedDeltaTime * 1f),
					mCamera.transform.eulerAngles.z);

				hV2 = hV;
				hV += hT.position;
				// hV becomes the point one second ahead at the current velocity, flattened to z =
				// 0.
				hV.z = 0;
				
				if (target) {
					
					tP = Vector3.Lerp (tP, target.position, Time.fixedDeltaTime * 2f);
					
					// The look point is 30% of the way from the ahead point to the smoothed
					// target, and the camera moves toward it at fixedDeltaTime per step.
					mCamera.transform.position = Vector3.Lerp (mCamera.transform.position,
																Vector3.Lerp (hV, tP, 0.3f),
																Time.fixedDeltaTime * 1f);
					
				} else {
					RaycastHit hit;
					hit = new RaycastHit ();
					// With no target, the focus is the ground hit within 15 units below the
					// helicopter; with no hit, it is a point 15 units straight down.
					if (Physics.Raycast (hT.position, -Vector3.up, out hit, 15f, groundLayer)) {
						tP = Vector3.Lerp (tP, hit.point, Time.fixedDeltaTime);
						mCamera.transform.position = Vector3.Lerp (mCamera.transform.position,
																	Vector3.Lerp (hV, tP, 0.2f),
																	Time.fixedDeltaTime * 1f);
						
					} else {
						tP = Vector3.Lerp (tP, hT.position - Vector3.up * 15f, Time.fixedDeltaTime);
						mCamera.transform.position = Vector3.Lerp (mCamera.transform.position,
																	Vector3.Lerp (hV, tP, 0.2f),
																	Time.fixedDeltaTime * 1f);
						
					}
				}
				
				// Distance eases toward the gap between the helicopter and the focus and stays
				// within 0 to 15.
				distance = Mathf.Clamp (Mathf.Lerp (distance, Vector3.Distance (hT.position, tP), Time.fixedDeltaTime), 0f, 15);
				
				// Move camera 5 meters more far away if heli is low
				if (mCamera.transform.position.y < -1f) {
					extraZoom = Mathf.Lerp (extraZoom, -5f, Time.fixedDeltaTime);
				} else {
					extraZoom = Mathf.Lerp (extraZoom, 0f, Time.fixedDeltaTime);
				}
				
				mCamera.transform.position += new Vector3 (
					0f,
					distance * 0.005f,
					0f
				);
				
				// Depth is -distance - 4, bounded between -2*elevation and 0, plus extraZoom. For
				// example, distance 3 and elevation 6 give -7, within [-12, 0]; distance 10 gives
				// -14, clamped to -12.
				mCamera.transform.position = new Vector3 (
					mCamera.transform.position.x,
					mCamera.transform.position.y,
					Mathf.Clamp (-distance - 4f, -this.elevation * 2f, 0f) + extraZoom);
				
				mCamera.transform.localEulerAngles = new Vector3 (
					Mathf.LerpAngle (mCamera.transform.eulerAngles.x, Mathf.Clamp (-(hV.y * 0.1f) + this.elevation, 10f, 15f), Time.fixedDeltaTime * 1f),
					Mathf.LerpAngle (mCamera.transform.localEulerAngles.y, hV2.x * 2f, Time.fixedDeltaTime),
					mCamera.transform.localEulerAngles.z
				);
			} else {
				// Outside play, the camera drifts toward a point 1 unit above and 5 units behind
				// the helicopter.
				mCamera.transform.position = Vector3.Lerp (mCamera.transform.position, hT.position + new Vector3(0,1f,-5f), Time.fixedDeltaTime * 1f);
			}
		}
	}

	public void SetHelicopterParams() {
		hT = CGame.gameManager.helicopter.transform;
		hR = CGame.gameManager.helicopter.rigidbody;
		hV = hR.velocity;
	}

	public void SetTarget(Transform t) {
		// Saved, SavedCargo and Flare objects never become the focus.
		if (t.CompareTag ("Saved")) {
			return;
		}
		if (t.CompareTag ("SavedCargo")) {
			return;
		}
		if (t.CompareTag ("Flare")) {
			return;
		}
		// An existing target is replaced only when it is a Soldier and the new one is not; any
		// other pair keeps the old target.
		if (target) {		// old target exists
			if ( target.CompareTag("Soldier")) {
				if (!t.CompareTag("Soldier")) {
					target = t;
				}
			}
		} else {
			target = t;
		}
	}

	public void ResetTarget() {
		target = null;
	}
}
