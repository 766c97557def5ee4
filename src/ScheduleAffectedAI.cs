/*
 * Once the game clock has a current quarter, fetches this character's scheduled state. If the
 * schedule places the character in another scene, the character is deactivated; otherwise it is
 * moved to the scheduled start point.
 */
using UnityEngine;

public class ScheduleAffectedAI : MonoBehaviour {
	public string						scheduleName 		= null;

	ScheduleManager.ScheduledState		curScheduledState	= null;
	
	void Update() {
		// Polls each frame until a state is obtained. A null result is retried on the next frame,
		// and a non-null one stops further updates.
		if (ConstantsManager.CurBoxianTime != ConstantsManager.BoxianQuarters.None && curScheduledState == null) {
			UpdateScheduledAI();
		}
	}
	
	void UpdateScheduledAI()
	{
		curScheduledState = ScheduleManager.GetScheduledState(scheduleName);
		
		if (curScheduledState != null) {
			string scheduledScene = curScheduledState.scene;
			if (scheduledScene != Application.loadedLevelName) {
				this.gameObject.SetActive(false);
			} else {
				CharacterStartPosition correctStartPoint = ScheduleManager.GetStartPos(curScheduledState.pos);
				
				if (correctStartPoint != null) {
					this.gameObject.transform.position = correctStartPoint.transform.position;
					this.gameObject.transform.rotation = correctStartPoint.transform.rotation;
				}
			}
		}
	}
}
