/*
 * Tracks, for the object it sits on, nearby interactions marked animalUsable, plus catnip and
 * bubble objects that others register, and exposes the head of each list as the most important
 * one. Interactions come and go through trigger events, while catnip and bubbles come and go
 * through the Register and Unregister calls. Each Update drops inactive catnip and bubbles, drops
 * bubbles 10 or more units above this object, and moves the nearest interaction to the front.
 * Catnip and bubbles keep registration order.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Interactions/System/FrankyListener")]
public class FrankyInteractionListener : MonoBehaviour
{
	private const float BubbleHeightLoseInterest = 10f;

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
		// Removals are collected first because a LinkedList cannot be changed while foreach is
		// enumerating it.
		List<GameObject> toRemove = new List<GameObject>();
		foreach (GameObject nearbyCatnip in nearbyCatnips)
		{
			if (!nearbyCatnip.activeInHierarchy)
			{
				toRemove.Add(nearbyCatnip);
			}
		}
		foreach (GameObject catnipObj in toRemove)
		{
			nearbyCatnips.Remove(catnipObj);
		}
		toRemove.Clear();
		foreach (GameObject nearbyBubble in nearbyBubbles)
		{
			if (!nearbyBubble.activeInHierarchy)
			{
				toRemove.Add(nearbyBubble);
			}
			else if (nearbyBubble.transform.position.y - gameObject.transform.position.y >= BubbleHeightLoseInterest)
			{
				toRemove.Add(nearbyBubble);
			}
		}
		foreach (GameObject bubbleObj in toRemove)
		{
			nearbyBubbles.Remove(bubbleObj);
		}
		toRemove.Clear();
		float nearestDistance = 0f;
		BaseInteraction nearestInteraction = null;
		// A linear scan for the smallest distance, in which ties keep the earlier entry.
		foreach (BaseInteraction interaction in nearbyInteractions)
		{
			if (nearestInteraction == null)
			{
				nearestInteraction = interaction;
				nearestDistance = (gameObject.transform.position - interaction.gameObject.transform.position).magnitude;
				continue;
			}
			float distance = (gameObject.transform.position - interaction.gameObject.transform.position).magnitude;
			if (distance < nearestDistance)
			{
				nearestInteraction = interaction;
				nearestDistance = distance;
			}
		}
		if (nearestInteraction != null)
		{
			nearbyInteractions.Remove(nearestInteraction);
			nearbyInteractions.AddFirst(nearestInteraction);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.activeInHierarchy)
		{
			BaseInteraction interaction = other.GetComponent<BaseInteraction>();
			if (interaction && interaction.animalUsable && !nearbyInteractions.Contains(interaction))
			{
				nearbyInteractions.AddLast(interaction);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		BaseInteraction interaction = other.GetComponent<BaseInteraction>();
		if (interaction && interaction.animalUsable && nearbyInteractions.Contains(interaction))
		{
			nearbyInteractions.Remove(interaction);
		}
	}

	public void RegisterCatnip(GameObject catnipObj)
	{
		// There is no duplicate check, so registering twice adds two nodes, and Remove drops only
		// the first match.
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
