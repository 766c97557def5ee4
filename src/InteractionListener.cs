/*
 * Keeps the interactions with boxianUsable set that are inside this object's trigger, and exposes
 * the nearest one. Trigger enter adds an active interaction once, and trigger exit removes it if
 * it is still active. Each Update first prunes destroyed or inactive entries, then moves the
 * closest remaining one to the head of the list, which MostImportantInteraction reads.
 */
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

	private void Update()
	{
		float nearestDistance = 0f;
		BaseInteraction nearestInteraction = null;
		// Interactions deactivated or destroyed inside the trigger send no exit, so they leave the list here.
		foreach (BaseInteraction gone in nearbyInteractions.Where(i => i == null || !i.gameObject.activeInHierarchy).ToList())
		{
			nearbyInteractions.Remove(gone);
		}
		// Distance is measured between transform positions. Ties keep the earlier entry, so last
		// frame's head stays chosen when distances are equal.
		foreach (BaseInteraction interaction in nearbyInteractions)
		{
			if (!interaction.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (nearestInteraction == null)
			{
				nearestInteraction = interaction;
				nearestDistance = (base.gameObject.transform.position - interaction.gameObject.transform.position).magnitude;
				continue;
			}
			float distance = (base.gameObject.transform.position - interaction.gameObject.transform.position).magnitude;
			if (distance < nearestDistance)
			{
				nearestInteraction = interaction;
				nearestDistance = distance;
			}
		}
		if (nearestInteraction != null)
		{
			// Only the nearest entry is moved to the front. The rest keep their arrival order.
			nearbyInteractions.Remove(nearestInteraction);
			nearbyInteractions.AddFirst(nearestInteraction);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction interaction = other.GetComponent<BaseInteraction>();
			if (interaction && interaction.boxianUsable && !nearbyInteractions.Contains(interaction))
			{
				nearbyInteractions.AddLast(interaction);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// An interaction deactivated before leaving is removed by Update instead.
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction interaction = other.GetComponent<BaseInteraction>();
			if (interaction && interaction.boxianUsable && nearbyInteractions.Contains(interaction))
			{
				nearbyInteractions.Remove(interaction);
			}
		}
	}
}
