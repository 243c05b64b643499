/*
 * Moves a rescuable soldier through states that other scripts set: running to the helicopter
 * (GoToHeli), riding in a seat (GrabSlot), running to a save point (BeSaved), and an optional
 * wave. Update applies every active flag each frame. Start snaps the soldier to the ground once,
 * then disables the component outside Convoj missions.
 */
using System;

using UnityEngine;


public class Soldier : MonoBehaviour {

	/// <summary>
	/// One shared timer for seat easing, the delay before waving, and wave length. Wave and BeSaved
	/// reset it.
	/// </summary>
	public float timer;
	private bool goToHeli;
	public float speed;
	private Vector3 lookTarget;
	private bool takePlace;
	private bool goToSave;
	private bool turnAround;

	public GameObject flare;

	private bool waver;
	private bool waveGoodBye;
	private float waveChance;

	private Transform tr;
	private Rigidbody rb;
	private Quaternion nR;
	private Transform trP;
	private CapsuleCollider cc;
	private Vector3 mHP;
	private Vector3 mTr;

	public AnimationClip[] animRunToHeli;
	public AnimationClip[] animIdle;
	public AnimationClip animRunToSave;
	public AnimationClip animWave;

	public bool isRambo;

	/// <summary>
	/// When set, Update snaps the soldier onto the ground below each frame, until the soldier takes
	/// a seat.
	/// </summary>
	private bool useFastPhys;

	void Awake() {
		this.enabled = true;
	}

	void Start () {
		tr = transform;
		rb = rigidbody;
		goToHeli = false;
		cc = gameObject.GetComponent<CapsuleCollider> ();

		// About one soldier in ten becomes a waver.
		this.waveChance = UnityEngine.Random.value;
		if(waveChance < 0.1f) {
			this.waver = true;
			Debug.Log("Waver");
		} else {
			this.waver = false;
		}

		// Forces one ground snap during Start by raising the flag, running Update once, and then
		// restoring the flag.
		bool currValue = this.useFastPhys;
		this.useFastPhys = true;
		this.Update();
		this.useFastPhys = currValue;

		// In other modes Update stops here for good, though the snap above has already run.
		if(CGame.gameManager.mission.Mode != Mission.eMissionMode.Convoj){
			this.enabled = false;
			return;
		}

		DisableIfNotVisible disableIfNotVisible = this.GetComponentInChildren<DisableIfNotVisible>();
		if(disableIfNotVisible != null)
		{
			GameObject.Destroy(disableIfNotVisible);
		}
	}
	
	void Update () {
		if(this.useFastPhys && !takePlace){
			RaycastHit hit;
			// The ray starts one unit above the soldier and reaches 10 units down, against layer 9
			// only.
			if(Physics.Raycast( new Ray( transform.position + Vector3.up, Vector3.down),
			                out hit, 10, 1 << 9))
			{
				transform.position = hit.point;
			}
		}

		if(goToHeli)
		{
			// Flattening Y keeps the look rotation to a turn around the vertical.
			mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0, CGame.gameManager.helicopter.transform.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			nR = Quaternion.LookRotation(mHP - mTr);

			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime * this.speed);
			tr.Translate(Vector3.forward * Time.deltaTime * this.speed * 1.5f);
		}

		if(waveGoodBye)
		{
			mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0, CGame.gameManager.helicopter.transform.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			nR = Quaternion.LookRotation(mHP - mTr);
			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime * 3);
			timer += Time.deltaTime;
			// A new threshold is drawn every frame, so the wave ends at a random time between 1
			// and 3 seconds.
			if(timer > UnityEngine.Random.Range(1f, 3f)) {
				this.Wave(false);
			}
		}

		if(takePlace)
		{
			if(!rigidbody.isKinematic)
				rigidbody.isKinematic = true;

			timer += Time.deltaTime;
			tr.position = Vector3.Lerp(tr.position, trP.position, Time.deltaTime*5);
			tr.rotation = Quaternion.Slerp(tr.rotation, trP.rotation, Time.deltaTime*5);
			// After 10 seconds the easing into the seat stops, but the soldier stays parented to
			// it.
			if(timer > 10)
				takePlace = false;
		}

		if(goToSave)
		{
			mHP = new Vector3(trP.position.x, 0, trP.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			nR = Quaternion.LookRotation(mHP - mTr);
			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime*0.7f * this.speed);
			tr.Translate(Vector3.forward * Time.deltaTime * this.speed);
			if(this.waver) {
				this.timer += Time.deltaTime;
				// Waving starts at a random time between 3 and 5 seconds into the run.
				if(this.timer > UnityEngine.Random.Range(3f, 5f)) {
					this.Wave(true);
				}
			}
		}
	}

	public void GoToHeli(bool i)
	{
		goToHeli = i;
		if(i)
		{
			// A random running clip is chosen on start, and a random idle clip on stop.
			animation.CrossFade(animRunToHeli[UnityEngine.Random.Range(0, animRunToHeli.Length)].name, 0.2f);
		}else{
			animation.CrossFade(animIdle[UnityEngine.Random.Range(0, animIdle.Length)].name, 0.2f);
		}
	}

	public void Wave(bool i)
	{
		// Switches between waving and running to the save point. Ending a wave clears waver, so a
		// soldier waves only once.
		this.waveGoodBye = i;
		this.goToSave = !i;
		this.timer = 0;
		if(i)
		{
			animation.CrossFade(this.animWave.name, 0.2f);
		}else{
			waver = false;
			animation.CrossFade(this.animRunToSave.name, 0.2f);
		}
	}

	public void GrabSlot(bool i, Transform t){
		// The double negation turns the Unity object test into a bool, which is true when a flare
		// exists.
		if(!!this.flare){
			this.flare.SetActive(false);
		}
		
		goToHeli = false;
		rigidbody.isKinematic = true;
		this.useFastPhys = false;
		this.cc.enabled = false;
		// Parenting to the slot makes the soldier move with the vehicle.
		tr.parent	= t;
		this.trP	= t;
		takePlace	= true;
		if(i)
		{
			animation.CrossFade("stand", 0.2f);
		}else{
			animation.CrossFade("sit", 0.2f);
		}
		// Collectors react only to the Soldier tag, so this tag stops the soldier from being
		// grabbed again.
		gameObject.tag = "Saved";
	}
	
	public void BeSaved(Transform t)
	{
		timer = 0;
		this.cc.enabled = true;
		takePlace = false;
		goToHeli = false;
		tr.parent = null;
		rigidbody.isKinematic = false;
		this.useFastPhys = false;
		goToSave = true;
		this.trP = t;

		DisableIfNotVisible disableIfNotVisible = this.GetComponentInChildren<DisableIfNotVisible>();
		Destroy( disableIfNotVisible );
		animation.CrossFade(this.animRunToSave.name, 0.2f);
	}

	public void SavedFromConvoy(){
		this.timer = 0;
	
		this.cc.enabled = true;
		this.takePlace = false;
		this.GoToHeli(true);
		this.tr.parent = null;
		this.rigidbody.isKinematic = false;
		// The Soldier tag lets a friendly collector pick this soldier up again.
		gameObject.tag = "Soldier";
	}
}
