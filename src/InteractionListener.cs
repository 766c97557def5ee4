using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Interactions/System/Listener")]
public class InteractionListener : MonoBehaviour
{
	private LinkedList<BaseInteraction> nearbyInteractions = new LinkedList<BaseInteraction>();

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

	/// <summary>
	/// Moves the nearest active interaction to the front, which MostImportantInteraction returns.
	/// </summary>
	private void Update()
	{
		float num = 0f;
		BaseInteraction baseInteraction = null;
		// Interactions deactivated or destroyed inside the trigger send no exit, so they leave the list here.
		foreach (BaseInteraction gone in nearbyInteractions.Where(i => i == null || !i.gameObject.activeInHierarchy).ToList())
		{
			nearbyInteractions.Remove(gone);
		}
		foreach (BaseInteraction item in nearbyInteractions)
		{
			if (!item.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (baseInteraction == null)
			{
				baseInteraction = item;
				num = (base.gameObject.transform.position - item.gameObject.transform.position).magnitude;
				continue;
			}
			float magnitude = (base.gameObject.transform.position - item.gameObject.transform.position).magnitude;
			if (magnitude < num)
			{
				baseInteraction = item;
				num = magnitude;
			}
		}
		if (baseInteraction != null)
		{
			nearbyInteractions.Remove(baseInteraction);
			nearbyInteractions.AddFirst(baseInteraction);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction component = other.GetComponent<BaseInteraction>();
			// Only boxianUsable interactions are tracked, once each.
			if ((bool)component && component.boxianUsable && !nearbyInteractions.Contains(component))
			{
				nearbyInteractions.AddLast(component);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// An interaction deactivated before leaving is removed by Update instead.
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction component = other.GetComponent<BaseInteraction>();
			if ((bool)component && component.boxianUsable && nearbyInteractions.Contains(component))
			{
				nearbyInteractions.Remove(component);
			}
		}
	}
}
