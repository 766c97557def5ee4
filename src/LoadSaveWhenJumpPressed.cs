/*
 * On the first frame InputManager.ActionDown is true, selects saveSlotToLoad, clears the quick
 * save and loads; later presses are ignored.
 */
using UnityEngine;

public class LoadSaveWhenJumpPressed : MonoBehaviour
{
	public int saveSlotToLoad = 1;

	private bool hasBeenTriggered = false;

	void Update()
	{
		if (!hasBeenTriggered)
		{
			if (InputManager.ActionDown)
			{
				PersistenceManager.SetSaveSlot(saveSlotToLoad);
				PersistenceManager.ClearQuickSave();
				PersistenceManager.Load(true);
				hasBeenTriggered = true;
			}
		}
	}
}
