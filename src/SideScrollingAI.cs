/*
 * Base component for side-scrolling characters. It turns a 2D local aim into a world aim direction
 * each frame, tracks which tool is in hand and whether it is equipped, and forwards tool commands
 * to that tool. It also exposes stun and ground state stored on the soul component. Subclasses
 * override the virtual hooks, and ToolWasEquipped must set a tool before EquipTool has any effect.
 */
using UnityEngine;

// Methods that all SideScroller AI types must implement (player and opponents)
public class SideScrollingAI : MonoBehaviour {
	protected const float	BounceWhenShotForce	=  60.0f;
	
	public SideScrollSoul				soulComp		= null;
	public SideScrollingMovement    	movementComp	= null;
	
	protected bool						isAiming 			= false;
	protected BaseTool					toolInHand 			= null;
	protected Vector2					localAimDirection 	= Vector2.zero;
	protected Vector3					aimDirection 		= Vector2.zero;
	protected float						aimVerticalOffset	= 2.0f;
	
	public bool IsAiming
	{
		get {
			return isAiming;
		}
	}
	
	public Vector2 LocalAimDirection
	{
		get {
			return localAimDirection;
		}
	}
	
	public Vector3 AimDirection
	{
		get {
			return aimDirection;
		}
	}
	
	public float AimVerticalOffset
	{
		get {
			return aimVerticalOffset;
		}
	}

	public BaseTool ToolInHand
	{
		get {
			return toolInHand;
		}
	}
	
	/// <summary>
	/// Reads and writes go straight to soulComp, which must be assigned before use.
	/// </summary>
	public bool IsMoveStunned
	{
		get {
			return soulComp.IsMoveStunned;
		}
		set {
			soulComp.IsMoveStunned = value;
		}
	}
	
	public bool IsInteractStunned
	{
		get {
			return soulComp.IsInteractStunned;
		}
		set {
			soulComp.IsInteractStunned = value;
		}
	}
	
	public bool IsGrounded
	{
		get {
			return soulComp.IsGrounded;
		}
	}

	public virtual void Awake() {
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update() {
			
		// A zero local aim keeps the last world direction instead of producing a zero vector.
		if (localAimDirection.x != 0.0f || localAimDirection.y != 0.0f) {
			Quaternion rotateAmountBy90 = Quaternion.Euler(0.0f,-90.0f,0.0f);

			aimDirection.x = localAimDirection.x;
			aimDirection.y = localAimDirection.y;
			aimDirection.z = 0.0f;
			
			// The extra -90 degree yaw maps local x onto the object's forward axis. With no object
			// rotation, a local aim of (1, 0) becomes world (0, 0, 1).
			aimDirection = gameObject.transform.rotation * rotateAmountBy90 * aimDirection;
			aimDirection.Normalize();
		}
	}
	
	public virtual void EquipTool()
	{
		// isAiming doubles as the equipped flag, so repeated calls do nothing until DequipTool
		// runs.
		if (isAiming) {
			return;
		}
		
		if (toolInHand==null) {
			return;
		}
		
		isAiming = true;
		toolInHand.EquipTool(gameObject);
		toolInHand.gameObject.SetActive(true);
	}
	
	public virtual void DequipTool()
	{	
		if (!isAiming) {
			return;
		}
		
		if (toolInHand==null) {
			return;
		}
		
		isAiming = false;
		toolInHand.DequipTool();
		toolInHand.gameObject.SetActive(false);
	}
		
	public virtual void NextToolFunction()
	{
		if (toolInHand!=null) {
			toolInHand.NextToolFunction();
		}
	}
	
	public virtual void RandomizeToolFunction()
	{
		if (toolInHand!=null) {
			toolInHand.RandomizeToolFunction();
		} 
	}
	
	public virtual void PrevToolFunction()
	{
		if (toolInHand!=null) {
			toolInHand.PrevToolFunction();
		}
	}
	
	public virtual void StartTool()
	{
		if (toolInHand!=null) {
			toolInHand.StartTool();
		}
	}
	
	public virtual void StopTool()
	{
		if (toolInHand!=null) {
			toolInHand.StopTool();
		}
	}
	
	public virtual void ToolSpecial() 
	{
		if (toolInHand!=null) {
			toolInHand.ToolSpecial();
		}
	}
	
	
	/// <summary>
	/// Reports whether the hit counted: false when the soul is immune, true otherwise. No force is
	/// applied here.
	/// </summary>
	public virtual bool WasShot(GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity) {
		if (soulComp.IsDamageImmune) {
			return false;
		}
		
		// Getting shot does not make the AI (player or opponent) get pushed around
		return true;
	}

	public virtual void ToolWasEquipped(BaseTool newTool) {
		// The outgoing tool is dequipped, but its object is not deactivated here.
		if (toolInHand != null) {
			toolInHand.DequipTool();
		}
		
		toolInHand = newTool;
		
		// The new tool starts dequipped and hidden, so the character must call EquipTool before
		// using it.
		if (toolInHand != null) {
			toolInHand.DequipTool();
			toolInHand.gameObject.SetActive(false);
			isAiming = false;
		}
	}
	
	public virtual void Damaged() {
	}

	public virtual void Died() {
	}
}
