/*
 * Records this object's pose into a fixed ring of 60 crumbs on every physics step and replays
 * older crumbs onto registered followers, so each follower trails the leader by about its
 * requested time. Each FixedUpdate first turns pending follower time offsets into slot offsets,
 * then places the followers, and only then writes the new crumb. As a result, placement reads the
 * history as it was before this step's crumb. A follower's lag is stored relative to the write
 * index, so the lag stays constant as the index advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreadCrumbTrail : MonoBehaviour {
	class CrumbInfo
	{
		public Vector3		pos;
		public Quaternion	rot;
		public float		time;
	}
	
	const int MaxCrumbHistory = 60;
	
	/// <summary>
	/// Next slot to write. Because writes go in order, this slot also holds the oldest crumb until
	/// it is overwritten.
	/// </summary>
	int crumbHistoryToroidalZero = 0;
	CrumbInfo[] crumbHistory = new CrumbInfo[MaxCrumbHistory];
	
	class FollowingObject
	{
		public GameObject followingObject	= null;
		public bool		 offsetInIndicesValid = false;
		public float	 followOffsetInSeconds = 0.0f;
		public int		 followOffsetInIndices = -1;
		public bool		 offsetInIndicesDirty  = true;
	}
	
	LinkedList<FollowingObject> followers = new LinkedList<FollowingObject>();
	
	const float MaxCrumbOffsetTimeWindow = 0.5f;

	void Start()
	{
		Vector3 		curPos = this.gameObject.transform.position;
		Quaternion		curRot = this.gameObject.transform.rotation;
		float			curTimeSeconds = Time.timeSinceLevelLoad;
		
		// Every slot is filled with the starting pose, so followers placed before the ring has
		// filled sit at the start point instead of reading null slots.
		for (int i = 0; i < crumbHistory.Length; ++i) {
			CrumbInfo newCrumb = new CrumbInfo();
			newCrumb.pos = curPos;
			newCrumb.rot = curRot;
			newCrumb.time = curTimeSeconds;

			crumbHistory[i] = newCrumb;
		}
	}
	
	void FixedUpdate()
	{
		UpdateFollowerPositions();
		
		CrumbInfo newCrumb = new CrumbInfo();
		newCrumb.pos = this.gameObject.transform.position;
		newCrumb.rot = this.gameObject.transform.rotation;
		newCrumb.time = Time.timeSinceLevelLoad;
		
		crumbHistory[crumbHistoryToroidalZero] = newCrumb;
		crumbHistoryToroidalZero++;
		
		if (crumbHistoryToroidalZero >= crumbHistory.Length) {
			crumbHistoryToroidalZero = 0;
		}
	}
	
	void OnDestroy()
	{
		ClearFollowers();
	}
	
	/// <summary>
	/// Duplicates are not rejected. The same object added twice is placed by each entry in list
	/// order.
	/// </summary>
	public void AddFollower(GameObject newFollowerObj, float desiredTimeOffset)
	{
		FollowingObject newFollower = new FollowingObject();
		newFollower.followOffsetInSeconds = desiredTimeOffset;
		newFollower.followingObject = newFollowerObj;
		followers.AddLast(newFollower);
	}
	
	public void ClearFollowers()
	{
		followers.Clear();
	}
	
	void UpdateFollowerOffsets()
	{
		LinkedList<FollowingObject>.Enumerator follModifierIt = followers.GetEnumerator();
		while (follModifierIt.MoveNext()) {
			FollowingObject followObject = follModifierIt.Current;
			// offsetInIndicesDirty starts true and is only set false here, so each follower's slot
			// offset is worked out once, on the first step after it is added.
			if (followObject.offsetInIndicesDirty || !followObject.offsetInIndicesValid) {
				float currentTime;
				int	crumbIndex = crumbHistoryToroidalZero - 1;
				if (crumbIndex < 0) {
					crumbIndex = crumbHistory.Length-1;
				}
				currentTime = crumbHistory[crumbIndex].time;
				
				bool bestCrumbFound = false;
				// Walks backwards from the newest crumb and stops at the first one older than the
				// requested offset, or at the oldest slot if none is. For example, with 0.02 s
				// steps, an offset of 0.05 and write index 10, slots 9, 8 and 7 differ by 0, 0.02
				// and 0.04, and slot 6 differs by 0.06, giving an offset of -4.
				while (!bestCrumbFound) {
					CrumbInfo otherCrumb = crumbHistory [crumbIndex];
					
					if (crumbIndex == crumbHistoryToroidalZero) {
						bestCrumbFound = true;
					}
					if (currentTime-otherCrumb.time > followObject.followOffsetInSeconds || bestCrumbFound) {
						// Stored relative to the write index, so the value lies from -59 to 59. An
						// offset of 0 makes the follower take the oldest slot.
						followObject.followOffsetInIndices = crumbIndex - crumbHistoryToroidalZero;
						followObject.offsetInIndicesDirty = false;
						followObject.offsetInIndicesValid = true;
						bestCrumbFound = true;
					}
					crumbIndex--;
					if (crumbIndex < 0) {
						crumbIndex = crumbHistory.Length-1;
					}
				}
			}

		}
	}
	
	void UpdateFollowerPositions()
	{
		UpdateFollowerOffsets();
		
		LinkedList<FollowingObject>.Enumerator follModifierIt = followers.GetEnumerator();
		while (follModifierIt.MoveNext()) {
			FollowingObject followObject = follModifierIt.Current;
			if (followObject.followingObject != null && followObject.offsetInIndicesValid) {
				// The sum lies between -59 and 118, so a single add or subtract of the length
				// wraps it. For example, write index 2 with offset 56 gives slot 58, and write
				// index 4 gives 60, which wraps to 0.
				int crumbIndex = crumbHistoryToroidalZero + followObject.followOffsetInIndices;
				
				if (crumbIndex < 0) {
					crumbIndex += crumbHistory.Length;
				}
				
				if (crumbIndex >= crumbHistory.Length) {
					crumbIndex -= crumbHistory.Length;
				}
				
				CrumbInfo follCrumb = crumbHistory[crumbIndex];
				
				followObject.followingObject.transform.position = follCrumb.pos;
				followObject.followingObject.transform.rotation = follCrumb.rot;
			}
		
		}
	}
}
