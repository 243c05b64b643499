/*
 * Swaps the flare's main particle effect for the whoosh effect on the first Shoot only.
 */
using UnityEngine;

public class SoldierFlare : MonoBehaviour {

	public ParticleSystem mainP;
	public ParticleSystem whooshP;

	bool shot;
	float counter;

	void Start () {
		shot = false;
	}
	
	public void Shoot()
	{
		if(!shot)
		{
			mainP.Stop();
			whooshP.Play();
			shot = true;
		}
	}
}
