/*
 * Interaction that saves the game, as a quick save unless isQuickSave is cleared.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Save")]
public class SaveInteraction : BaseInteraction {
	public bool isQuickSave = true;

	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		PersistenceManager.Save(isQuickSave);
	}
}
