/*
 * Fires a burst of bubbles while the trigger is held: FireBullet records the shooter and its
 * RevolverTool and arms the burst, Update spawns one bubble per ShotDelay in a random cone around
 * the tool's aim, and TriggerReleased or the bubble count ends it.
 */
using System;
using UnityEngine;

public class BubbleBulletHandler : BulletHandler
{
	private bool triggerIsDown = false;
	private float timeToNextShot = 0.0f;
	private int numBubblesShot = 0;
	private GameObject ourShooterObj;
	private RevolverTool ourShooterRevolverComp;
	
	public float ShotDelay = 0.08f;
	public float ShotConeVertAngle = 15.0f;
	public float ShotConeHorizAngle = 5.0f;
	public int MaxBubblesPerShot = 6;
	
	public override BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Bubble; }
	}


	public override string AmmoForUIPrefabName {
		get { return "Bubble Bullet For UI"; }
	} 
	public override string AmmoBoxForUIPrefabName {
		get { return "Bubble Bullet Box For UI"; }
	}

	public void Update() {
		// Only for showing the gun - the bubbles themselves are child class dependent
		if (triggerIsDown) {
			float realDeltaTime = Time.deltaTime*ConstantsManager.WorldTimeScale;
			timeToNextShot -= realDeltaTime;
			// Resetting to ShotDelay instead of adding it means at most one bubble per frame; a
			// 0.2 s frame still yields one.
			while (timeToNextShot <= 0.0f) {
				timeToNextShot = ShotDelay;
				if (ourShooterObj != null && ourShooterRevolverComp != null) {
					Vector3 shotVec = ourShooterRevolverComp.ToolDir;
					Vector3 horizCross = Vector3.Cross(shotVec,Vector3.up);
					horizCross.Normalize();
					// Tilts up or down within ShotConeVertAngle around the horizontal axis across
					// the aim, then left or right within ShotConeHorizAngle around world up.
					shotVec = Quaternion.AngleAxis(UnityEngine.Random.Range(-ShotConeVertAngle,ShotConeVertAngle),horizCross)*shotVec;
					shotVec = Quaternion.AngleAxis(UnityEngine.Random.Range(-ShotConeHorizAngle,ShotConeHorizAngle),Vector3.up)*shotVec;

					Vector3 shotPos = ourShooterRevolverComp.BulletStartPos;
					Quaternion quatToBullet = Quaternion.LookRotation(shotVec);
					BulletManager.SpawnBullet(OurAmmoType,1.0f,ourShooterObj,shotPos,quatToBullet);
					numBubblesShot++;
					// The count is checked after incrementing, so with the default of 6 the burst
					// stops after the seventh bubble.
					if (numBubblesShot > MaxBubblesPerShot) {
						triggerIsDown = false;
					}

					if (fireSound != null) {
						AudioSourceEx.PlayClipAtPointModulated(fireSound,shotPos,0.8f,1.0f,0.8f,1.0f,10,500);
					}
				}
			}
		}
	}

	public override GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.FireBullet(ammoType,ammoIntensity,shooterObj,gunObj,shotPos,shotVec);
		ourShooterObj = shooterObj;
		ourShooterRevolverComp = gunObj.GetComponent<RevolverTool>();
		triggerIsDown = true;
		// Zero makes the first bubble spawn on the next Update; the bubbles come from Update, so
		// nothing is returned.
		timeToNextShot = 0.0f;
		numBubblesShot = 0;
		return null;
	}

	public override void TriggerReleased(BulletManager.AmmoType ammoType, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		base.TriggerReleased(ammoType,shooterObj,gunObj,shotPos,shotVec);
		ourShooterObj = null;
		ourShooterRevolverComp = null;
		triggerIsDown = false;
	}
}
