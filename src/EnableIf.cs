/*
 * Counts a timer down in Update and, when it expires, sets targetObj active exactly when the
 * overridable ShouldEnable returns true, then restarts the half-second timer unless onlyCheckOnce
 * is set.
 */
using UnityEngine;

public class EnableIf : MonoBehaviour
{
	private const float UpdateDelay = 0.5f;
		
	public GameObject targetObj;
	public bool noInitialDelay;
	public bool onlyCheckOnce;
	
	private float timeToUpdate;
		
	void Awake()
	{
		if(!noInitialDelay)
		{
			timeToUpdate = Random.Range(0, UpdateDelay);
		}
		else
		{
			// Positive rather than zero, because Update only counts down while the timer is above
			// zero.
			timeToUpdate = 0.001f;
		}
	}

	void Update()
	{
		if(targetObj != null && timeToUpdate > 0.0f)
		{
			timeToUpdate -= Time.deltaTime;
			
			if(timeToUpdate <= 0.0f)
			{
				if(!onlyCheckOnce)
				{
					timeToUpdate = UpdateDelay;
				}
				
				if(ShouldEnable())
				{
					targetObj.SetActive(true);
				}
				else
				{
					targetObj.SetActive(false);
				}
			}
		}
	}
	
	protected virtual bool ShouldEnable()
	{
		return true;
	}
}
