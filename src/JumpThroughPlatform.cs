/*
 * Trigger that turns off collision between anything entering it and the listed colliders, so the
 * entrant can pass through, and turns it back on when the entrant leaves.
 */
using UnityEngine;


[AddComponentMenu("Jump Through Platforms/JumpThroughPlatform")]
public class JumpThroughPlatform : MonoBehaviour
{
	public bool		canOnlyFallThrough;
	
	
	public Collider[] collidersToDisable;
	
	
	
	public void OnTriggerEnter(Collider other)
	{
		if(canOnlyFallThrough || collidersToDisable == null)
			return;
		for(int i = 0; i < collidersToDisable.Length; i++)
		{
			Physics.IgnoreCollision(other, collidersToDisable[i] );
		}	
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(collidersToDisable == null)
			return;
		for(int i = 0; i < collidersToDisable.Length; i++)
		{
			Physics.IgnoreCollision(other, collidersToDisable[i], false );
		}	
	}
}
