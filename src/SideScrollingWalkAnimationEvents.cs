/*
 * Relays animator events to a SideScrollingWalkAnimation, doing nothing when no target is set.
 */
using UnityEngine;

public class SideScrollingWalkAnimationEvents : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////
//member data and functions
	
	public SideScrollingWalkAnimation echoEventsTarget;
	
	public void Footstep()
	{
		if( echoEventsTarget == null )
		{
			return;
		}
		
		// The key must match a GetEffectData case, or nothing plays.
		echoEventsTarget.PlayEffect( "Footstep" );
	}
	
	public void Poot()
	{
		if( echoEventsTarget == null )
		{
			return;
		}
		
		echoEventsTarget.PlayEffect( "Poot" );
	}
	
	public void StateChanged()
	{
		if( echoEventsTarget == null )
		{
			return;
		}
		
		echoEventsTarget.StateChanged();
	}
}
