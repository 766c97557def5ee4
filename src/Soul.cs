/*
 * Base health and status state for characters. It holds current health clamped to MaxHealth, timed
 * immunity after damage, permanent immunity and stun flags, and an optional refill to full health
 * a set time after reaching zero. Setting CurHealth broadcasts Died at zero, or Damaged on a drop
 * below max, to the object and its children. Update counts the immunity and refill timers down in
 * world-scaled time.
 */
using UnityEngine;


public class Soul : MonoBehaviour
{
	public enum GenderType
	{
		Male,
		Female,
		Other
	}
	
	public		int			MaxHealth = 2;
	protected	int			curHealth = 2;
	
	public		GenderType	Gender;
	
	public		float		TimeToRestoreHealth = 0.0f;
	protected	float		remainingTimeToRestoreHealth = 0.0f;
	public		float		postDamageImmunityLength = 0.0f;
	protected	float		postDamageImmunityRemaining = 0;
			
	protected	bool		isDamageImmune = false;
	protected	bool		isMoveStunned = false;
	protected	bool		isInteractStunned = false;

	
	private		string		uniqueState = null;
	
	
	
	
	public virtual int CurHealth
	{
		get
		{
			return curHealth;
		}
		
		
		set
		{			
			// Negative or unchanged values are ignored, so health never goes below zero and
			// repeated sets do not broadcast again.
			if(value >= 0 && curHealth != value)
			{
				float oldHealth = curHealth;
				
				curHealth = value;
				
				if(curHealth > MaxHealth)
					curHealth = MaxHealth;
				
				
				if(curHealth == 0)
				{
					gameObject.BroadcastMessage ("Died", SendMessageOptions.DontRequireReceiver);
				}
				else if(curHealth < oldHealth && curHealth < MaxHealth)
				{
					// Dropping to a value still at max sends no Damaged. For example, with max 2,
					// going from 2 to 1 broadcasts Damaged and starts immunity.
					gameObject.BroadcastMessage ("Damaged", SendMessageOptions.DontRequireReceiver);
					postDamageImmunityRemaining = postDamageImmunityLength;
				}
			}
		}
	}
	

	public bool IsDamageImmune
	{
		get
		{
			// Timed immunity takes precedence over the flag, so setting IsDamageImmune to false
			// does not end it early.
			if(postDamageImmunityRemaining > 0)
				return true;
			
			return isDamageImmune;
		}
		
		set
		{
			isDamageImmune = value;
		}
	}
	
	public float DamageImmunePercentRemaining
	{
		get
		{
			// Fraction of immunity time left, scaled just below 1 so 1.0 means the permanent flag;
			// a zero length gives zero.
			float percentage = postDamageImmunityLength > 0f ? postDamageImmunityRemaining / postDamageImmunityLength * 0.99999f : 0f;
			
			if(isDamageImmune)
			{
				percentage = 1.0f;
			}
			
			return percentage;
		}
	}


	//	Handling the stun state
	public bool IsMoveStunned
	{
		get
		{
			// Zero health always counts as stunned, whatever the stored flag says.
			if(CurHealth <= 0)
				return true;
			
			return isMoveStunned;
		}
		
		set
		{
			if(isMoveStunned != value)
			{
				isMoveStunned = value;
			}
		}
	}
	

	//	Handling the stun state
	public bool IsInteractStunned
	{
		get
		{
			if(CurHealth <= 0)
				return true;
			
			return isInteractStunned;
		}
		
		set
		{
			if(isInteractStunned != value)
			{
				isInteractStunned = value;
			}
		}
	}
	
	
	
	
	public string UniqueState
	{
		get
		{
			return uniqueState;
		}
		
		
		set
		{
			// An empty string is stored as null, so readers only need to check for null.
			if(string.IsNullOrEmpty(value) == true)
			{
				uniqueState = null;
			}
			else
			{
				uniqueState = value;
			}
		}
	}
	
	
	
	public virtual void Awake()
	{
	
	}
	
	public virtual void Start () 
	{
		// Every soul starts at full health; PlayerSoul restores saved health after calling this.
		CurHealth = MaxHealth;
	}
	
	
	public virtual void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
	
		
		if(postDamageImmunityRemaining > 0)
		{
			postDamageImmunityRemaining -= deltaTime;
			
			if(postDamageImmunityRemaining < 0)
			{
				postDamageImmunityRemaining = 0;
			}
		}
		
		
		if(TimeToRestoreHealth > 0 && CurHealth == 0)
		{
			// The countdown is armed on the first frame at zero health and runs only while
			// TimeToRestoreHealth is positive. For example, with 3, health refills 3 world-seconds
			// later.
			if(remainingTimeToRestoreHealth == 0)
				remainingTimeToRestoreHealth = TimeToRestoreHealth;
		
			remainingTimeToRestoreHealth -= deltaTime;
			
			if(remainingTimeToRestoreHealth <= 0)
			{
				remainingTimeToRestoreHealth = 0;
				CurHealth = MaxHealth;
			}
		}
	}
}
