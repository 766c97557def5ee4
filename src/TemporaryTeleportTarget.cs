/*
 * A teleport target that despawns itself through ShortLivedManager once it is reached.
 */
using UnityEngine;

public class TemporaryTeleportTarget : TeleportTarget
{
	public override void TeleportReached(GameObject teleportingObj)
	{
		base.TeleportReached(teleportingObj);
		
		ShortLivedManager.DespawnShortLived(gameObject);
	}
}
