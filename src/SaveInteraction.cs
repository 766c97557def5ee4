using UnityEngine;

[AddComponentMenu("Interactions/Save")]
public class SaveInteraction : BaseInteraction {
	public bool isQuickSave = true;

	protected override void DoInteraction (GameObject activatorObj) {
		base.DoInteraction(activatorObj);
		// isQuickSave is not read here; every interaction does a full save.
		PersistenceManager.Save();
	}
}
