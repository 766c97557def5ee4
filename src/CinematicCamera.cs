using UnityEngine;

[AddComponentMenu("Cameras/Cinematic Camera")]
public class CinematicCamera : BaseCamera
{
	public AudioClip tadaSound;

	public override void OnEnable()
	{
		// The target is the object's own placed pose, captured before the base enable logic runs.
		targetPos = gameObject.transform.position;
		targetRot = gameObject.transform.rotation;

		base.OnEnable();
	}
	
	public override void Update()
	{
		bool wasBlending = false;
		
		// Sampled before base.Update so the frame the blend reaches zero can be told apart.
		if (blendTimeRemaining > 0.0f)
		{
			wasBlending = true;
		}

		base.Update();
		
		//This is a pretty big hack to get the old blended tada sound effect
		//to play at the end of flower tadalizer camera blend.
		if (wasBlending && (blendTimeRemaining == 0.0f))
		{
			if (tadaSound != null)
			{
				AudioSourceEx.PlayClipAtPointModulated(tadaSound, gameObject.transform.position);
			}
		}
	}
}
