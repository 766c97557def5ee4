using UnityEngine;
using PathologicalGames;

/// <summary>
/// Put on objects that will spawn within a chunk - sends "AddedToZoneChunk" with the object to the targetObj
/// </summary>
public class AddedToZoneChunkEcho : MonoBehaviour 
{
	public GameObject targetObj;
	
	/// <summary>
	/// Relays the chunk name to targetObj; with no targetObj set, the notification is dropped.
	/// </summary>
	public void AddedToZoneChunk(string chunkName)
	{
		//Fwd up
		if (targetObj != null)
		{
			// DontRequireReceiver means nothing is logged when no component on targetObj handles
			// the message.
			targetObj.SendMessage("AddedToZoneChunk", chunkName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
