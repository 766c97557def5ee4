/*
 * Fires a bullet each time the TimeLimitedLogic base calls ExecuteLogic, optionally capping how
 * many of its bullets exist at once. Update prunes destroyed or inactive bullets from
 * bulletsInAir, and ExecuteLogic checks the count before firing and adds each new bullet.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Interactions/Switches/Logic/Shoot Logic")]
public class ShootLogic : TimeLimitedLogic {
	private const float GizmoRenderDis = 60;
	private const float GizmoRenderDisToFade = 55; // When should the gizmo start fading.
	private const float GizmoRadius = 0.5f;
	
	public int maxBulletsInAir = 0;
	public BulletManager.AmmoType ammoType = BulletManager.AmmoType.Thud;
	public float ammoIntensity = 1;
	public bool isNormalBullet = true;
	
	/// <summary>
	/// Bullets fired by this component that have not yet been pruned; used only for the
	/// maxBulletsInAir cap.
	/// </summary>
	List<GameObject> bulletsInAir = new List<GameObject>();
	
	private void OnDrawGizmos () {
		Vector3 cameraPos = Camera.current.gameObject.transform.position;
		float distanceBetween = Vector3.Distance(cameraPos, gameObject.transform.position);
		
		if (distanceBetween < GizmoRenderDis) {
			Color gizmoColor = Color.red;
			// Alpha stays 1 up to 55 units and fades linearly to 0 at 60, e.g. at 57.5 units it is
			// 0.5.
			gizmoColor.a = 1 - Mathf.Clamp((distanceBetween - GizmoRenderDisToFade) / (GizmoRenderDis - GizmoRenderDisToFade), 0, 1);
			Gizmos.color = gizmoColor;
			Gizmos.DrawRay(gameObject.transform.position, gameObject.transform.forward);
		}
	}
	
	public override void Update () {
		base.Update();
		
		// At most one stale bullet is removed per frame; the break is needed because removing from
		// the list invalidates the running foreach enumerator.
		foreach (GameObject bulletObj in bulletsInAir) {
			if (bulletObj == null || bulletObj.activeInHierarchy == false) {
				bulletsInAir.Remove(bulletObj);
				break;
			}
		}
	}

	protected override void ExecuteLogic (float deltaTime) {
		base.ExecuteLogic(deltaTime);
		
		// A cap of 0 or less means no limit.
		if (maxBulletsInAir > 0 && bulletsInAir.Count >= maxBulletsInAir) {
			return ;
		}
		
		GameObject bullet = null;
		if (isNormalBullet) {
			bullet = BulletManager.FireBullet(ammoType, ammoIntensity, gameObject, gameObject, gameObject.transform.position, gameObject.transform.forward);
		}
		else {
			// The other path spawns the bullet facing the object's forward direction through
			// SpawnBullet instead of FireBullet.
			Quaternion rotation = Quaternion.LookRotation(gameObject.transform.forward);
			bullet = BulletManager.SpawnBullet(ammoType, ammoIntensity, gameObject, gameObject.transform.position, rotation);
		}
		
		if (bullet != null) {
			bulletsInAir.Add(bullet);
		}
	}
}
