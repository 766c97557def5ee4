/*
 * Defines a side-scrolling plane from this object's BoxCollider. Getters give its right, up and
 * normal axes, and the plane centre is the box centre pushed along the normal by an offset. Start
 * caches the collider, and editor gizmos draw the plane as horizontal lines plus a normal marker.
 */
using UnityEngine;

[AddComponentMenu("Regions/Side Scrolling")]
public class SideScrollingRegion : MonoBehaviour
{
	/// <summary>
	/// Spacing in world units between gizmo lines.
	/// </summary>
	static float gizmoPathingPlaneLineDensity = 0.9f;
	static Color gizmoPathingPlaneColor = new Color( 0.1f, 0.2f, 0.85f, 1f );
	
	/// <summary>
	/// Distance to push the plane centre along the normal.
	/// </summary>
	public float pathingPlaneOffset = 0f;
	
	/// <summary>
	/// Set in Start, so the axis and centre getters need Start to have found a BoxCollider first.
	/// </summary>
	private BoxCollider regionBox = null;
	
	public Vector3 GetSideScrollingLeft()
	{
		return -regionBox.transform.right;
	}
	
	public Vector3 GetSideScrollingRight()
	{
		return regionBox.transform.right;
	}
	
	public Vector3 GetSideScrollingUp()
	{
		return regionBox.transform.up;
	}
	
	/// <summary>
	/// Taken from this object's transform, while the other axes come from the collider's.
	/// </summary>
	public Vector3 GetSideScrollingNormal()
	{
		return (-gameObject.transform.forward);
	}
	
	public Vector3 GetSideScrollingPlaneCenter()
	{
		// Adds the box's local centre directly, with no rotation or scale. Position (0,0,0),
		// centre (0,1,0), offset 2 and forward (0,0,1) give (0,1,-2).
		return (gameObject.transform.position + regionBox.center) + (GetSideScrollingNormal() * pathingPlaneOffset);
	}
	
	void Start()
	{
		regionBox = gameObject.GetComponent<BoxCollider>();
		if ( regionBox == null )
		{
			DebugConsole.LogError( "Error - SideScrollingRegion '"+gameObject.name+"' attached to an object with no BoxCollider. This is bad." );
		}
	}
	
	/// <summary>
	/// With visualisation on, planes draw at all times; otherwise only while selected.
	/// </summary>
	void OnDrawGizmos()
	{
		if ( ConstantsManager.VisualizeSideScrollingPlanes )
		{
			DrawRegionVis();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		if ( !ConstantsManager.VisualizeSideScrollingPlanes )
		{
			DrawRegionVis();
		}
	}
	
	private void DrawRegionVis()
	{
		// Fetched again because gizmos run in the editor, where Start may not have run.
		regionBox = gameObject.GetComponent<BoxCollider>();
		if ( regionBox != null )
		{
			Gizmos.color = gizmoPathingPlaneColor;
			
			Vector3 sideScrollingPlaneCenter = GetSideScrollingPlaneCenter();
			
			// Half-width and half-height vectors along the plane axes, from the box size.
			Vector3 sideScrollingPlaneWidth = new Vector3( 0f, 0f, 0f );
			Vector3 boxSideRight = GetSideScrollingRight();
			sideScrollingPlaneWidth.x = (boxSideRight.x * (regionBox.size.x / 2f));
			sideScrollingPlaneWidth.y = (boxSideRight.y * (regionBox.size.x / 2f));
			sideScrollingPlaneWidth.z = (boxSideRight.z * (regionBox.size.x / 2f));
			
			Vector3 sideScrollingPlaneHeight = new Vector3( 0f, 0f, 0f );
			Vector3 boxSideUp = GetSideScrollingUp();
			sideScrollingPlaneHeight.x = (boxSideUp.x * (regionBox.size.y / 2f));
			sideScrollingPlaneHeight.y = (boxSideUp.y * (regionBox.size.y / 2f));
			sideScrollingPlaneHeight.z = (boxSideUp.z * (regionBox.size.y / 2f));
			
			Vector3 lineDelta = new Vector3( 0f, 0f, 0f );
			lineDelta.x = (boxSideUp.x * gizmoPathingPlaneLineDensity);
			lineDelta.y = (boxSideUp.y * gizmoPathingPlaneLineDensity);
			lineDelta.z = (boxSideUp.z * gizmoPathingPlaneLineDensity);
			
			// Normal marker whose length is the half-height.
			Gizmos.DrawLine( sideScrollingPlaneCenter, sideScrollingPlaneCenter + (GetSideScrollingNormal() * sideScrollingPlaneHeight.magnitude) );
			
			float curLine = 0f;
			// Starts at the bottom edge and steps up by the density. A height of 2 gives lines at
			// 0, 0.9 and 1.8.
			Vector3 start = ( sideScrollingPlaneCenter - sideScrollingPlaneHeight - sideScrollingPlaneWidth );
			Vector3 end = ( sideScrollingPlaneCenter - sideScrollingPlaneHeight + sideScrollingPlaneWidth );
			while ( curLine <= regionBox.size.y )
			{
				Gizmos.DrawLine( start, end );
				
				start += lineDelta;
				end += lineDelta;
				
				curLine += gizmoPathingPlaneLineDensity;
			}
		}
	}
}
