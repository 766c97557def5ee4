/*
 * Registers its object once at start with every chunk named in chunkNames.
 */
using UnityEngine;

[AddComponentMenu("Zones/Visibility/ChunkRoot")]
public class ZoneChunkRoot : MonoBehaviour
{
	public string[]	chunkNames;
	
	
	
	
	void Start()
	{
		for(int i = 0; i < chunkNames.Length; i++)
		{
			ZoneChunkManager.AddToChunk(chunkNames[i], gameObject);
		}	
	}
}
