/*
 * Registers this game object with a trail at Start, using its follow time.
 */
using UnityEngine;

public class BreadCrumbFollower : MonoBehaviour {

	public BreadCrumbTrail trailToFollow;
	public float timeToFollowAt=1f;

	// Use this for initialization
	public void Start () 
	{
		// Without an assigned trail, nothing is registered.
		if(trailToFollow!=null)
		{
			trailToFollow.AddFollower(gameObject,timeToFollowAt);
		}
	}
}
