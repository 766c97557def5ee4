/*
 * Static helpers that search active objects carrying a tag and return the first match by component
 * type, by name, or by both; each returns null when nothing matches.
 */
using UnityEngine;

public class GameObjectEx
{
	public static T FindObjectOfTypeWithTag<T>(string tag) where T : Component
	{
		GameObject[] objList = GameObject.FindGameObjectsWithTag(tag);

		// Order follows what FindGameObjectsWithTag returns, so when several objects match, this
		// code does not fix which one comes back.
		for (int i=0;i<objList.Length;i++)
		{
			T curComponent = objList[i].GetComponent<T>();

			if (curComponent != null)
			{
				if (curComponent.gameObject != null)
				{
					return curComponent;
				}
			}
		}

		return null;
	}

	public static GameObject FindGameObjectWithTagOfName(string tag, string name)
	{
		GameObject[] objList = GameObject.FindGameObjectsWithTag(tag);

		for (int i=0;i<objList.Length;i++)
		{
			if (objList[i].name == name)
			{
				return objList[i];
			}
		}

		return null;
	}


	public static T FindObjectWithTagOfName<T>(string tag, string name) where T : Component
	{
		GameObject[] objList = GameObject.FindGameObjectsWithTag(tag);

		// A name match without the component does not end the search; later objects of the same
		// name are still tried.
		for (int i=0;i<objList.Length;i++)
		{
			if (objList[i].name == name)
			{
				T curComponent = objList[i].GetComponent<T>();
				
				if (curComponent != null)
				{
					return curComponent;
				}
			}
		}	

		return null;
	}
}
