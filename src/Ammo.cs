using UnityEngine;

/// <summary>
/// A pooled round. It waits as an inactive child of its shooter's ammo box; activating it fires it
/// along its forward axis. It flies until it hits something or its lifetime is up, then goes back
/// into the box.
/// </summary>
public class Ammo : MonoBehaviour
{
	public WeaponInfo.eType type;
	public float damage;
	public float speed;
	public float lifetime;

	private Transform box;
	private float age;

	/// <summary>
	/// Leaving the box keeps the world position and aim, and lets the next child of the box be the
	/// next round.
	/// </summary>
	void OnEnable()
	{
		age = 0f;
		box = transform.parent;
		transform.parent = null;
		CGame.gameManager.AddAmmo(this);
	}

	void Update()
	{
		transform.Translate(Vector3.forward * speed * Time.deltaTime);

		age += Time.deltaTime;
		if (age >= lifetime)
		{
			BackToBox();
		}
	}

	/// <summary>
	/// The target reads type and damage from its own hit handler; they are left as they are here.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		BackToBox();
	}

	void OnCollisionEnter(Collision other)
	{
		BackToBox();
	}

	private void BackToBox()
	{
		CGame.gameManager.RemoveAmmo(this);
		transform.parent = box;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}
}
