using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Interactions/System/FrankyListener")]
public class FrankyInteractionListener : MonoBehaviour
{
	/// <summary>
	/// Bubbles rising 10 units or more above this object are dropped.
	/// </summary>
	private const float BubbleHeightLoseInterest = 10f;

	/// <summary>
	/// First entry in each list is the most important; Update moves the nearest interaction to the
	/// front.
	/// </summary>
	private LinkedList<BaseInteraction> nearbyInteractions = new LinkedList<BaseInteraction>();

	private LinkedList<GameObject> nearbyCatnips = new LinkedList<GameObject>();

	private LinkedList<GameObject> nearbyBubbles = new LinkedList<GameObject>();

	public BaseInteraction MostImportantInteraction
	{
		get
		{
			if (nearbyInteractions.Count > 0)
			{
				return nearbyInteractions.First.Value;
			}
			return null;
		}
	}

	public GameObject MostImportantCatnip
	{
		get
		{
			if (nearbyCatnips.Count > 0)
			{
				return nearbyCatnips.First.Value;
			}
			return null;
		}
	}

	public GameObject MostImportantBubble
	{
		get
		{
			if (nearbyBubbles.Count > 0)
			{
				return nearbyBubbles.First.Value;
			}
			return null;
		}
	}

	private void Update()
	{
		// Inactive items are gathered first and removed after, since a list cannot change while
		// being walked.
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject nearbyCatnip in nearbyCatnips)
		{
			if (!nearbyCatnip.activeInHierarchy)
			{
				list.Add(nearbyCatnip);
			}
		}
		foreach (GameObject item in list)
		{
			nearbyCatnips.Remove(item);
		}
		list.Clear();
		foreach (GameObject nearbyBubble in nearbyBubbles)
		{
			if (!nearbyBubble.activeInHierarchy)
			{
				list.Add(nearbyBubble);
			}
			else if (nearbyBubble.transform.position.y - base.gameObject.transform.position.y >= 10f)
			{
				list.Add(nearbyBubble);
			}
		}
		foreach (GameObject item2 in list)
		{
			nearbyBubbles.Remove(item2);
		}
		list.Clear();
		float num = 0f;
		BaseInteraction baseInteraction = null;
		// Unlike InteractionListener, inactive interactions are not skipped here.
		foreach (BaseInteraction item3 in nearbyInteractions)
		{
			if (baseInteraction == null)
			{
				baseInteraction = item3;
				num = (base.gameObject.transform.position - item3.gameObject.transform.position).magnitude;
				continue;
			}
			float magnitude = (base.gameObject.transform.position - item3.gameObject.transform.position).magnitude;
			if (magnitude < num)
			{
				baseInteraction = item3;
				num = magnitude;
			}
		}
		if (baseInteraction != null)
		{
			nearbyInteractions.Remove(baseInteraction);
			nearbyInteractions.AddFirst(baseInteraction);
		}
	}

	/// <summary>
	/// Only interactions marked animalUsable are tracked, once each.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction component = other.GetComponent<BaseInteraction>();
			if ((bool)component && component.animalUsable && !nearbyInteractions.Contains(component))
			{
				nearbyInteractions.AddLast(component);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		BaseInteraction component = other.GetComponent<BaseInteraction>();
		if ((bool)component && component.animalUsable && nearbyInteractions.Contains(component))
		{
			nearbyInteractions.Remove(component);
		}
	}

	/// <summary>
	/// Catnips and bubbles are appended in arrival order, without duplicate checks.
	/// </summary>
	public void RegisterCatnip(GameObject catnipObj)
	{
		nearbyCatnips.AddLast(catnipObj);
	}

	public void UnregisterCatnip(GameObject catnipObj)
	{
		nearbyCatnips.Remove(catnipObj);
	}

	public void RegisterBubble(GameObject bubbleObj)
	{
		nearbyBubbles.AddLast(bubbleObj);
	}

	public void UnregisterBubble(GameObject bubbleObj)
	{
		nearbyBubbles.Remove(bubbleObj);
	}
}
