/*
 * Collects each GunTarget whose collider stays inside this trigger during physics steps, then hits
 * each once in Update. Intensity is scaled by frame time, so it acts as damage per second:
 * intensity 10 with a 0.02 s frame at world scale 1 deals 0.2.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageRegion : MonoBehaviour
{
	public GameObject DamagerObject = null;
	public BulletManager.AmmoType DamageType = BulletManager.AmmoType.Thud;
	public float DamageIntensity = 1f;
	
	private List<GunTarget> thingsToDamage = new List<GunTarget>();
	
	public void Update()
	{
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		foreach ( GunTarget curTarget in thingsToDamage )
		{
			curTarget.HitTarget( DamagerObject, gameObject.transform.forward, DamageType, ( DamageIntensity * deltaTime ) );
		}
		// Clearing means a target is hit again only if a later stay callback reports it anew.
		thingsToDamage.Clear();
	}
	
	public void OnTriggerStay( Collider other )
	{
		GunTarget newTarget = other.gameObject.GetComponent<GunTarget>();
		if ( newTarget != null )
		{
			// Skips targets whose targetObject is the damager, so the source does not hurt itself.
			// Contains keeps each target to one hit per frame even when several stay callbacks
			// report it.
			if ( newTarget.targetObject == null || newTarget.targetObject != DamagerObject )
			{
				if ( !thingsToDamage.Contains( newTarget ) )
				{
					thingsToDamage.Add( newTarget );
				}
			}
		}
	}
}
