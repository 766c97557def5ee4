/*
 * Base for things that can be interacted with. ActivateInteraction runs DoInteraction at once or,
 * when a teleport target is set, starts the activator's custom teleport and delays DoInteraction
 * by the first target's time, counted down in Update with world-scaled time. A lockout summed over
 * the whole teleport chain keeps IsInteractionEnabled false in the meantime. Subclasses override
 * DoInteraction, GetInteractionName and the nearest-to-player hook.
 */
using UnityEngine;

[AddComponentMenu("Interactions/System/BaseInteraction")]
public class BaseInteraction : MonoBehaviour
{
	public bool boxianUsable = true;
	protected bool interactionEnabled = true;
	
	public bool animalUsable = false;
	
	public TeleportTarget interactionTeleport = null;
	private float timeToDoInteraction = 0.0f;
	private GameObject objToDoInteraction = null;
	
	private float lockoutTimeRemaining = 0.0f;
	
	private bool isNearestInteractionToPlayer = false;
	
	public bool IsNearestInteractionToPlayer
	{
		get
		{
			return isNearestInteractionToPlayer;
		}
		
		set
		{
			// The hook fires only when the value changes, and it runs before the stored flag
			// updates, so the property still returns the old value inside an override.
			if (value != isNearestInteractionToPlayer)
			{
				NearestInterationToPlayer(value);
			}
			
			isNearestInteractionToPlayer = value;
		}
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void OnEnable()
	{
	}
	
	public virtual void OnDisable()
	{
	}
	
	public virtual void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;

		if (timeToDoInteraction > 0.0f)
		{
			timeToDoInteraction -= deltaTime;
			
			if (timeToDoInteraction <= 0.0f)
			{
				DoInteraction(objToDoInteraction);
				timeToDoInteraction = 0.0f;
				objToDoInteraction = null;
			}
		}
		
		if (lockoutTimeRemaining > 0.0f)
		{
			lockoutTimeRemaining -= deltaTime;
			
			//clamp to 0
			if (lockoutTimeRemaining <= 0.0f)
			{
				lockoutTimeRemaining = 0.0f;
			}
		}
	}
		
	//Return null to hide if on-screen interaction convention is used.
	public virtual string GetInteractionName()
	{
		return null;
	}

	public virtual bool IsInteractionVisible()
	{
		if (IsInteractionEnabled() == false)
		{
			return false;
		}
		
		return true;
	}
	
	public virtual bool IsInteractionEnabled()
	{
		if (gameObject.activeInHierarchy == false)
		{
			return false;
		}
		
		if (interactionEnabled == false)
		{
			return false;
		}
		
		if (lockoutTimeRemaining > 0.0f)
		{
			return false;
		}
		
		return true;
	}
	
	public virtual void ActivateInteraction(GameObject activatorObj)
	{
		if (interactionTeleport != null && activatorObj != null)
		{
			timeToDoInteraction = interactionTeleport.teleportTime;
			objToDoInteraction = activatorObj;
			SideScrollingWalkMovement playerScript = activatorObj.GetComponent<SideScrollingWalkMovement>();
			if (playerScript != null)
			{
				playerScript.ActivateCustomTeleport(interactionTeleport, false);
			}
			
			// The lockout is the sum of every teleport time in the chain; targets of 0.5 s and 1.0
			// s lock the interaction for 1.5 s.
			TeleportTarget nextTarget = interactionTeleport;
			lockoutTimeRemaining = nextTarget.teleportTime;
			while (nextTarget.nextTarget != null)
			{
				nextTarget = nextTarget.nextTarget;
				lockoutTimeRemaining += nextTarget.teleportTime;
			}
			// The last target in the chain is moved to 0.1 units above the activator and given the
			// activator's facing.
			nextTarget.gameObject.transform.position = activatorObj.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
			nextTarget.gameObject.transform.rotation = activatorObj.transform.rotation;
		}
		else
		{
			DoInteraction(activatorObj);
		}
	}
	
	protected virtual void DoInteraction(GameObject activatorObj)
	{
	}
	
	protected virtual void NearestInterationToPlayer(bool currentlyNearest)
	{
	}
}
