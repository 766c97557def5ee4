using UnityEngine;

public class FollowTargetHardMovement : MonoBehaviour
{
    public GameObject followTarget;
    public float targetRadius;
    public float targetMaxRadius;
    public float targetHardRadius;

    // speed at which the object can move when it's starting the ease-in at the target radius
    public float moveSpeedMin;
    // speed at which the object can move when it's pushing the edge of the max radius
    public float moveSpeedMax;

    public bool matchYCoord = false;
    public bool orientToMovement = false;

    void FixedUpdate()
    {
        if (followTarget == null) return;

        Vector3 dirToTarget = followTarget.transform.position - gameObject.transform.position;
        float distToTarget = dirToTarget.magnitude;
        dirToTarget.Normalize();

        // if it's past the hard boundary
        if (distToTarget > targetHardRadius)
        {
            // Snaps straight onto the hard radius: 12 units away with a hard radius of 10 moves 2
            // units. distToTarget is not recomputed, so the speed step below still uses the
            // distance from before the snap.
            Vector3 moveVec = dirToTarget * (distToTarget - targetHardRadius);
            gameObject.transform.position += moveVec;
        }

        if (distToTarget > targetRadius)
        {
            if (matchYCoord)
            {
                // match the y coordinate of the target if we're supposed to
                Vector3 curPos = gameObject.transform.position;
                curPos.y = followTarget.transform.position.y;
                gameObject.transform.position = curPos;
            }

            // This is 0 at targetRadius and 1 at targetMaxRadius. With radius 2, max 6 and
            // distance 4 it gives 0.5. Mathf.Lerp clamps, so past the max radius the speed stays
            // at moveSpeedMax.
            float targetDistPercent = (distToTarget - targetRadius) / (targetMaxRadius - targetRadius);
            float moveSpeed = Mathf.Lerp(moveSpeedMin, moveSpeedMax, targetDistPercent);
            float timeDelta = Time.fixedDeltaTime * ConstantsManager.WorldTimeScale;
            gameObject.transform.position += dirToTarget * moveSpeed * timeDelta;

            if (orientToMovement)
            {
                Vector3 flatDirToTarget = dirToTarget;
                flatDirToTarget.y = 0;
                flatDirToTarget.Normalize();
                gameObject.transform.rotation = Quaternion.LookRotation(flatDirToTarget);
            }
        }
    }
}
