/*
 * Loads sceneToLoad on the first Update; setting the flag beforehand stops repeat loads on later
 * frames.
 */
using UnityEngine;

public class LoadSceneImmediately : MonoBehaviour
{
	public string sceneToLoad;

	private bool hasLoaded = false;

	void Update()
	{
		if (!hasLoaded)
		{
			hasLoaded = true;
			Application.LoadLevel(sceneToLoad);
		}
	}
}
