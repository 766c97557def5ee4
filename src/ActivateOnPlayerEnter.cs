/*
 * Sets a target object's active state when the player enters the region and the opposite state
 * when the player leaves, after the base region logic runs.
 */
using UnityEngine;

[AddComponentMenu("Regions/Activate On Player Enter")]
public class ActivateOnPlayerEnter : PlayerSensitiveRegion
{
	public GameObject activationTarget = null;
	public bool activationStateToSet = true;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		
		if ( activationTarget != null )
		{
			activationTarget.SetActive( activationStateToSet );
		}
	}
	public override void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		base.OnPlayerExit( exitingPlayerAIComp );
		
		if ( activationTarget != null )
		{
			// Exit applies the inverse, so with the default true the target shows on enter and
			// hides on exit.
			activationTarget.SetActive( !activationStateToSet );
		}
	}
}
