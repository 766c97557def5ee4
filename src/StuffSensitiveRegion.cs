/*
 * Trigger region that tracks which colliders are inside it and reports entries and exits to
 * subclasses once per frame. Trigger callbacks update nearbyStuff immediately and record each
 * collider's latest change in dirtyStates. RefreshStuff, run from Update, also marks destroyed or
 * inactive members as removed and calls HandleJustAdded or HandleJustRemoved for each recorded
 * change. It then drops removed colliders from the list and clears the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Regions/Stuff Sensitive Region")]
public class StuffSensitiveRegion : MonoBehaviour
{
	/// <summary>
	/// Keyed by collider, so an enter and an exit in the same frame collapse into whichever came
	/// last.
	/// </summary>
	private Dictionary<Collider,StuffState> dirtyStates = new Dictionary<Collider, StuffState>();
	
	protected LinkedList<Collider> nearbyStuff = new LinkedList<Collider>();
	
	
	
	public bool IsOccupied
	{
		get
		{
			if(nearbyStuff.Count > 0)
				return true;
			else
				return false;
		}
	}
	
	
	
	
	
	protected virtual void Update()
	{
		RefreshStuff();
	}
	
	
	private void OnTriggerEnter(Collider other)
	{
		// Inactive objects are ignored on enter and on exit alike.
		if(!other.gameObject.activeInHierarchy)
			return;
		
		
		dirtyStates[other] = StuffState.JustAdded;
		
		if(!nearbyStuff.Contains(other))
		{
			nearbyStuff.AddLast(other);
		}
	}
	
	
	private void OnTriggerExit(Collider other)
	{
		if(!other.gameObject.activeInHierarchy)
			return;
		
		dirtyStates[other] = StuffState.JustRemoved;
		
		// Removes every copy of the collider, not just the first.
		while(nearbyStuff.Contains(other))
		{
			nearbyStuff.Remove(other);
		}
	}
	
	
	public bool IsStuffNearby()
	{
		if(nearbyStuff.Count > 0)
			return true;
		else
			return false;
	}
	

	/// <summary>
	/// Returns the live list itself, so changes made by callers change the region's state.
	/// </summary>
	public LinkedList<Collider> GetNearbyStuff()
	{
		return nearbyStuff;
	}
	
	
	public void RefreshStuff()
	{
		// Note: We're iterating through the list, so none of the nearbyStuff can be removed during the iteration.
		foreach(Collider curItem in nearbyStuff)
		{
			// Note: This prolly shouldn't be necessary, but let's double check.
			if(curItem == null || curItem.gameObject == null || !curItem.gameObject.activeInHierarchy)
			{
				// Only marked here, because nearbyStuff cannot be changed while it is being
				// enumerated; removal happens in the loop below.
				dirtyStates[curItem] = StuffState.JustRemoved;
			}
		}
		
		
		if(dirtyStates.Count > 0)
		{
			foreach(KeyValuePair<Collider,StuffState> curItem in dirtyStates)
			{
				if(curItem.Value == StuffState.JustAdded)
				{
					HandleJustAdded(curItem.Key);
				}
				else if(curItem.Value == StuffState.JustRemoved)
				{
					HandleJustRemoved(curItem.Key);
				}
			}
		}
		
		
		// We're iterating through the list, so nothing can be removed during the iteration.
		foreach(KeyValuePair<Collider,StuffState> curItem in dirtyStates)
		{
			if(curItem.Value == StuffState.JustRemoved)
			{
				// Both dead members and colliders that exited are dropped here after their
				// handlers have run.
				if(nearbyStuff.Contains(curItem.Key) == true)
				{
					nearbyStuff.Remove(curItem.Key);
					continue;
				}
			}
		}
		
		
		
		// Clearing the record means each change is reported to subclasses exactly once.
		dirtyStates.Clear();
	}
	
	
	protected virtual void HandleJustAdded(Collider justAddedCollider)
	{
	}
	
	protected virtual void HandleJustRemoved(Collider justRemovedCollider)
	{
	}
	
	

	
	enum StuffState
	{
		JustAdded,
		JustRemoved
	}

}
