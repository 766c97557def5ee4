using UnityEngine;

[AddComponentMenu("Regions/Fade To Level Load On Player Enter")]
public class FadeToLevelLoadRegion : PlayerSensitiveRegion
{
	public string sceneNameToLoad = null;
	public string spawnPositionToUse = null;
	
	/// <summary>
	/// Starts the fade to the named scene, after the base handles the one-shot flag.
	/// </summary>
	public override void OnPlayerEnter( SideScrollingPlayerAI enteringPlayerAIComp )
	{
		base.OnPlayerEnter( enteringPlayerAIComp );
		if ( sceneNameToLoad != null && sceneNameToLoad.Length > 0 )
		{
			GUIManager.SpawnFadeToZone( sceneNameToLoad, spawnPositionToUse );
		}
	}
}
