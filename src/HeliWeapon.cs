/*
 * Runs an automatic helicopter gun turret. Its sphere trigger, sized to fireDistance, locks onto
 * the first Tank, Jeep, Convoy or Cage that stays inside. Update turns the turret toward that
 * target and fires when it is pitched past 10 degrees, the fire interval has passed, and a ray
 * finds nothing on layer 9 in between. Each shot activates the first child of ammoBox and flashes
 * the muzzle. M60 and Minigun use a looping FMOD shot event that is created or released to follow
 * the voice setting. Rockets play one-shot sounds. WeaponInfo holds a static table of weapon
 * stats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;

public class HeliWeapon : MonoBehaviour
{
    public WeaponInfo.eType Type;

    public GameObject ammo;
    public Transform ammoBox;
    public float rateOfFire;
    public float fireDistance;
    public float fireCone;
    public Transform target;
    public Transform muzzleMesh;
    public bool attacking;

    Transform tr;
    GameObject gO;
    float timer;
    float rotSpeed;
    bool firstShot;
    bool secondShot;

    public WeaponInfo Info;

    FMOD.Studio.EventInstance audio_shoot = null;
    FMOD.Studio.ParameterInstance audio_shoot_distance = null;
    FMOD.Studio.ParameterInstance audio_shoot_reverb = null;
    float cameraDistance;

	Ray ray;

	
	void Awake()
	{
		// Info is taken from the static table for Type and is null for types that have no entry.
		Info = WeaponInfo.GetWeaponInfo(Type);
	}

    void Start()
    {
		SphereCollider sC = gameObject.GetComponent<SphereCollider>();
		sC.radius = fireDistance;
        tr = transform;
        gO = gameObject;
        // Turns shots per second into seconds between shots, so 10 becomes 0.1. From here on the
        // field holds the interval.
        rateOfFire = 1f / rateOfFire;
        timer = Time.time;
        firstShot = true;

        muzzleMesh.renderer.enabled = false;
        // Sets the rest pose that Update eases back to when not attacking.
        tr.localEulerAngles = new Vector3(0, 180, 180);

        InitVoices();
        StopAudioShoot();
    }

	void Update()
    {
        if (attacking)
        {
            // Turn speed grows with engagement time and stays between 2 and 20; not attacking
            // resets it to 2.
            rotSpeed += Time.deltaTime;
            rotSpeed = Mathf.Clamp(rotSpeed, 2, 20);
			if (tr.localEulerAngles.x > 10f && ((Time.time > (timer + rateOfFire))))
			{
				ray = new Ray (transform.position, target.transform.position - transform.position);
				// The ray stops one unit short of the target and tests only layer 9, so only an
				// object on that layer in between blocks the shot.
				if (!Physics.Raycast(ray, Vector3.Distance(target.transform.position, transform.position) - 1, 1 << 9))
				{
					Shoot();               
				}
			}
            // Aims with a downward up vector, in keeping with the rest pose rolled 180 degrees.
            tr.rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(target.position - tr.position, -Vector3.up), Time.deltaTime * rotSpeed);
            // ClampAngle limits the pitch to 0 to 80 degrees.
            tr.localEulerAngles = new Vector3(ClampAngle(tr.localEulerAngles.x, 0.0f, 80.0f), tr.localEulerAngles.y, tr.localEulerAngles.z);
        }
        else
        {
            rotSpeed = 2f;
            tr.localEulerAngles = Vector3.Slerp(tr.localEulerAngles, new Vector3(0, 180, 180), Time.deltaTime * 10);
        }

        // Voices are created or released each frame to follow the user's voice setting.
        if( User.IsVoiceEnabled )
        {
            if( audio_shoot == null )
                InitVoices();
        }
        else 
        {
            if( audio_shoot != null )
                DestroyVoices();
        }
        
        if( audio_shoot != null )
        {
            FMOD.Studio._3D_ATTRIBUTES attr = FMOD.Studio.UnityUtil.to3DAttributes( gameObject );
            audio_shoot.set3DAttributes( attr );
        }

        if( audio_shoot_distance != null )
        {
            cameraDistance = Vector3.Distance( tr.position, Camera.main.transform.position ); 
            // The Distance parameter gets the camera distance, capped at 20.
            audio_shoot_distance.setValue( Mathf.Clamp( cameraDistance , 0.0f, 20.0f ) );
        }
    }

	void OnTriggerStay(Collider other)
    {
		if(other.gameObject.tag == "Tank" || other.gameObject.tag == "Jeep" || other.gameObject.tag == "Convoy" || other.gameObject.tag == "Cage")
        {
			// A target is kept until an exit or KillConfirm clears it, so other enemies in range
			// are ignored.
			if(target == null)
            {
				target = other.transform;
				attacking = true;
			}
		}
	}

	void OnTriggerExit(Collider other)
    {
		if(other.gameObject.tag == "Tank" || other.gameObject.tag == "Jeep" || other.gameObject.tag == "Convoy" || other.gameObject.tag == "Cage")
        {
			attacking = false;
            target = null;
            firstShot = true;
            StopAudioShoot();
        }
	}
	
	/// <summary>
	/// The first call after locking on does not fire. It pushes timer 0.1 s ahead and arms
	/// secondShot, so with a 0.1 s interval the first round leaves about 0.2 s later.
	/// </summary>
	void Shoot()
    {
        if (firstShot)
        {
            firstShot = false;
            timer = Time.time + 0.1f;
            secondShot = true;
            return;
        }
        
        if (Type == WeaponInfo.eType.Rocket)
        {
            // Rockets play a one-shot sound only when a round remains in ammoBox.
            if (ammoBox.childCount > 0)
                SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.Rocket_Shoot, tr.position);
        }
        else 
        {
            // Guns start the looping sound once per engagement, on the first shot that fires,
            // after stopping any earlier play.
            if (secondShot)
            {
                secondShot = false;
                
                if( attacking && audio_shoot != null )
                {
                    StopAudioShoot();
                    if( User.IsVoiceEnabled )
                        audio_shoot.start();
                }
            }
        }

        int ammoCount = ammoBox.childCount;
        if (ammoCount > 0)
        {
            // The round fired is ammoBox's first child, turned by random x and y angles within
            // plus or minus fireCone degrees.
            ammo = ammoBox.GetChild(0).gameObject;
            ammo.transform.localEulerAngles = new Vector3(Random.Range(-fireCone, fireCone), Random.Range(-fireCone, fireCone), 0);
            ammo.SetActive(true);
            timer = Time.time;
            StartCoroutine(Muzzle());
        }
	}

	/// <summary>
	/// Shows the muzzle mesh for 0.05 s with a random roll between 0 and 90 degrees.
	/// </summary>
	IEnumerator Muzzle()
	{
		muzzleMesh.localEulerAngles = new Vector3(muzzleMesh.localEulerAngles.x, muzzleMesh.localEulerAngles.y, Random.Range(0, 90f));
		muzzleMesh.renderer.enabled = true;
		yield return new WaitForSeconds(0.05f);
		muzzleMesh.renderer.enabled = false;
	}

	/// <summary>
	/// Angles below 90 or above 270 are made signed before clamping: 350 becomes -10, clamps to 0
	/// and returns 0. Angles from 90 to 270 are clamped directly, so 200 becomes 80. Negative
	/// results are shifted back into 0 to 360.
	/// </summary>
	float ClampAngle(float angle, float min, float max)
    {
		if(angle < 90 || angle > 270)
        {
			if(angle > 180f)
            {
				angle -= 360f;
			}  
			if(max > 180f)
            {
				max -= 360f;
			}
			if(min > 180f)
            {
				min -= 360f;
			}
		}
		angle = Mathf.Clamp(angle, min, max);
		if(angle < 0f)
        {
			angle += 360f;
		}
		return angle;
    }
    
    /// <summary>
    /// Same reset as leaving the trigger, plus both cameras drop their target.
    /// </summary>
    public void KillConfirm()
    {
        attacking = false;
        target = null;
        firstShot = true;
        StopAudioShoot();
        
        CGame.cameraManager.ResetTarget();
        CGame.cameraManager1.ResetTarget();
    }
    
    public void StopAudioShoot()
    {
        if( audio_shoot != null )
            audio_shoot.stop( FMOD.Studio.STOP_MODE.IMMEDIATE );
    }
    
    void OnDisable()
    {
        DestroyVoices();
    }

    /// <summary>
    /// Sets Reverb to 1 while the game manager reports being in a cave, otherwise to 0.
    /// </summary>
    public void UpdateShootReverb()
    {
        if (audio_shoot_reverb != null)
            audio_shoot_reverb.setValue( (CGame.gameManager != null && CGame.gameManager.isInCave) ? 1 : 0);
    }

    private void InitVoices()
    {
        // Only M60 and Minigun get an event. For other types audio_shoot stays null, so Update
        // calls this again each frame while voice is enabled.
        switch( Type )
        {
            case WeaponInfo.eType.M60:
                audio_shoot = SoundManager.Instance.GetEvent( SoundManager.eSoundType.M60_Shoot );

                break;

            case WeaponInfo.eType.Minigun:
                audio_shoot = SoundManager.Instance.GetEvent( SoundManager.eSoundType.Minigun_Shoot );
                break;
        }

        if( audio_shoot != null )
        {
            audio_shoot.getParameter( "Distance", out audio_shoot_distance );
            audio_shoot.getParameter( "Reverb", out audio_shoot_reverb );
            this.UpdateShootReverb();
        }
    }

    /// <summary>
    /// Clearing the parameter handles makes Update skip the distance update until voices are
    /// created again.
    /// </summary>
    private void DestroyVoices()
    {
        if( audio_shoot != null )
        {
            StopAudioShoot();
            audio_shoot.release();
            audio_shoot = null;
            audio_shoot_distance = null;
            audio_shoot_reverb = null;
        }
    }
}

public class WeaponInfo
{
    public enum eType
    {
        None,
        M60,
        Rocket,
        Minigun,
        Enemy_Shot,
        Enemy_Rocket
    }

    
    public eType Type;
    public string Name;
    public float FireRate;
    public float Damage;
    public float AOE;   //area of effect
    public float Accuracy;
    public int UnlockLevel;


    public WeaponInfo(eType type, string name, float firerate, float damage, float aoe, float accuracy, int unlocklevel)
    {
        this.Type = type;
        this.Name = name;
        this.FireRate = firerate;
        this.Damage = damage;
        this.AOE = aoe;
        this.Accuracy = accuracy;
        this.UnlockLevel = unlocklevel;
    }

    /// <summary>
    /// Built on first access to WeaponInfos and shared by every lookup after that.
    /// </summary>
    static List<WeaponInfo> _weaponInfos = null;
    public static List<WeaponInfo> WeaponInfos
    {
        get
        {
            if (_weaponInfos == null)
            {
                _weaponInfos = new List<WeaponInfo>();

                _weaponInfos.Add( new WeaponInfo(eType.M60, "M2", 1, 10, 0, 1, 2));
                _weaponInfos.Add( new WeaponInfo(eType.Minigun, "Minigun", 1.5f, 20, 0, 0.5f, 6));
                _weaponInfos.Add( new WeaponInfo(eType.Rocket, "Rocket", 0.1f, 200, 1, 2, 14));
            }

            return _weaponInfos;

        }
    }

    /// <summary>
    /// Returns the first entry whose level matches, else null: 6 gives Minigun and 3 gives null.
    /// </summary>
    public static WeaponInfo GetWeaponInfoByUnlockLevel(int level)
    {
        foreach (WeaponInfo info in WeaponInfos)
        {
            if (info.UnlockLevel == level)
                return info;
        }
        return null;
    }

    public static WeaponInfo GetWeaponInfo( eType type )
    {
        foreach( WeaponInfo info in WeaponInfos )
        {
            if( info.Type == type )
                return info;
        }

        return null;
    }


}
