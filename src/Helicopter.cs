/*
 * Runs a player helicopter every frame. Update reads the rigidbody speed and uses it to drive the
 * FMOD rotor sound and the rotor spin rates. It also eases pitch back toward level and raycasts
 * down to set altitude and ground dust. FixedUpdate adds a steady lift force. Collisions and
 * triggers take health from the shared game manager, and KillHeli ends the run when health reaches
 * zero or the helicopter touches a tank or jeep. Outside level 0, LateUpdate scales smoke to lost
 * health and checks achievement conditions, while InitVoices and DestroyVoices create and release
 * the sound instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;

public class Helicopter : MonoBehaviour 
{ 
	/// <summary>
	/// Picks the Info entry in Awake and the rotor sound event in InitVoices.
	/// </summary>
	public HelicopterInfo.eType Type;

	public Transform rotorMain;
	public Transform rotorSecondary;

	/// <summary>
	/// Refreshed from rigidbody speed at the start of every Update, then read by the sound, rotor
	/// spin, crash check and ground-impact damage.
	/// </summary>
	public float velocity;

	/// <summary>
	/// Distance to the ground from the last downward raycast that hit. It keeps its old value when
	/// the ray finds nothing within 300 units, and SafeZone reads it to decide when unloading may
	/// start.
	/// </summary>
	public float altitude;
	public float liftForce;
	public float torqueForce;
	public float maxRot;
	public float maxDeTorque;
	/// <summary>
	/// Set true on touching a Ground-tagged collider and false on leaving it, but only outside
	/// level 0.
	/// </summary>
	[HideInInspector]
	public bool isLanded = true;
	
	public GameObject playable;
	public GameObject destroyed;

	public SoldierCollector soldierCollector;

	public ParticleSystem dust;

	public ParticleSystem smoke;
	public ParticleSystem treeHit;
	/// <summary>
	/// A value of -1 means no timer is running. TreeHit sets it to 0, and CheckTreeHit then counts
	/// it up in seconds.
	/// </summary>
	private float _lastTreeHit = -1;

	/// <summary>
	/// Holds the dust colour from the inspector, so that Update can restore it over Ground-tagged
	/// surfaces after tinting it white elsewhere.
	/// </summary>
	private Color dustColor;
	public LayerMask groundLayer;

	public float maxHealth;

	public List<AwakeTrigger> awakeTriggers;

	private float extraLift;

	private bool asleep;

	Transform tr;

	Rigidbody r;
		
	bool isKilled;

	/// <summary>
	/// Scene index from Start. Level 0 turns off soldier collection, ground-contact damage,
	/// isLanded tracking and all LateUpdate checks.
	/// </summary>
	int levelN;

	public HelicopterInfo Info;
	
	FMOD.Studio.EventInstance rotorSound;
	FMOD.Studio.ParameterInstance rotorDistance;
	FMOD.Studio.ParameterInstance rotorSpeed;
	FMOD.Studio.ParameterInstance rotorReverb;

	/// <summary>
	/// Not serialized, so it is null when loaded; KillHeli checks for null before stopping its shot
	/// audio.
	/// </summary>
	[NonSerialized]
	public HeliWeapon weapon;

	public GameObject glass;

	private float cameraDistance;
	
	/// <summary>
	/// Runs before Start, so Info is ready for CheckRotation. It is null for a Type of None,
	/// because the table has no such entry.
	/// </summary>
	void Awake(){
		this.Info = HelicopterInfo.GetHelicopterInfo(this.Type);
	}

	void Start () 
	{
		// On slow devices the dust, smoke and tree-hit effect objects are deactivated and the
		// glass object is destroyed.
		if(CGame.IsSlowDevice()){
			this.dust.gameObject.SetActive(false);
			this.smoke.gameObject.SetActive(false);
			this.treeHit.gameObject.SetActive(false);
			Destroy(this.glass);
		}
		
		this.extraLift = 1;

		this.levelN = Application.loadedLevel;

		this.tr = this.transform;

		this.r = this.rigidbody;

		if(this.levelN != 0){
			this.soldierCollector.gameObject.SetActive(true);
		}else{
			this.soldierCollector.gameObject.SetActive(false);
		}

		this.isKilled = false;

		// Captured before Update starts overwriting startColor.
		this.dustColor = this.dust.startColor;

		InitVoices();
	}

	void Update()
	{
		velocity = this.r.velocity.magnitude;

		// Null when no event was found or after DestroyVoices; the parameter handles are checked
		// one by one.
		if (rotorSound != null) {
			FMOD.Studio._3D_ATTRIBUTES attributes = 
				FMOD.Studio.UnityUtil.to3DAttributes (this.gameObject);
			rotorSound.set3DAttributes(attributes);
				
			if(rotorSpeed != null){
				// Speed is scaled by 0.1 and clamped to 0..1, so 4 units/s sends 0.4 and anything
				// at or above 10 units/s sends 1.
				rotorSpeed.setValue( Mathf.Clamp(this.velocity * 0.1f, 0f, 1f) );
			}
			
			cameraDistance = Vector3.Distance (this.tr.position, Camera.main.transform.position);
			if(rotorDistance != null){
				// Camera distance is clamped to 0..20, so any distance beyond 20 sounds the same
				// as 20.
				rotorDistance.setValue (Mathf.Clamp (cameraDistance, 0f, 20f));
			}
		}
		
		// Reset Player Tilt (for slerping)
		this.transform.localEulerAngles = 
						new Vector3( Mathf.LerpAngle( this.tr.localEulerAngles.x, 0, Time.deltaTime), 
		             				 this.tr.localEulerAngles.y,
		            				 this.tr.localEulerAngles.z);

		
		// Both rotors turn at 1000 + 100 × velocity degrees per second in opposite directions. At
		// 5 units/s that is 1500 degrees per second, and at rest it is 1000.
		this.rotorMain.Rotate(Vector3.up * ((Time.deltaTime) * ((this.velocity) * 100f + 1000f)));
		this.rotorSecondary.Rotate(Vector3.up * ((Time.deltaTime) * ((-this.velocity) * 100f - 1000f)));
		
		// Kill the Heli if it stops falling (when it's crushed)
		if(this.velocity <= 0.1f && Vector3.Dot(this.tr.up, Vector3.up) < 0.5f)
			this.KillHeli(GameManager.eDeathType.crash);
		
		RaycastHit hit = new RaycastHit();
		// Casts straight down for up to 300 units, against groundLayer only.
		if(Physics.Raycast( this.tr.position, -Vector3.up, out hit, 300f, this.groundLayer)) 
		{
			this.altitude = hit.distance;

			if(this.altitude < 8)
			{
				this.dust.enableEmission = true;
				// Emission falls linearly with height: 150 at zero, 150 − 18.5 × 4 = 76 at 4
				// units, and just above 2 near the 8-unit cutoff.
				this.dust.emissionRate = ((150) - (18.5f * this.altitude));
			}
			else
				this.dust.enableEmission = false;
			
			this.dust.transform.position = hit.point;
			// Gives the emitter a fixed world orientation, so tilting the helicopter does not tilt
			// the dust.
			this.dust.transform.eulerAngles = new Vector3(270, 0, 0);
			
			if(hit.transform.gameObject.tag == "Ground") {
				this.dust.startColor = dustColor;
			}
			else {
				this.dust.startColor = new Color(1, 1, 1, 1);
			}

		}
	}

	/// <summary>
	/// The lift acts along the helicopter's local up axis, so tilting the body turns part of it
	/// into sideways thrust.
	/// </summary>
	void FixedUpdate()
	{

		// Add lift force in CONSTANT mode, for a smoother behaviour
		this.r.AddRelativeForce(Vector3.up * 0.5f * this.liftForce, ForceMode.Force);
	}


	void LateUpdate()
	{
		if(levelN != 0){
			// Damage runs from 0 at full life to 1 at none; a LifeRatio of 0.25 gives smoke size
			// 0.75 and a rate of 15.
			float damage = 1f - CGame.gameManager.LifeRatio();
			smoke.startSize = damage;
			smoke.emissionRate = damage * 20;
			CheckRotation();
			CheckTreeHit();
			CheckBuddha();
		}
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "Ground" && this.levelN != 0)
		{
			// Only impacts faster than 3 units/s hurt, and they cost 2 × v². At 5 units/s that is
			// 50 health.
			if(this.velocity > 3f){
				CGame.gameManager.AddHealth(-velocity*velocity * 2);
			}
			
			// Health is checked on every ground contact, so a soft landing also ends the run if
			// health is already at zero.
			if (CGame.gameManager.health <= 0f)
				this.KillHeli(GameManager.eDeathType.crash);

			this.isLanded = true;
		}
		else if(other.gameObject.tag == "Tank")
		{
			this.KillHeli(GameManager.eDeathType.collideWithTank);
		}
		else if(other.gameObject.tag == "Jeep")
		{
			this.KillHeli(GameManager.eDeathType.collideWithJeep);
		}
		else if(other.gameObject.tag == "Projectile")
		{
			// Subtracts the projectile's damage; enemy rockets get no bullet-hit sound.
			Ammo ammo = other.gameObject.GetComponent<Ammo>();
			CGame.gameManager.AddHealth(-ammo.damage);
			
			if(ammo.type != WeaponInfo.eType.Enemy_Rocket)
				SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.BulletHit, this.tr.position);

			if (CGame.gameManager.health <= 0)
				this.KillHeli(GameManager.eDeathType.shotDown);
		}
	}
	
	void OnCollisionExit(Collision other)
	{
		if(other.gameObject.tag == "Ground" && this.levelN != 0)
		{
			this.isLanded = false;
		}
	}

	/// <summary>
	/// Projectiles with trigger colliders get the same damage and sound handling as solid ones.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Projectile")
		{
			Ammo ammo = other.gameObject.GetComponent<Ammo>();
			CGame.gameManager.AddHealth(-ammo.damage);
			
			if(ammo.type != WeaponInfo.eType.Enemy_Rocket)
				SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.BulletHit, this.tr.position);

			if (CGame.gameManager.health <= 0)
				this.KillHeli(GameManager.eDeathType.shotDown);
		}
	}

	/// <summary>
	/// Deactivating the object, as KillHeli does, stops and releases the rotor sound.
	/// </summary>
	void OnDisable() {
		DestroyVoices();
	}

	void KillHeli(GameManager.eDeathType deathType)
	{
		// Acts once per life, only while the game is in progress, and never while infiniteLives is
		// set. When those conditions fail, zero health leaves the helicopter flying.
		if(!this.isKilled && CGame.gameManager.State == GameManager.eState.inprogress && !GameManager.infiniteLives)
		{
			// The wreck is detached before this object is deactivated, so it stays active in the
			// scene.
			this.destroyed.transform.parent = null;
			this.destroyed.SetActive(true);

			if(this.weapon != null){
				this.weapon.StopAudioShoot();
			}

			SoundManager.Instance.PlayExplosion(this.tr, 5);
			CGame.gameManager.deathType = deathType;
			CGame.gameManager.ChangeState(GameManager.eState.failed);

			this.isKilled = true;
			this.tr.eulerAngles = Vector3.zero;
			this.gameObject.SetActive(false);

		}	
	}

	/// <summary>
	/// A positive amount heals and a negative one damages; deathType is recorded only if this call
	/// brings health to zero.
	/// </summary>
	public void AddHealth(float extraHealth, GameManager.eDeathType deathType)
	{
		CGame.gameManager.AddHealth(extraHealth);
		if (CGame.gameManager.health <= 0f)
			this.KillHeli(deathType);
	}

	public void TreeHit()
	{
		// Each tree hit restarts the timer at zero, so the achievement needs five seconds after
		// the latest hit.
		_lastTreeHit = 0;
		treeHit.Play();
	}


	public void SetAwakeTriggersEnabled(bool enabled)
	{
		if(awakeTriggers != null)
		{
			foreach(AwakeTrigger trigger in awakeTriggers)
			{
				trigger.gameObject.SetActive(enabled);
			}
		}
	}

	
	/// <summary>
	/// Does nothing if an instance already exists. Huey, Scout and Chinook each get their own
	/// event, and any other type falls back to Chopper_01. The parameters are looked up by name,
	/// and reverb is set at once.
	/// </summary>
	public void InitVoices(){
		if (this.rotorSound == null) {
			switch (Type) {
			case HelicopterInfo.eType.Scout:
				this.rotorSound = SoundManager.Instance.GetEvent (SoundManager.eSoundType.Chopper_01);
				break;
			case HelicopterInfo.eType.Huey:
				this.rotorSound = SoundManager.Instance.GetEvent (SoundManager.eSoundType.Chopper_02);
				break;
			case HelicopterInfo.eType.Chinook:
				this.rotorSound = SoundManager.Instance.GetEvent (SoundManager.eSoundType.Chopper_03);
				break;
			default:
				this.rotorSound = SoundManager.Instance.GetEvent (SoundManager.eSoundType.Chopper_01);
				break;
			}

			if (this.rotorSound != null) {
				this.rotorSound.start ();
				this.rotorSound.getParameter ("speed", out this.rotorSpeed);
				this.rotorSound.getParameter ("Distance", out this.rotorDistance);
				this.rotorSound.getParameter ("Reverb", out this.rotorReverb);
				UpdateRotorReverb ();
			}
		}
	}
	
	/// <summary>
	/// Stops at once, releases, and clears every handle, so Update skips sound work and a later
	/// InitVoices builds a fresh instance.
	/// </summary>
	public void DestroyVoices(){
		if (this.rotorSound != null) {
			this.rotorSound.stop( FMOD.Studio.STOP_MODE.IMMEDIATE);
			this.rotorSound.release();
			this.rotorSound = null;
			this.rotorSpeed = null;
			this.rotorDistance = null;
			this.rotorReverb = null;
		}
	}
	
	private bool buddhaChecked;

	/// <summary>
	/// buddhaChecked latches, so the achievement is reported at most once per component: in level 6
	/// past x = 60, or in level 12 past x = 180.
	/// </summary>
	public void CheckBuddha(){
		if(CGame.gameManager.State == GameManager.eState.inprogress && !buddhaChecked){
			if((levelN == 6 && this.transform.position.x >= 60)
			  	|| (levelN == 12 && this.transform.position.x >= 180)){
				buddhaChecked = true;
				PluginManager.social.ReportAchievement(eAchievement.buddha, 100f);
			}
		}
	}

	/// <summary>
	/// Reports the achievement when the timer passes 5 seconds in progress, then returns to -1
	/// until the next TreeHit.
	/// </summary>
	private void CheckTreeHit(){
		if(CGame.gameManager.State == GameManager.eState.inprogress && _lastTreeHit >= 0){
			_lastTreeHit += Time.deltaTime;
			if(_lastTreeHit > 5)
			{
				_lastTreeHit = -1;
				PluginManager.social.ReportAchievement(eAchievement.jungle_pilot, 100f);
			}
		}
	}

	/// <summary>
	/// rotateCounter counts finished rolls. actualRotation is the roll quadrant state (0, 90, 180
	/// or 270), and justTurned marks the frame a roll finishes.
	/// </summary>
	private int rotateCounter;
	private int actualRotation;
	private Vector3 actualEulerAngle = Vector3.zero;
	private bool justTurned;

	/// <summary>
	/// Tracks Scout rolls through the z Euler angle. For example, z going 100, 200, 300, then 30
	/// moves the state 0→90→180→270→0, and the last step counts one roll. Going straight from the
	/// 90 state into 270–360 also counts one.
	/// </summary>
	private void CheckRotation(){
		justTurned = false;
		if(CGame.gameManager.State == GameManager.eState.inprogress && 
		   Info.Type == HelicopterInfo.eType.Scout){
			actualEulerAngle = this.tr.eulerAngles;
			
			switch(actualRotation){
				case 0:
					if(actualEulerAngle.z > 90 && actualEulerAngle.z < 180){
						actualRotation = 90;
					}
					if(actualEulerAngle.z > 180 && actualEulerAngle.z < 270){
						actualRotation = 270;
					}
					break;
				
				case 90:
					if(actualEulerAngle.z > 180 && actualEulerAngle.z < 270){
						actualRotation = 180;
					}
					if(actualEulerAngle.z > 270 && actualEulerAngle.z < 360){
						rotateCounter ++;
						actualRotation = 0;
						justTurned = true;
					}
					break;
				
				case 180:
					if(actualEulerAngle.z > 270 && actualEulerAngle.z < 360){
						actualRotation = 270;
					}
					if(actualEulerAngle.z > 0 && actualEulerAngle.z < 90){
						actualRotation = 90;
					}
					break;
				
				case 270:
					if(actualEulerAngle.z > 0 && actualEulerAngle.z < 90){
						rotateCounter ++;
						actualRotation = 0;
						justTurned = true;
					}
					if(actualEulerAngle.z > 90 && actualEulerAngle.z < 180){
						actualRotation = 180;
					}
					break;
			}
			
			if(justTurned){
				// Equality means this fires only on the second roll; the full-cabin achievement is
				// reported on every roll.
				if(rotateCounter == 2){
					PluginManager.social.ReportAchievement(eAchievement.scout_spinning, 100f);
				}
				if(this.soldierCollector != null && this.soldierCollector.isFull){
					PluginManager.social.ReportAchievement(eAchievement.scout_spinning_full, 100f);
				}
			}
		}
	}

	/// <summary>
	/// Sends 1 inside a cave and 0 otherwise, including when no game manager exists yet.
	/// </summary>
	public void UpdateRotorReverb() {
		if (this.rotorReverb != null) {
			this.rotorReverb.setValue( CGame.gameManager != null && CGame.gameManager.isInCave ? 1:0 );
		}
	}
	
}
