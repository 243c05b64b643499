using UnityEngine;

public class Cage : MonoBehaviour {
	public SoldierCollector collector; // Can be restored

	public float life; 			// Cumulitive life
	public GameObject alive;  	// Alive model
	public GameObject destroyed; // Destroyed model
	private Transform tr;
	
	private bool isKilled;
	
	private void Start () {
		tr = transform;
		isKilled = false;
	}
	
	/// <summary>
	/// Throws if a Projectile-tagged object has no Ammo component.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Projectile") { // Calculate life
			Ammo ammo = other.gameObject.GetComponent<Ammo>();
			life -= ammo.damage;
			
			if (life <= 0) { // Time to destroy
				Kill();
			}
		}
	}
	
	private void Kill() {
		// The guard stops a second Kill when several hits arrive before the object is disabled.
		if (!isKilled) {
			// The convoy's collector unloads without waiting, so this runs to its end before the
			// objects are disabled below.
			StartCoroutine(collector.EmptySlots(tr));
			collector.gameObject.SetActive(false);
			
			alive.SetActive(false);
			// Unparents the wreck so it stays visible when this object is deactivated.
			destroyed.transform.parent = null;
			destroyed.SetActive(true);
			
			isKilled = true;
			
			if (CGame.gameManager.weapon != null) {
				CGame.gameManager.weapon.KillConfirm();
			}
			
			gameObject.SetActive(false);
		}
	}
}
