/*
 * Destroys its own GameObject at Start when the running platform matches a ticked flag; desktop
 * here means any platform that is neither Android nor iPhone, so editors and web players count.
 */
using UnityEngine;

public class PlatformSpecificDestroy : MonoBehaviour
{
	public bool deleteOnAndroid;
	public bool deleteOnIPhone;
	public bool deleteOnDesktop;

	// Use this for initialization
	void Start ()
	{
		if (deleteOnAndroid)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Destroy(gameObject);
				return;
			}
		}

		if (deleteOnIPhone)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Destroy(gameObject);
				return;
			}
		}

		if (deleteOnDesktop)
		{
			if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				Destroy(gameObject);
				return;
			}
		}
	}
}
