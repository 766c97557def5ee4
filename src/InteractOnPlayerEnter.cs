/*
 * Activates each listed interaction when the player enters, passing either the entering player's
 * object or null.
 */
using UnityEngine;

[AddComponentMenu("Regions/Interact On Player Enter")]
public class InteractOnPlayerEnter : PlayerSensitiveRegion
{
	public BaseInteraction[] interactionTargets = null;
	public bool anonymousInteraction = false;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		
		if ( interactionTargets != null )
		{
			GameObject enteringPlayerObj = null;
			// When anonymous, null is passed, so the interactions get no reference to who entered.
			if ( !anonymousInteraction )
			{
				enteringPlayerObj = enteringPlayerAIComp.gameObject;
			}
			
			for ( int interactionIT = 0; interactionIT < interactionTargets.Length; ++interactionIT )
			{
				interactionTargets[interactionIT].ActivateInteraction( enteringPlayerObj );
			}
		}
	}
	
	/// <summary>
	/// Exit adds nothing beyond the base, which deactivates one-shot regions.
	/// </summary>
	public override void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		base.OnPlayerExit( exitingPlayerAIComp );
	}
}
