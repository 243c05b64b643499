/*
 * A trigger zone where the player helicopter heals and unloads soldiers, and where hooked cargo is
 * released and counted as saved.
 */
using UnityEngine;


public class SafeZone : MonoBehaviour {

	private bool calledSave;

	void Start () {
		this.calledSave = false;
	}

	
	void OnTriggerStay(Collider other) {
		if(other.gameObject.tag == "Player")
		{
			Helicopter helicopter = other.GetComponent<Helicopter>();

			// calledSave latches, so unloading starts once per visit; until then InSafeZone(true)
			// is sent on every stay step, and OnTriggerExit clears the latch.
			if(!this.calledSave)
			{
				if(CGame.gameManager.mission.Mode == Mission.eMissionMode.Soldier || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj)
				{
					// Unloading starts only near the ground, within 1.1 units of altitude, and
					// only in Soldier or Convoj missions.
					if(helicopter.altitude <= 1.1f)
					{
						helicopter.soldierCollector.StartSave(this.transform);
						this.calledSave = true;
					}
				}

				CGame.gameManager.InSafeZone(true);
			}

			// Applied on every physics step spent inside, so healing grows with time in the zone.
			helicopter.AddHealth(0.4f, GameManager.eDeathType.none);
		}else if(other.gameObject.tag == "SavedCargo")
		{
			// Retagging stops this cargo from being counted again on the next stay step.
			other.gameObject.tag = "Saved";
			GameObject.Destroy(other.GetComponent<FixedJoint>());
			CGame.gameManager.CargoSaved();
			GameObject.Find("hook").GetComponent<CargoCollector>().SetFree();
		}
	}

	void OnTriggerExit(Collider other) {
		if(other.gameObject.tag == "Player")
		{
			Helicopter helicopter = other.GetComponent<Helicopter>();
			// Leaving stops the unloading coroutine partway, so soldiers not yet unloaded stay
			// aboard.
			helicopter.soldierCollector.CancelSave();
			this.calledSave = false;
			CGame.gameManager.InSafeZone(false);
		}
	}

}
