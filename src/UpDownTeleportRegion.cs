/*
 * Holds a name, a target and a hide flag for an up teleport and a down teleport, with no behaviour
 * of its own.
 */
using UnityEngine;

[AddComponentMenu("Regions/Up Down Teleport")]
public class UpDownTeleportRegion : MonoBehaviour
{
	public string		upTeleportName;
	public TeleportTarget	upTeleportTarget;
	public bool			hideUpTeleport;
	
	public string		downTeleportName;
	public TeleportTarget	downTeleportTarget;
	public bool			hideDownTeleport;
}
