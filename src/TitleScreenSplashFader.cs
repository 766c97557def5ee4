using UnityEngine;
using PathologicalGames;

/// <summary>
/// Handles fade out (or in) at the start of intro splash screens
/// </summary>
public class TitleScreenSplashFader : MonoBehaviour 
{
	/// <summary>
	/// Seconds from full alpha to zero.
	/// </summary>
	public float timeToFade = 5.0f;
	public UIPanel panelToFade;
	public GameObject dontFadeWhileActive;
	public GameObject activateAfterFade;
	public AudioClip skipSound;
	
	//Private variables
	private float curFadeTime = 0.0f;
	
	private bool wasSkipped = false;
	
	
	void Start()
	{
		if (activateAfterFade != null)
			activateAfterFade.SetActive(false);
	}

	//Updates
	void Update()
	{
		if (dontFadeWhileActive != null && dontFadeWhileActive.activeInHierarchy == true)
			return;
		
		//Only cajole us to go faster, don't permit us to stay on screens too long
		float curDelta = Time.deltaTime;
		
		//Clamp to min framerate of 10 if the device can't hack it (like mobile potentially)
		if (curDelta > 0.1f)
			curDelta = 0.1f;
	
		// A skip sticks for the rest of this object's life.
		if (InputManager.ActionDown == true)
		{
			wasSkipped = true;
		}
		if (wasSkipped == true)
		{
			//If skipped before, move people immediately along
			if (curFadeTime < timeToFade)
			{
				// Jumping to the end makes the skip sound play once, since curFadeTime is then
				// never below timeToFade.
				curFadeTime = timeToFade;
				
				//Play skip sound on skip
				if (skipSound != null)
				{
					AudioSourceEx.PlayClipAtPoint(skipSound, gameObject.transform.position, 1.0f, 1.0f, 10.0f, 500.0f);
				}
			}
		}
	
		//Keep fading in
		curFadeTime += curDelta;

		//Calculate fade
		float finalFade = (curFadeTime / timeToFade);
		if (finalFade > 1.0f)
			finalFade = 1.0f;
		
		//Quadradic ease in/out for app lols
		finalFade *= finalFade;
		
		// Squaring before inverting keeps the fade slow early and fast late. For example, at 2.5
		// of 5 s, 0.5² = 0.25 gives alpha 0.75.
		finalFade = 1.0f - finalFade;

		panelToFade.alpha = finalFade;
		
		// Deactivating stops further updates, so the swap happens once.
		if (curFadeTime >= timeToFade)
		{
			//Deactivate self, activate specified object
			gameObject.SetActive(false);
			if (activateAfterFade != null)
				activateAfterFade.SetActive(true);
		}
	}
	
	
	public void Clicked()
	{
		if (dontFadeWhileActive != null && dontFadeWhileActive.activeInHierarchy == true)
			return;
	
		// Clicks on an inactive or held fader are ignored.
		if (gameObject.activeInHierarchy == false)
			return;
		
		wasSkipped = true;
	}

}
