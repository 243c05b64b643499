/*
 * When this object's renderer is seen by no camera, makes the target's rigidbody kinematic, sets
 * its animation states to speed zero and disables the target. On becoming visible it restores the
 * saved kinematic flag, resumes animations at speed one only if they were playing, and re-enables
 * it.
 */
using UnityEngine;

[RequireComponent( typeof( Renderer ) )]
public class DisableIfNotVisible : MonoBehaviour
{	
	public MonoBehaviour objectToDisable;
	
	private bool lastRigidbodyState;
	private bool lastAnimState;
	
	public void OnBecameInvisible()
	{
		if ( objectToDisable.rigidbody != null )
		{
			lastRigidbodyState = objectToDisable.rigidbody.isKinematic;
			objectToDisable.rigidbody.isKinematic = true;
		}

		if ( objectToDisable.animation != null )
		{
			lastAnimState = objectToDisable.animation.isPlaying;
			if ( lastAnimState )
				foreach ( AnimationState state in objectToDisable.animation )
				{
					state.speed = 0;	
				}
		}
		
		objectToDisable.enabled = false;
	}
	
	public void OnBecameVisible()
	{
		if ( objectToDisable.rigidbody != null )
		{
			objectToDisable.rigidbody.isKinematic = lastRigidbodyState;	
		}

		if ( objectToDisable.animation != null )
		{
			if ( lastAnimState )
				foreach ( AnimationState state in objectToDisable.animation )
				{
					state.speed = 1;	
				}
		}
		
		objectToDisable.enabled = true;
	}
}
