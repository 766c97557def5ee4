/*
 * Counts the soul as flying whenever it is neither move-stunned nor grounded.
 */
using UnityEngine;

public class FlySoul : SideScrollSoul
{
	
	
	
	
	
	public bool IsFlying
	{
		get
		{
			if(IsMoveStunned)
				return false;
			
			if(IsGrounded)
				return false;
			
			return true;
		}
	}
	
	
	
}
