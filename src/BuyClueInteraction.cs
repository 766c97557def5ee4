/*
 * A purchase that marks a clue as found and, when a sub-flag is named, sets that global flag to 1.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Buy Clue")]
public class BuyClueInteraction : BuyInteraction
{
	public string clueName;

	public string clueSubFlag = null;
	private bool hasCheckedFoundState = false;

	public override void Update()
	{
		//this gets called multiple times.
		if (hasCheckedFoundState == false)
		{
			if (ClueManager.IsClueFound(clueName))
			{
				if (string.IsNullOrEmpty(clueSubFlag) == false)
				{
					if (PersistenceManager.GetGlobalFlag(clueSubFlag) == 1)
					{
						hasBeenPickedUp = true;
					}
				}
				else
				{
					hasBeenPickedUp = true;
				}
			}

			hasCheckedFoundState = true;
		}

		base.Update();
	}

	public override string GetInteractionName()
	{
		return base.GetInteractionName() + " Clue";
	}
	
	protected override void DoBuy(GameObject activatorObj)
	{
		base.DoBuy(activatorObj);
		
		ClueManager.FindClue(clueName);

		if (string.IsNullOrEmpty(clueSubFlag) == false)
		{
			PersistenceManager.SetGlobalFlag(clueSubFlag, 1);
		}
	}
}
