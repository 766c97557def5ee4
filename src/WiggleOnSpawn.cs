/*
 * On OnSpawned, moves and turns the object by random amounts: a local offset within plus or minus
 * centerWiggleScalars plus centerOffset, converted to world space, and a rotation built from the
 * current rotation, a fixed Euler offset and random angles, optionally flattened to a level
 * facing.
 */
using UnityEngine;

public class WiggleOnSpawn : MonoBehaviour
{
	public float rotationMinAngle;
	public float rotationMaxAngle;
	public bool flattenRotation;
	public bool randomizeXAngle = true;
	public bool randomizeYAngle = true;
	public bool randomizeZAngle = true;
	public Vector3 centerOffset = new Vector3(0, 0, 0.0f);
	public Vector3 centerWiggleScalars = new Vector3(0.0f, 0.0f, 0.0f);
	public float scaleMin = 1;
	public float scaleMax = 1;
	public Vector3 rotationEulerOffset = new Vector3(0.0f, 0.0f, 0.0f);

	void OnSpawned()
	{
		Vector3 newPos = new Vector3(0.0f, 0.0f, 0.0f);

		// Only a positive scalar adds jitter; zero or a negative value leaves that axis at zero.
		if (centerWiggleScalars.x > 0.0f)
		{
			newPos.x = Random.Range(-centerWiggleScalars.x, centerWiggleScalars.x);
		}

		if (centerWiggleScalars.y > 0.0f)
		{
			newPos.y = Random.Range(-centerWiggleScalars.y, centerWiggleScalars.y);
		}


		if (centerWiggleScalars.z > 0.0f)
		{
			newPos.z = Random.Range(-centerWiggleScalars.z, centerWiggleScalars.z);
		}

		newPos += centerOffset;
		// MultiplyPoint applies the current position, rotation and scale, so a local (0,0,1) lands
		// one scaled unit ahead of the object.
		newPos = gameObject.transform.localToWorldMatrix.MultiplyPoint(newPos);

		Vector3 newRot = new Vector3(0.0f, 0.0f, 0.0f);

		if(randomizeXAngle)
		{
			newRot.x = Random.Range(rotationMinAngle, rotationMaxAngle);
		}

		if(randomizeYAngle)
		{
			newRot.y = Random.Range(rotationMinAngle, rotationMaxAngle);
		}

		if(randomizeZAngle)
		{
			newRot.z = Random.Range(rotationMinAngle, rotationMaxAngle);
		}

		// The random angles are applied within the frame produced by the current rotation and the
		// fixed offset, so changing this order changes the axes they turn about.
		Quaternion newQuat = gameObject.transform.rotation * Quaternion.Euler(rotationEulerOffset) *  Quaternion.Euler(newRot);

		if (flattenRotation)
		{
			// Flattening keeps only the horizontal part of the forward direction, dropping pitch
			// and roll, so the object stands upright facing the same compass direction.
			Vector3 newFacing = new Vector3(0.0f, 0.0f, 1.0f);	
			newFacing = newQuat * newFacing;
			newFacing.y = 0;
			newFacing.Normalize();

			newQuat = Quaternion.LookRotation(newFacing);
		}

		// Position and rotation are written only here, after both are computed, so the random
		// offset above is measured from the pose the object had when spawned.
		transform.position = newPos;
		transform.rotation = newQuat;
	}
}
