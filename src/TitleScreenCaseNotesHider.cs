using UnityEngine;
using PathologicalGames;

/// <summary>
/// Handles hiding the case notes while the user is within the menuing system so they can see the learn to play/save slot UI
/// </summary>
public class TitleScreenCaseNotesHider : MonoBehaviour 
{
	public GameObject caseNotesObj;
	
	
	//Updates
	void Update()
	{
		// Keeps caseNotesObj active exactly when the notebook UI is not. SetActive is called only
		// on a mismatch.
		if (caseNotesObj.activeSelf == true)
		{
			if (GUIManager.IsNotebookUIActive() == true)
			{
				caseNotesObj.SetActive(false);
			}
		}
		else
		{
			if (GUIManager.IsNotebookUIActive() == false)
			{
				caseNotesObj.SetActive(true);
			}
		
		}
	}
}
