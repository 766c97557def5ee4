/*
 * Pickup that records a clue as found and optionally sets a global flag to 1, hiding itself when
 * both are already recorded.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Pickup Clue")]
public class PickupClueInteraction : PickupInteraction {
	public string clueName;
	public string clueSubFlag;
	
	private bool hasCheckedFoundState = false;

	public override void Update () {
		// The found check runs once, on the first Update, before base.Update, so an already-found
		// clue is deactivated in that same frame.
		if (hasCheckedFoundState == false)
		{
			if (ClueManager.IsClueFound (clueName)) {
				// With a sub-flag, a found clue alone is not enough; the flag must also be exactly
				// 1.
				if (string.IsNullOrEmpty (clueSubFlag) == false) {
					if (PersistenceManager.GetGlobalFlag (clueSubFlag) == 1) {
						hasBeenPickedUp = true;
					}
				}
				else {
					hasBeenPickedUp = true;
				}
			}
			
			hasCheckedFoundState = true;
		}
		
		base.Update();
	}
	
	public override string GetInteractionName () {
		string ret = base.GetInteractionName() + " Clue";
		
		return ret;
	}
	
	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		
		ClueManager.FindClue (clueName);
		if (string.IsNullOrEmpty (clueSubFlag) == false) {
			PersistenceManager.SetGlobalFlag (clueSubFlag, 1);
		}
	}
}
