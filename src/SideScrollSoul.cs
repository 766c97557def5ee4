using UnityEngine;


public class SideScrollSoul : Soul
{
	[System.NonSerialized]
	public		float 		AirbornTime				= 0;
	
	bool		isGrounded				= true;
	

	
	
	public bool IsGrounded
	{
		get
		{
			return isGrounded;
		}
		
		// Touching the ground resets AirbornTime; becoming airborne leaves it as it is.
		set
		{
			if(isGrounded != value)
			{	
				isGrounded = value;

				// if we're e.g., just now touching the ground, clear time-spent-in-the-air.
				if(isGrounded == true)
				{
					AirbornTime = 0;
				}
			}
		}
	}
	
	
}
