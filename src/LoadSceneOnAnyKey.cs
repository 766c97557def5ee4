/*
 * Whenever any key goes down, asks GUIManager to fade to sceneToLoad; each press calls it again.
 */
using UnityEngine;

public class LoadSceneOnAnyKey : MonoBehaviour
{
	public string sceneToLoad;

	void Update()
	{
		if (Input.anyKeyDown)
		{
			GUIManager.SpawnFadeToZone(sceneToLoad,null);
		}
	}
}
