/*
 * Walking soul that deactivates itself at start when the FrankyInJail global flag is nonzero. Its
 * health setter broadcasts Damaged and restarts post-damage immunity on any drop.
 */
using UnityEngine;


public class FrankySoul : WalkSoul
{
	public SideScrollingWalkAnimation animationComp;
	
	
	
	public override int CurHealth 
	{
		get
		{
			return curHealth;
		}
		
		
		set
		{			
			if(value >= 0 && curHealth != value)
			{
				if(value < curHealth)
				{
					gameObject.BroadcastMessage ("Damaged", SendMessageOptions.DontRequireReceiver);
					postDamageImmunityRemaining = postDamageImmunityLength;
				}
			}
		}
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	
	public override void Start () 
	{
		base.Start();
		
		if(PersistenceManager.GetGlobalFlag("FrankyInJail") != 0)
			gameObject.SetActive(false);
	}
	
	
	
	
	
	public override void Update()
	{
		base.Update();
	}
	
	
	
}
