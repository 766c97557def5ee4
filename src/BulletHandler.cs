using UnityEngine;

/// <summary>
/// Per-ammo firing behaviour. Returns the spawned bullet, or null when nothing is spawned at fire
/// time. Overrides should call base.FireBullet so the fire sound still plays.
/// </summary>
public class BulletHandler : MonoBehaviour
{
	public AudioClip fireSound;
	public float shotHitDistance = 100.0f;

	public virtual BulletManager.AmmoType OurAmmoType {
		get { return BulletManager.AmmoType.Empty; }
	}

	/// <summary>
	/// Null means this ammo has no UI prefab.
	/// </summary>
	public virtual string AmmoForUIPrefabName {
		get { return null; }
	} 
	public virtual string AmmoBoxForUIPrefabName {
		get { return null; }
	} 

	public virtual GameObject FireBullet(BulletManager.AmmoType ammoType, float ammoIntensity, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
		// Just play the sound. Clls that implement this should rather call base.FireBullet rather than
		// implementing this again without it though.
		if (fireSound != null) {
			AudioSourceEx.PlayClipAtPointModulated(fireSound,shotPos,0.95f,1.0f,0.95f,1.0f,10,500);
		}
		return null;
	}

	public virtual void TriggerReleased(BulletManager.AmmoType ammoType, GameObject shooterObj, GameObject gunObj, Vector3 shotPos, Vector3 shotVec) {
	}

}
