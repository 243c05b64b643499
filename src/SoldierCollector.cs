/*
 * Seats soldiers that enter its trigger into slots and empties them later through a coroutine.
 * Friendly collectors report boarding and saving to the game manager and size the HUD; other
 * collectors clear their convoy's target and send freed soldiers running to the helicopter.
 * isFull, isEmpty and the signal object show the seating state.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


public class SoldierCollector : MonoBehaviour {

	[Serializable]
	public class slot
	{
		public Transform position;
		public bool isStanding;
		public bool isTaken;
	}	

	public bool isFull;
	public bool isEmpty;

	public slot[] slots;

	public bool isFriendly;

	public GameObject signal;

	void Start () {
		if(isFriendly)
		{
			if(CGame.gameManager.mission.Mode == Mission.eMissionMode.Soldier || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj)
			{
				CGame.gameManager.hud.SetHeliMax(this.slots.Length);
			}
		}
		isEmpty = true;
		if(signal)
		{
			signal.SetActive(false);
		}
	}

	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Soldier"))
		{
			Soldier soldier = other.GetComponent<Soldier>();
			bool wasEnabled = soldier.enabled;
			//because they disable their disabling script if they enter an area, or there is a sector switch
			DisableIfNotVisible disableIfNotVisible = soldier.GetComponentInChildren<DisableIfNotVisible>();
			// A disabled soldier is woken through its DisableIfNotVisible so GrabSlot or GoToHeli
			// can run, then put back afterwards.
			if ( ! wasEnabled ){
				disableIfNotVisible.OnBecameVisible();
			}
			if(!this.isFriendly && this.transform.parent.CompareTag("Convoy"))
			{
				JeepConvoy parentJeepConvoy = this.transform.parent.GetComponent<JeepConvoy>();
				parentJeepConvoy.target = null;
			}
			
			// Takes the first free slot. isFull is set only when the last index is filled; with
			// four slots that happens on the fourth soldier when they fill in order.
			for (int i = 0; i < this.slots.Length; i++)
			{
				if (!this.slots[i].isTaken)
				{
					if(isFriendly)
					{
						CGame.gameManager.SoldierOnHeli();
					}
					soldier.GrabSlot(this.slots[i].isStanding, this.slots[i].position);
					this.slots[i].isTaken = true;
					
					if(i == this.slots.Length - 1)
					{
						//This Helicopter Is Full
						this.isFull = true;
					}
					this.isEmpty = false;
					if(signal)
					{
						signal.SetActive(true);
					}
					if ( ! wasEnabled ){
						disableIfNotVisible.OnBecameInvisible();
					}
					//The Soldier Is Saved
					return;
				}
			}
			// With no free slot, the soldier stops and idles.
			soldier.GoToHeli(false);
			if ( ! wasEnabled ){
				disableIfNotVisible.OnBecameInvisible();
			}
		}
	}
	
	/// <summary>
	/// Friendly collectors unload one soldier per second, while others release them all in one
	/// frame. A CancelSave partway leaves later slots taken and isEmpty false.
	/// </summary>
	public IEnumerator EmptySlots(Transform t)
	{
		for (int i = 0; i < this.slots.Length; i++)
		{
			if(this.slots[i].isTaken)
			{
				Soldier soldier = this.slots[i].position.GetComponentInChildren<Soldier>();

				if(soldier){
					if(isFriendly)
					{
						soldier.BeSaved(t);
						CGame.gameManager.SoldierSaved(soldier);
						this.slots[i].isTaken = false;
						yield return new WaitForSeconds(1);
					}else{
						soldier.SavedFromConvoy();
						this.slots[i].isTaken = false;
					}
				}
			}
			this.isFull = false;
		}
		this.isEmpty = true;
		if(signal)
		{
			signal.SetActive(false);
		}
	}

	public void StartSave(Transform t)
	{
		// Started by name so that CancelSave can stop it by the same name.
		StartCoroutine("EmptySlots", t);
	}

	public void CancelSave()
	{
		StopCoroutine("EmptySlots");
	}
}
