using UnityEngine;
using PathologicalGames;

/// <summary>
/// Offsets a character that would be put into the ground on startup into the air so rigidbodies simulate properly.
/// </summary>
public class CharacterStartPosition : MonoBehaviour 
{
	private Vector3 SafetyOffset = new Vector3(0.0f, 1.0f, 0.0f);
	
	//----------------------------------
	// Unity Methods
	//----------------------------------
	
	//Awake is called when the script instance is being loaded.
	void Awake()
	{
		// Raises the object one unit once, in Awake, before its rigidbodies start simulating.
		gameObject.transform.position += SafetyOffset;
	}
}
