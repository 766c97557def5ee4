/*
 * Describes a region that changes movement: assist and resist percentages, a push force along the
 * region's forward axis, and a gravity toggle, read by movement code. It can be gated by an
 * optional Switch and shows that on/off state by toggling particle emission in Update. Movement
 * inside it can be echoed to another object.
 */
using UnityEngine;

[AddComponentMenu("Regions/Move Speed Affecting")]
public class MoveSpeedAffectingRegion : MonoBehaviour
{
	public GameObject movementEchoTarget = null;
	public string movementEchoMessage = null;

	public Vector2 moveAssistivePercentage = new Vector2( 0f, 0f );
	public Vector2 moveResistivePercentage = new Vector2( 0f, 0f );
	public float pushForce = 0f;
	public bool disablesGravity = false;

	public Switch parentSwitch = null;
	public ParticleSystem[] movementParticles = null;
	
	/// <summary>
	/// Last seen IsActive value, compared each Update to detect a change.
	/// </summary>
	protected bool lastActive = false;
	/// <summary>
	/// Starts true so the first Update syncs particle emission with the initial state.
	/// </summary>
	protected bool activeStateDirty = true;
	
	/// <summary>
	/// False when this object is inactive in the hierarchy or when a parent switch exists and is
	/// off.
	/// </summary>
	public bool IsActive
	{
		get
		{
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			
			if ( ( parentSwitch != null ) && ( !parentSwitch.SwitchState ) )
			{
				return false;
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// Follows the parent switch's object when there is one, otherwise this object.
	/// </summary>
	public bool IsDespawned
	{
		get
		{
			if ( parentSwitch != null )
			{
				return !parentSwitch.gameObject.activeInHierarchy;
			}
			else
			{
				return !gameObject.activeInHierarchy;
			}
		}
	}
	
	public void OnSpawned()
	{
	}
	
	public void OnDespawned()
	{
	}
	
	public void Update()
	{
		if ( lastActive != IsActive )
		{
			activeStateDirty = true;
		}
		
		lastActive = IsActive;
			
		// Emission is only rewritten on a frame where the state changed, or on the first frame.
		if ( activeStateDirty && movementParticles != null && movementParticles.Length > 0 )
		{
			foreach ( ParticleSystem curParticle in movementParticles ) 
			{
				curParticle.enableEmission = IsActive;
			}
		}
		
		activeStateDirty = false;
	}
	
	/// <summary>
	/// Measures the unsigned angle from the side-scrolling right to the region's forward, gives it
	/// a sign using the plane normal, then rotates (pushForce,0,0) about z by it. With right
	/// (1,0,0), normal (0,0,-1) and forward (0,1,0), the angle is 90 and the cross (0,0,1) dots
	/// negative, so the result is (0,pushForce).
	/// </summary>
	public Vector2 GetRotatedPushForce( Vector3 sideScrollingRight, Vector3 sideScrollingNormal )
	{
		float rotateAngle = Vector3.Angle( sideScrollingRight, gameObject.transform.forward );
		if (Vector3.Dot(Vector3.Cross(sideScrollingRight, gameObject.transform.forward), sideScrollingNormal) > 0.0f)
		{
			rotateAngle *= -1f;
		}
		
		Vector3 pushVec = Vector3.zero;
		pushVec.x = pushForce;
		pushVec = Quaternion.AngleAxis( rotateAngle, new Vector3( 0f, 0f, 1f ) ) * pushVec;
		
		Vector2 finalResult;
		finalResult.x = pushVec.x;
		finalResult.y = pushVec.y;
		
		return finalResult;
	}
	
	/// <summary>
	/// World-space push along the region's forward axis, unlike the in-plane rotated version.
	/// </summary>
	public Vector3 GetPushForce()
	{
		return ( gameObject.transform.forward * pushForce );
	}
	
	/// <summary>
	/// Forwards the move vector by SendMessage only while the region is active; without an echo
	/// target nothing is sent.
	/// </summary>
	public void MovementInRegion( Vector3 moveVec )
	{
		if ( movementEchoTarget != null )
		{
			if ( !IsActive )
			{
				return;
			}
			
			// Ugly, but lets people set without a specific target.
			if (movementEchoTarget == null)
				return;
			
			movementEchoTarget.SendMessage( movementEchoMessage, moveVec );
		}
	}
}
