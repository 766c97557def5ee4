using UnityEngine;

public class SideScrollingStoneAI : SideScrollingWalkAI
{
	private const float StoneSizedBounceWhenShotForce = 60f; //Force with which the stone bounces directly away from its attacker
	/// <summary>
	/// Any downward speed beyond this turns on the stomp damage volume; the thud plays on the first
	/// frame after the speed falls back under it.
	/// </summary>
	private const float MinFallVelocityForDamage = -5f; //Stones only hurt if they fall with high-ish velocity (on their own)
	
	public AudioClip thudSound; //Only for the stones. Played when you step on the ground.
	public GameObject stompDamageVolume; //Attach to hide/show at our speeds.
	
	public bool respondsToKnockbacks = true;
	
	bool fallingAtThudSpeed = false;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		//Check for hitting the the ground for a THUD
		if (movementComp.GetSideVelocity().y < MinFallVelocityForDamage)
		{
			fallingAtThudSpeed = true;
			
			//Show our thud damage volume
			if (stompDamageVolume != null)
				stompDamageVolume.SetActive(true);
		}
		else
		{
			if (fallingAtThudSpeed)
			{
				fallingAtThudSpeed = false;
				if (thudSound != null)
					AudioSourceEx.PlayClipAtPointModulated(thudSound, gameObject.transform.position, 0.95f, 1f, 0.95f, 1f, 10f, 500f, false);
			}
			
			//Hide our thud damage volume
			if (stompDamageVolume != null)
				stompDamageVolume.SetActive(false);
		}
	}
	
	public override bool WasShot (GameObject shooterObj, Vector3 bulletVelocity, BulletManager.AmmoType shotByAmmoType, float shotAmmoIntensity)
	{
		// Unlike the base class, WasShot is never called here and this always returns true, so a
		// stone never takes bullet damage.
		bulletVelocity.Normalize();
		if (respondsToKnockbacks && shotByAmmoType == BulletManager.AmmoType.Knockback)
		{
			float dotToUp = Vector3.Dot(bulletVelocity, Vector3.up);
			Vector3 bounceDir = Vector3.zero;
			// A shot more than about 37 degrees from straight up sends the stone straight up; a
			// shot more than 37 degrees below horizontal leaves bounceDir zero, so nothing
			// happens.
			if (dotToUp > 0.8f)
			{
				bounceDir = Vector3.up;
			}
			else if (dotToUp > -0.8f)
			{
				//Check direction to figure out which way to bounce
				if (Vector3.Dot(bulletVelocity, movementComp.CurSideScrollingRight) > 0f)
					bounceDir = movementComp.CurSideScrollingRight;
				else
					bounceDir = -movementComp.CurSideScrollingRight; //Go left
				
				// Adding 1 to y and normalizing gives a 45 degree arc. For example (1,0,0) becomes
				// (0.707,0.707,0) at force 60.
				bounceDir.y += 1f;
				bounceDir.Normalize();
			}
			
			if (bounceDir.sqrMagnitude > 0f)
				movementComp.Set3DVelocity(bounceDir * StoneSizedBounceWhenShotForce);
		}
		
		return true;
	}
}
