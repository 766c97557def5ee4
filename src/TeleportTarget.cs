using UnityEngine;

[AddComponentMenu("Movement/Teleport Target")]
public class TeleportTarget : MonoBehaviour
{
	public enum TeleportType
	{
		Hard,
		Walk,
		Climb,
        Fly,
        Jump,
        Unique,
		
		/// <summary>
		/// NumTypes counts the entries and is not itself a teleport type.
		/// </summary>
		NumTypes
	};
	
	private const float GizmoRenderDis = 60f;
	private const float GizmoRenderDisToFade = 55f;
	private const float GizmoRadius = 0.5f;
	
	public TeleportType teleportType = TeleportType.Hard;
	public float teleportSpeed = 0f;
	public float teleportTime = 1.0f; // Used by some non-default teleportation methods.
    public float jumpStrength = 1f; // Used to lerp between the normal speed and the jumpy speed up to global parabola representing the movement.
	public TeleportTarget nextTarget = null;
    public string uniqueTeleportType = "";
	
	private void OnDrawGizmos()
	{
		Vector3 camPos = Camera.current.gameObject.transform.position;
		float dis = Vector3.Distance(camPos, gameObject.transform.position);
		if (dis < GizmoRenderDis)
		{
			Color gizmoColor = Color.white;
			// The sphere is opaque up to 55 units from the camera, then fades linearly to
			// invisible at 60. Example: at 57.5 the alpha is 0.5.
			gizmoColor.a = 1f - Mathf.Clamp( (dis - GizmoRenderDisToFade) / (GizmoRenderDis - GizmoRenderDisToFade), 0f, 1f );
			
			Gizmos.color = gizmoColor;
			Gizmos.DrawWireSphere(gameObject.transform.position, GizmoRadius);
		}
	}
	
	public virtual void TeleportReached(GameObject teleportingObj)
	{
	}
}
