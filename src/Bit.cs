/*
 * A pickup whose mesh spins about Y faster as it ages. Collecting it adds bitSize to the owned bit
 * count before the base sound and despawn, and despawning returns it to the short-lived pool.
 */
using UnityEngine;

public class Bit : AutoPickup 
{
	public int bitSize = 1;
	
	public float minBitRotateSpeed = 60.0f;
	public float maxBitRotateSpeed = 720.0f;
	
	private float curAngle = 0.0f;
	
	public override void Update()
	{
		base.Update();
		
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		
		if (curLifetime < maxLifetime && pickupMeshObj != null)
		{
			// The spin rate scales linearly with age; at half lifetime it is 390 degrees per
			// second with the defaults.
			float curRate = Mathf.Lerp(minBitRotateSpeed, maxBitRotateSpeed, curLifetime/maxLifetime);
			
			curAngle += curRate*deltaTime;
			
			while (curAngle >= 360.0f)
			{
				curAngle -= 360.0f;
			}
			
			Vector3 newRotVec = pickupMeshObj.transform.rotation.eulerAngles;
			newRotVec.y = curAngle;
			pickupMeshObj.transform.localRotation = Quaternion.Euler(newRotVec);
		}
	}

	public override void DespawnPickup()
	{
		ShortLivedManager.DespawnShortLived(gameObject);
	}
	
	public override void Pickup()
	{
		ConstantsManager.NumOwnedBits += bitSize;
		
		base.Pickup();
	}
}
