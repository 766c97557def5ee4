/*
 * Wraps a RaycastHit so that sorting a list of them orders hits by distance, nearest first.
 */
using UnityEngine;
using System;


public class SortableRaycastHit : IComparable <SortableRaycastHit>
{
	public RaycastHit hit;

	public SortableRaycastHit(RaycastHit newHit)
	{
		hit = newHit;	
	}

	public int CompareTo(SortableRaycastHit other)
	{
		return hit.distance.CompareTo(other.hit.distance);
	}
}
