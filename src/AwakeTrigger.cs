/*
 * Sets up a trigger volume that makes nearby objects react according to its awakeType, chosen by
 * the other collider's tag. In Soldiers mode, soldiers entering head to the helicopter and
 * entering flares are shot. In Enemies mode, tanks, jeeps and convoys inside start attacking the
 * helicopter. In CameraTarget mode, the body inside becomes the target of both camera managers.
 * Leaving the volume undoes each effect.
 */
using UnityEngine;

public class AwakeTrigger : MonoBehaviour
{
    /// <summary>
    /// Only the branches for this one mode run in every callback, so a single trigger performs one
    /// kind of reaction.
    /// </summary>
    public tType awakeType;

    void Start()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // Soldiers mode reacts only on entry and exit; the other two modes react in OnTriggerStay
        // instead.
        if (awakeType == tType.Soldiers)
        {
            if (other.gameObject.tag == "Soldier")
            {
                // The component is used straight away, so any object tagged Soldier needs a
                // Soldier component.
                Soldier sScript = other.GetComponent<Soldier>();
                sScript.GoToHeli(true);
            }
            else if(other.gameObject.tag == "Flare")
            {
                SoldierFlare flareScript = other.GetComponent<SoldierFlare>();
                flareScript.Shoot();
            }
        }
    }

    /// <summary>
    /// Runs on every physics step while a collider stays inside, so SetTarget and the AttackHeli
    /// coroutines are requested again and again, not once.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (awakeType == tType.CameraTarget)
        {
            // Objects tagged Flare or Saved are skipped, so the cameras never follow them.
            if ((!other.CompareTag("Flare")) && (!other.CompareTag("Saved")))
            {
                // Both camera managers get the same target, so both views follow one object.
                CGame.cameraManager.SetTarget(other.transform);
                CGame.cameraManager1.SetTarget(other.transform);
            }
        }
        if (awakeType == tType.Enemies)
        {
            if (other.gameObject.tag == "Tank")
            {
                TankController tScript = other.GetComponent<TankController>();
                // AttackHeli is only started when the tagged object has the matching controller
                // component.
                if (tScript)
                {
                    StartCoroutine(tScript.AttackHeli(true));
                }
            }
            else if (other.gameObject.tag == "Jeep")
            {
                JeepController jScript = other.GetComponent<JeepController>();
                if (jScript)
                {
                    StartCoroutine(jScript.AttackHeli(true));
                }
            }
            else if (other.gameObject.tag == "Convoy")
            {
                JeepConvoy jcScript = other.GetComponent<JeepConvoy>();
                if (jcScript)
                {
                    StartCoroutine(jcScript.AttackHeli(true));
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Passing false to GoToHeli and AttackHeli reverses what entry or stay started with true.
        if (awakeType == tType.Soldiers)
        {
            if (other.gameObject.tag == "Soldier")
            {
                Soldier sScript = other.GetComponent<Soldier>();
                sScript.GoToHeli(false);
            }
        }
        else if (awakeType == tType.Enemies)
        {
            if (other.gameObject.tag == "Tank")
            {
                TankController tScript = other.GetComponent<TankController>();
                StartCoroutine(tScript.AttackHeli(false));
            }
            else if (other.gameObject.tag == "Jeep")
            {
                JeepController jScript = other.GetComponent<JeepController>();
                StartCoroutine(jScript.AttackHeli(false));
            }
            else if (other.gameObject.tag == "Convoy")
            {
                JeepConvoy jcScript = other.GetComponent<JeepConvoy>();
                if (jcScript)
                {
                    StartCoroutine(jcScript.AttackHeli(false));
                }
            }
        }
        // A CameraTarget exit resets both cameras for any collider leaving, whatever its tag,
        // including flares.
        if (awakeType == tType.CameraTarget)
        {
            CGame.cameraManager.ResetTarget();
            CGame.cameraManager1.ResetTarget();
        }
    }

    /// <summary>
    /// Selects which group of objects a trigger reacts to.
    /// </summary>
    public enum tType
    {
        Soldiers,
        Enemies,
        CameraTarget
    }
}
