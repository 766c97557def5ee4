using UnityEngine;

[AddComponentMenu("Regions/Fade To Level Load On Player Enter")]
public class FadeToLevelLoadRegion : PlayerSensitiveRegion
{
	public string sceneNameToLoad = null;
	public string spawnPositionToUse = null;
	
	/// <summary>
	/// Skips the base call, so a one-shot flag on this region is never saved or acted on at entry.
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
