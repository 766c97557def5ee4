/*
 * Spins rotateMesh about y at rotateSpeed degrees per second, scaled by
 * ConstantsManager.WorldTimeScale.
 */
using UnityEngine;

public class SpinMesh : MonoBehaviour 
{
    public GameObject rotateMesh = null;
    public float rotateSpeed = 60.0f;
    
    float curAngle = 0.0f;

    void Update()
    {
		float scaledTimeDelta = Time.deltaTime * ConstantsManager.WorldTimeScale;

		if (rotateMesh != null)
		{	
			curAngle += rotateSpeed * scaledTimeDelta;
			
			// Removing whole turns keeps the angle below 360; for example, 359 plus 3 becomes 2.
			while (curAngle >= 360.0f)
			{
				curAngle -= 360.0f;
			}
			
			Vector3 orgRotation = rotateMesh.transform.rotation.eulerAngles;
			orgRotation.y = curAngle;
			
			rotateMesh.transform.localRotation = Quaternion.Euler(orgRotation);
		}
    }
}
