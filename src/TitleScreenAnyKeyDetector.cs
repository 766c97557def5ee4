using UnityEngine;
using PathologicalGames;
/// <summary>
/// Handles fading out "press any key" when a key is hit.
/// </summary>
public class TitleScreenAnyKeyDetector : MonoBehaviour 
{
	/// <summary>
	/// Seconds for a full fade; alpha changes by deltaTime / 0.25 each frame.
	/// </summary>
	private const float fadeRate = 0.25f;
	
	private bool isFadingIn = false;
	private bool isFadingOut = false;
	
	private bool hasOpenedMenu = false;
	public GameObject finalSplashScreen;
	
	private bool hasBeenClicked = false;
	
	public UIPanel anyKeyPanel;
	
	public DesktopInputBindingUIHandler buttonVis;
	public InputBindingDebugViz buttonDetector;
	
	
	//----------------------------------
	// Class Methods
	//----------------------------------
	
	//Updates
	void Update()
	{
		//More hack than I'd like until I figure out what's happening with this component
		if (buttonVis == null)
			return;
			
		float curDelta = Time.deltaTime;
		// Before the menu opens, any input starts the fade-out and opens the save slots. After
		// that, a menu press or click reopens them if the notebook is closed.
		if (hasOpenedMenu == false)
		{
			//If they are on certain buttons, begin fading out
			if (buttonVis.IsKBM || buttonVis.IsGamepad || hasBeenClicked == true)
			{
				//Force to mouse
				if (isFadingOut == false)
				{
					// The input device is chosen only on the first frame of the fade-out.
					if (buttonVis.IsKBM)
						InputManager.IsUsingMouse = true;
					else
						InputManager.IsUsingMouse = false;
				}
				
				
				isFadingIn = false;
				isFadingOut = true;
				
				//Note: looking for detection shuts off as we'd rather have a "no scroll" on the menu
				
				//Disable detection so they don't hit multiple buttons
				buttonDetector.detectionEnabled = false;

				//Oy, more hacks bailing if the binding UI were supposed to show or we've already got the NotebookUI up early (race condition)
				if (GUIManager.IsGamepadBindingUIActive() == false && GUIManager.IsNotebookUIActive() == false)
				{	
					//Show our title screen save slots
					GUIManager.ShowNotebookSaveSlotsUI();
				
					// The menu counts as opened only once ShowNotebookSaveSlotsUI was actually
					// called; otherwise this retries every frame.
					hasOpenedMenu = true;
					hasBeenClicked = false;
				}
			}
		}
		else
		{
			//Note: this needs to happen early, as we want the input to have an effect the frame it's triggered,
			//and we can bypass a lot of the fade-in/fade-out rigamarole
			//Otherwise, we prematurely transition to the next screen
			
			//If we've got menu down and the Notebook is somehow not active (suspiciously like the case when we were made active and the notebook is still loading)
			if (InputManager.MenuDown || hasBeenClicked == true)
			{
				// Cleared first so that one click reopens the menu at most once.
				hasBeenClicked = false;
			
				//Show our title screen save slots
				if (GUIManager.IsNotebookUIActive() == false)
				{	
					GUIManager.ShowNotebookSaveSlotsUI();
				}
			}
		}

		//Fade in our "Any Key" object
		if (isFadingIn == true)
		{
			if (anyKeyPanel.alpha < 1.0f)
			{
				// At 60 fps this adds about 0.067 per frame, which reaches full alpha in 0.25 s.
				anyKeyPanel.alpha += (curDelta / fadeRate);
				if (anyKeyPanel.alpha >= 1.0f)	//If all the way in
				{
					anyKeyPanel.alpha = 1.0f;
					
					// Detection is re-enabled only after the fade-in completes.
					buttonDetector.detectionEnabled = true;
				}
			}
		}
		else if (isFadingOut == true)
		{
			//Fade it out as we continue
		
			if (anyKeyPanel.alpha > 0.0f)
			{
				anyKeyPanel.alpha -= (curDelta / fadeRate);
				if (anyKeyPanel.alpha <= 0.0f)	//If all the out in
				{
					anyKeyPanel.alpha = 0.0f;
				}
			}
		}
	

		// Only on the first frame are both flags false; isFadingOut is never cleared afterwards.
		if (isFadingIn == false && isFadingOut == false)
		{
			isFadingIn = true;
			anyKeyPanel.alpha = 0.0f;
		}

	}
	
	
	public void Clicked()
	{
		if (gameObject.activeInHierarchy == false)
			return;
		
		hasBeenClicked = true;
	}

}
