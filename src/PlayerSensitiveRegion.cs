/*
 * Base for regions that react to a player entering and leaving a trigger. Trigger callbacks only
 * record the pending player; FixedUpdate then calls the virtual OnPlayerEnter or OnPlayerExit, so
 * subclasses must call the base methods and an overriding FixedUpdate must call base. One-shot
 * regions save a flag on enter, deactivate on exit, and on first Update deactivate if the saved
 * flag is set.
 */
using UnityEngine;

public class PlayerSensitiveRegion : MonoBehaviour
{
	/// <summary>
	/// When true, the region deactivates itself after the player leaves.
	/// </summary>
	public bool oneShot = false;
	
	/// <summary>
	/// With oneShot, also persists the trigger so the region stays off after a reload.
	/// </summary>
	public bool oneShotSaved = true;
	
	/// <summary>
	/// Blocks FixedUpdate until Update has checked the saved one-shot state.
	/// </summary>
	private bool loadedState = false;
	
	/// <summary>
	/// Pending enter, recorded by the trigger callback and consumed by FixedUpdate.
	/// </summary>
	private SideScrollingPlayerAI playerEntering = null;
	private SideScrollingPlayerAI playerExiting = null;
	/// <summary>
	/// Player currently inside, used to skip repeat enters and to send an exit on despawn.
	/// </summary>
	private SideScrollingPlayerAI playerInRegion = null;
	
	public void OnSpawned()
	{
	}
	
	public void OnDespawned()
	{
		// Sends the exit a despawned region would otherwise miss and clears all pending state.
		if (playerInRegion != null)
		{
			OnPlayerExit( playerInRegion );
			playerInRegion = null;
			playerEntering = null;
			playerExiting = null;
		}
	}
	
	// We can't place loading code in OnSpawned because most of these regions are attached to placed objects.
	private void Update()
	{
		if ( !loadedState )
		{
			if ( oneShot && oneShotSaved )
			{
				int resultState = 0;
				
				// A saved value of 1 means the one-shot already fired, so the region is switched
				// off before it can react.
				PersistenceManager.TryGetObjectState( gameObject, out resultState, "RegionOneShot" );
				
				if ( resultState == 1 )
				{
					gameObject.SetActive( false );
				}
			}
			
			loadedState = true;
		}
	}
	
	public virtual void FixedUpdate()
	{
		if (!loadedState)
			return;
		
		// Check if we're entering and leaving at the same time.
		if ( playerEntering == playerExiting )
		{
			// Matching enter and exit in one step cancel out; this also covers both being null.
			playerEntering = null;
			playerExiting = null;
		}
		
		// Exit wins; a pending enter for another player waits for the next step.
		if (playerExiting)
		{
			OnPlayerExit( playerExiting );
			playerInRegion = null;
			playerExiting = null;
		}
		else if (playerEntering)
		{
			OnPlayerEnter( playerEntering );
			playerInRegion = playerEntering;
			playerEntering = null;
		}
	}
	
	public virtual void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		if ( oneShot && oneShotSaved )
		{
			PersistenceManager.SetObjectState( gameObject, 1, "RegionOneShot" );
		}
	}
	
	public virtual void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		if ( oneShot )
		{
			gameObject.SetActive( false );
		}
	}
	
	public void OnTriggerEnter( Collider other )
	{
		// Ignores inactive objects and this region's own direct children.
		if ( !gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy || other.gameObject.transform.parent == transform)
		{
			return;
		}
		
        SideScrollingPlayerAI newPlayer = other.GetComponent<SideScrollingPlayerAI>();
		if ( newPlayer != null )
		{
			// Skips a player already inside or already pending, so one enter call is made.
			if ( ( newPlayer != playerInRegion ) && ( newPlayer != playerEntering ) )
			{
				playerEntering = newPlayer;
			}
		}
	}
	
	public void OnTriggerExit( Collider other )
	{
		if ( !gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy || other.gameObject.transform.parent == transform)
		{
			return;
		}
		
        SideScrollingPlayerAI newPlayer = other.GetComponent<SideScrollingPlayerAI>();
		if ( newPlayer != null )
		{
			// No check against playerInRegion, so an exit is queued even for a player never
			// entered.
			playerExiting = newPlayer;
		}
	}
}
