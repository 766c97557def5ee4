/*
 * Sets the on-screen interaction prompt while the player is inside the region and clears its text
 * on exit.
 */
using UnityEngine;

public class ShowInteractionDisplayRegion : PlayerSensitiveRegion
{
	public string interactionText = null;
	public bool isConfirm = false;
	public bool isReload = false;
	public bool isShoot = false;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		
		GUIManager.SetCurInteraction( interactionText, isConfirm, isReload, isShoot );
	}
	
	public override void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		base.OnPlayerExit( exitingPlayerAIComp );
		
		// Passing null text clears the prompt while keeping the same button flags.
		GUIManager.SetCurInteraction( null, isConfirm, isReload, isShoot );
	}
}
