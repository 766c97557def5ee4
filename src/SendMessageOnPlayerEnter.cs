/*
 * Sends a named message to a target object when the player enters.
 */
using UnityEngine;

[AddComponentMenu("Regions/Send Message On Player Enter")]
public class SendMessageOnPlayerEnter : PlayerSensitiveRegion
{
	public string messageToSend = null;
	public GameObject messageTarget = null;

	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		if ( messageTarget != null && messageToSend.Length > 0 )
		{
			// Unity's default options log an error if the target has no receiver.
			messageTarget.SendMessage( messageToSend );
		}
	}
}
