/*
 * Tracks which MoveSpeedAffectingRegion triggers this object is inside and answers queries over
 * them. Trigger enter and exit add and remove regions, and the query methods skip null or inactive
 * entries, so a region that is destroyed or switched off stops counting without an exit event.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveSpeedAffectingRegionListener : MonoBehaviour
{
    protected List<MoveSpeedAffectingRegion> curRegions = new List<MoveSpeedAffectingRegion>();

    /// <summary>
    /// Drops every tracked region, so the object starts with none the next time it is used.
    /// </summary>
    public void OnDespawned()
    {
        curRegions.Clear();
    }

    void OnTriggerEnter(Collider other)
    {
        // Inactive colliders and colliders parented directly to this object are ignored, so the
        // object's own child triggers never register.
        if (!other.gameObject.activeInHierarchy || 
            other.gameObject.transform.parent == this.gameObject.transform)
        {
            return;
        }

        MoveSpeedAffectingRegion moveRegion = other.GetComponent<MoveSpeedAffectingRegion>();
        // The Contains check keeps each region in the list at most once.
        if (moveRegion != null && !curRegions.Contains(moveRegion))
        {
            curRegions.Add(moveRegion);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!other.gameObject.activeInHierarchy || 
            other.gameObject.transform.parent == this.gameObject.transform)
        {
            return;
        }

        MoveSpeedAffectingRegion moveRegion = other.GetComponent<MoveSpeedAffectingRegion>();
        if (moveRegion != null) 
        {
            // List.Remove takes out only the first match, so Contains is still true afterwards
            // only if the region had been added twice.
            curRegions.Remove(moveRegion);

            if (ConstantsManager.DoDebugChecks && curRegions.Contains(moveRegion))
            {
                DebugConsole.LogError("Error - MoveSpeedAffectingRegion '" + other.gameObject.name + "' somehow managed to get tracked twice by the MoveSpeedAffectingRegionListener on " + this.gameObject.name + ". This is bad.");
            }
        }
    }


    /// <summary>
    /// Returns true for the first active region with a nonzero push; an empty list gives false.
    /// </summary>
    public bool HasPushForce()
    {
        foreach (MoveSpeedAffectingRegion region in curRegions)
        {
            if (region == null || !region.IsActive) continue;

            if (region.GetPushForce() != Vector3.zero)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Any one active region with disablesGravity turns gravity off; with no regions gravity stays
    /// on.
    /// </summary>
    public bool HasGravityEnabled()
    {
        foreach (MoveSpeedAffectingRegion region in curRegions)
        {
            if (region == null || !region.IsActive) continue;

            if (region.disablesGravity)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sums the push of all active regions, so overlapping regions add together; with none the
    /// result is Vector3.zero.
    /// </summary>
    public Vector3 GetTotalPushForce()
    {
        Vector3 totalForce = Vector3.zero;

        foreach (MoveSpeedAffectingRegion region in curRegions)
        {
            if (region == null || !region.IsActive) continue;

            totalForce += region.GetPushForce();
        }

        return totalForce;
    }
}
