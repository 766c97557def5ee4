/*
 * When an object with a CameraController enters, this trigger activates the named chunk, and when
 * it exits, deactivates it. Any active entrant is passed to AddExclusivelyToChunk with that chunk,
 * and on exit with whichever chunk is active afterwards.
 */
using UnityEngine;

[AddComponentMenu("Zones/Visibility/ChunkActivator")]
public class ZoneChunkActivatorRegion : MonoBehaviour
{
	public string	chunkToActivate;
	public bool	shouldSkipBlend;

	
	
	
	private void OnTriggerEnter(Collider other)
	{
		if(!other.gameObject.activeInHierarchy)
		{
			return;
		}
		
		CameraController c = other.GetComponent <CameraController>();
		if(c)
		{
			ZoneChunkManager.ActivateChunk(gameObject, chunkToActivate, shouldSkipBlend);
		}
		
		ZoneChunkManager.AddExclusivelyToChunk(chunkToActivate, other.gameObject);
		
	}
	
	
	
	private void OnTriggerExit(Collider other)
	{
		if(!other.gameObject.activeInHierarchy)
		{
			return;
		}
		
		CameraController c = other.GetComponent <CameraController>();
		if(c)
		{
			ZoneChunkManager.DeactivateChunk(gameObject, chunkToActivate, shouldSkipBlend);
		}
		
		ZoneChunkManager.AddExclusivelyToChunk(ZoneChunkManager.GetActiveChunk(), other.gameObject);

	}
	
}
