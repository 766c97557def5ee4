/*
 * In Awake, picks one index of randomSet at random, activates that object and deactivates the
 * rest.
 */
using UnityEngine;

[AddComponentMenu("Utility/Random Enable From Set")]
public class RandomEnableFromSet : MonoBehaviour
{
	public GameObject[] randomSet;

	void Awake()
	{
		if (randomSet == null || randomSet.Length == 0)
		{
			return;
		}

		// The int overload excludes the upper bound, giving 0 to Length-1; if a null slot is
		// picked, every listed object ends up inactive.
		int randomType = Random.Range(0, randomSet.Length);

		for (int i=0;i<randomSet.Length;i++)
		{
			if (randomSet[i] == null)
			{
				continue;
			}

			if (i == randomType)
			{
				randomSet[i].SetActive(true);
			}
			else
			{
				randomSet[i].SetActive(false);
			}
		}
	}
}
