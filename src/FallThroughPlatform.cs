/*
 * Lets a chosen collider drop through a JumpThroughPlatform by ignoring collisions between it and
 * the platform's collidersToDisable, then restores them once a timer runs out.
 * LetColliderFallThrough starts the ignore and queues the timer. Update counts the timers down in
 * unscaled frame time.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Jump Through Platforms/FallThroughPlatform")]
public class FallThroughPlatform : MonoBehaviour
{
	public JumpThroughPlatform		jumpThroughPlatform;
	
	/// <summary>
	/// Holds one entry per call to LetColliderFallThrough, so the same collider can appear more
	/// than once.
	/// </summary>
	private List<TimerToRevertCollision> revertCollisionList = new List<TimerToRevertCollision>();
	
	const float						TimeToRevertCollision = 0.1f;
	
	
	class TimerToRevertCollision
	{
		public Collider collider;
		public float timeToRevert;
	}

	
	void Start()
	{
		// Falls back to the parent's platform when none is assigned in the inspector.
		if(jumpThroughPlatform == null && gameObject.transform.parent != null)
		{
			jumpThroughPlatform = gameObject.transform.parent.GetComponent <JumpThroughPlatform>();
		}
	}
	
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
		
		TimerToRevertCollision expiredInstance = null;
		
		
		// Used to revert the disabled collision.
		foreach(TimerToRevertCollision curTimer in revertCollisionList)
		{
			curTimer.timeToRevert -= deltaTime;
			
			if(curTimer.timeToRevert <= 0.0f)
			{
				expiredInstance = curTimer;
				// At most one expired timer is reverted per frame, and timers after it are not
				// counted down this frame.
				break;
			}			
		}		
				
		if(expiredInstance != null)
		{
			for(int i = 0; i < jumpThroughPlatform.collidersToDisable.Length; i++)
			{
				Physics.IgnoreCollision(expiredInstance.collider, jumpThroughPlatform.collidersToDisable[i], false );
			}
			
			revertCollisionList.Remove(expiredInstance);
		}
		
	}
	
	/// <summary>
	/// With no platform reference it logs an error and changes nothing, so no timer is queued
	/// either.
	/// </summary>
	public	void	LetColliderFallThrough(Collider other, float timeToRevertCollision = TimeToRevertCollision)
	{
		if(jumpThroughPlatform == null)
		{
			DebugConsole.LogError("Error: FallThroughPlatform '" + gameObject.name + "' hasn't been given a valid JumpThroughPlatform reference. It doesn't know what platform you want to fall through.");
			return;
		}
		
		for(int i = 0; i < jumpThroughPlatform.collidersToDisable.Length; i++)
		{
			Physics.IgnoreCollision(other, jumpThroughPlatform.collidersToDisable[i] );
		}
		
		// Time based revert.
		TimerToRevertCollision ttrc = new TimerToRevertCollision();
		
		// The default of 0.1 seconds is counted in unscaled time, unlike the world-scaled timers
		// elsewhere.
		ttrc.timeToRevert = timeToRevertCollision;
		ttrc.collider = other;
		revertCollisionList.Add(ttrc);
			
	}
	
}
