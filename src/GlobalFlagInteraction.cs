/*
 * Using it writes flagValue into the named persistent global flag; an empty flagName skips the
 * write.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Global Flag")]
public class GlobalFlagInteraction : BaseInteraction
{
	public string flagName;

	public int flagValue;

	protected override void DoInteraction(GameObject activatorObj)
	{
		base.DoInteraction(activatorObj);
		if (!string.IsNullOrEmpty(flagName))
		{
			PersistenceManager.SetGlobalFlag(flagName, flagValue);
		}
	}
}
