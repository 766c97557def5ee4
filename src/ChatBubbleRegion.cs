/*
 * Shows a chat bubble anchored to this object while the player is inside the region and hides it
 * on exit, keeping the bubble object so it can be removed later.
 */
using UnityEngine;

public class ChatBubbleRegion : PlayerSensitiveRegion
{
	public string bubbleText = null;
	public Vector3 bubbleOffset = new Vector3( 0f, 4f, 0f );
	public ChatBubbleHandler.BubbleFacing bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperLeft;

	private GameObject bubbleObj = null;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		
		// The null check stops a repeated enter from spawning a second bubble while one is
		// showing.
		if ( bubbleObj == null )
		{
			bubbleObj = GUIManager.ShowChatBubble( gameObject, bubbleOffset, bubbleText, bubbleFacing, false );
		}
	}
	public override void OnPlayerExit( SideScrollingPlayerAI exitingPlayerAIComp )
	{
		base.OnPlayerExit( exitingPlayerAIComp );
		
		if ( bubbleObj != null )
		{
			GUIManager.HideChatBubble( bubbleObj );
			// Clearing the reference lets the next enter show a fresh bubble.
			bubbleObj = null;
		}
	}
}
