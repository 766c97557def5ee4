/*
 * Maps clue names to dialogue IDs and starts the matching dialogue between a given talker and this
 * object or its configured participants. The map is built from two parallel inspector arrays at
 * Start. It is rebuilt on the next ActivateClueDialog call when forceClueUpdate is set.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AI/Clue Dialog Set")]
public class ClueDialogSet : MonoBehaviour {
	public string[] clueNames = null;
	public DialoguerDialogues[] dialogIDs = null;
	public bool forceClueUpdate = false;
	
	Dictionary<string, DialoguerDialogues> clueDialogs = new Dictionary<string, DialoguerDialogues>();

	void Start() {
		PopulateClueDialogDictionary();
	}
	
	void PopulateClueDialogDictionary() {
		if (clueNames == null || dialogIDs == null) {
			return;
		}
		
		// Pairs the arrays by index, and names without a matching dialogue ID are skipped. Keys
		// are lower-cased, and a repeated name keeps its last ID. The dictionary is not cleared
		// here, so a rebuild adds and overwrites entries but keeps old keys.
		for (int i = 0; i < clueNames.Length; ++i) {
			if (i < dialogIDs.Length) {
				clueDialogs[clueNames[i].ToLowerInvariant()] = dialogIDs[i];
			}
		}
	}
	
	public bool HasClueDialog(string clueName) {
		// The lookup is exact, so callers must pass the lower-cased clue name to get a match.
		if (!clueDialogs.ContainsKey(clueName)) {
			return false;
		}
		return true;
	}
	
	public bool HasActiveClueDialogs() {
		foreach (KeyValuePair<string, DialoguerDialogues> clueEntry in clueDialogs) {
			if (ClueManager.IsClueActive(clueEntry.Key)) {
				return true;
			}
		}
		
		return false;
	}
	
	public bool ActivateClueDialog(GameObject talkerTo, string clueName) {
		if (forceClueUpdate) {
			PopulateClueDialogDictionary();
			forceClueUpdate = false;		
		}
		
		// Refuses to start while another dialogue is running, before any participant has been
		// added.
		if (DialogManager.IsDialogActive()) {
			return false;
		}

		if (!HasClueDialog(clueName)) {
			return false;
		}
		
		DialoguerDialogues newDialogue = clueDialogs[clueName];
		
		// A name mapped to None counts as having no dialogue.
		if (newDialogue==DialoguerDialogues.None) {
			return false;
		}

		// First, we have to add the person we're talking to as a questioner
		if (talkerTo != null) {
			DialogManager.AddQuestioner(talkerTo, Vector3.zero);
		}
		
		DialogInteraction dialogInteractionComp = gameObject.GetComponent<DialogInteraction>();
		
		if (dialogInteractionComp != null) {
			if (dialogInteractionComp.dialogParticipants != null && dialogInteractionComp.dialogParticipants.Length > 0) {
				// dialogBubbleOffsets is read at the same index, so it must be at least as long as
				// dialogParticipants.
				for (int i = 0; i < dialogInteractionComp.dialogParticipants.Length; ++i) {
					DialogManager.AddRespondent(dialogInteractionComp.dialogParticipants[i], dialogInteractionComp.dialogBubbleOffsets[i]);
				}
			}
			
			DialogManager.StartDialog(	newDialogue, false, 
										dialogInteractionComp.overrideDialogOffset, 
										dialogInteractionComp.quesFacingOverride, 
										dialogInteractionComp.respFacingOverride	);
		} else {
		
			// Then, we have to set-up the dialog window
			DialogManager.AddRespondent(gameObject, Vector3.zero);
			DialogManager.StartDialog(	newDialogue, false, 
										0.0f, 
										ChatBubbleHandler.BubbleFacing.Invalid, 
										ChatBubbleHandler.BubbleFacing.Invalid	);
		}
		
		return true;
	}
}
