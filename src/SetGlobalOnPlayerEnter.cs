/*
 * Writes a global integer flag and a global string when the player enters.
 */
using UnityEngine;

[AddComponentMenu("Regions/Set Global")]
public class SetGlobalOnPlayerEnter : PlayerSensitiveRegion
{
	public int globalFlagValue = 0;
	public string globalFlagName = null;
	
	public string globalStringValue = null;
	public string globalStringName = null;
	
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		// Each write is independent and skipped when its name is empty; a flag value of 0 is still
		// written.
		if ( !string.IsNullOrEmpty( globalFlagName ) )
		{
			PersistenceManager.SetGlobalFlag( globalFlagName, globalFlagValue );
		}
		
		if ( !string.IsNullOrEmpty( globalStringName ) )
		{
			PersistenceManager.SetGlobalString( globalStringName, globalStringValue );
		}
	}
}
