/*
 * Supplies an inspector-set display name and, when triggered, runs the base interaction and then
 * plays an optional sound at this object's position.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Animation")]
public class AnimationInteraction : BaseInteraction
{	
	public string interactionName;
	public AudioClip interactionSound = null;
	
	public override string GetInteractionName()
	{
		return interactionName;
	}
	
	protected override void DoInteraction(GameObject activatorObj)
	{
		base.DoInteraction(activatorObj);
		
		if (interactionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(interactionSound, gameObject.transform.position);
		}
	}
}
