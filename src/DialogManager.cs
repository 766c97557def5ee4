using UnityEngine;
using System.Collections.Generic;

public class DialogManager : MonoBehaviour
{
	public static Vector3 BoxianBubbleOffset = new Vector3(0f, 4f, 0f);

	private const float DelayForInstantUpdate = 0.0001f;
	private const float DelayForSingleBubble = 0.75f;
	private const float KeywordBubbleVerticalSpacing = 2f;
	private const float DialogOffsetAmount = 6f;
	private const float DialogOffsetAmountForFranky = 3f;

	private static DialogManager singleton = null;

	// -----------------------------

	private bool dialogInProgress = false; // indicates if any dialog is currently running

	private Dictionary<string, GameObject> questioners = new Dictionary<string, GameObject>(); // list of GameObjects who can ask questions (use keywords as input)
	private string defaultQuestioner = null;
	private Dictionary<string, GameObject> respondents = new Dictionary<string, GameObject>(); // list of GameObjects who can respond (use plain text as input)
	private string defaultRespondent = null;
	private Dictionary<string, Vector3> bubbleOffsets = new Dictionary<string, Vector3>(); // custom vertical offsets (object's name is the key)

	// -----------------------------

	private float timeToKeywordFinish = 0; // small delay before the selected keyword begins resolution
	private float timeToKeywordsShow = 0; // small delay before keywords are shown (for Franky typing at the player)

	// -----------------------------

	private ChatBubbleHandler.BubbleFacing questionerBubbleFacingOverride = ChatBubbleHandler.BubbleFacing.Invalid;
	private ChatBubbleHandler.BubbleFacing respondentBubbleFacingOverride = ChatBubbleHandler.BubbleFacing.Invalid;

	private ChatBubbleHandler curQuestionerBubble = null;
	private ChatBubbleHandler[] curKeywordBubbles = null;
	private ChatBubbleHandler curRespondentBubble = null;
	private DialoguerTextData curDialogData = null; // message received from the Dialoguer
	private int curKeywordIndex = 0; // current keyword index
	private bool curDialogAllowsClues = false; // indicate the current dialog allows for clues

	// -----------------------------

	private GameObject doFrankyFillInConvoWith = null;
	private bool shouldCancelDialog = false;

	void Awake()
	{
		// singleton pattern
		if(singleton != null && singleton != this)
		{
			DebugConsole.LogWarning("Warning: Duplicate singleton manager found: " + gameObject.name);
			Destroy(gameObject);
			return;
		}
		singleton = this;

		AddDialoguerEvents();
	}
	
	void OnDestroy()
	{
		RemoveDialoguerEvents();
	}

	void Update()
	{
		float dt = Time.deltaTime;

		// The keyword timer is checked before the show timer. A choice made on the same frame as a
		// new text phase therefore resolves first.
		if(timeToKeywordFinish > 0f) // were waiting to let an update happen before triggering next reaction
		{
			timeToKeywordFinish -= dt;
			if(timeToKeywordFinish <= 0f)
			{
				timeToKeywordFinish = 0f;

				ClearQuestionerBubble();

				Dialoguer.ContinueDialogue(curKeywordIndex); // resume dialoge with selected keyword
			}
		}
		if(timeToKeywordsShow > 0f) // were waiting to show keywords
		{
			timeToKeywordsShow -= dt;
			if(timeToKeywordsShow <= 0f)
			{
				timeToKeywordsShow = 0f;
				
				DisplayKeywordBubbles();
			}
		}

		// The fallback conversation must start before the cancel below runs, and only on a frame
		// where no cancel is pending. Otherwise the new dialogue would be ended at once, because
		// CancelDialog clears all participants.
		if(!shouldCancelDialog && doFrankyFillInConvoWith != null)
		{
			// force the current conversation to happen between the player and whoever the respondent is supposed to be
			AddQuestioner(PersistenceManager.PlayerSoul.gameObject, Vector3.zero);
			AddRespondent(doFrankyFillInConvoWith, Vector3.zero);
			doFrankyFillInConvoWith = null;
			StartDialog(DialoguerDialogues.Jones_FrankyIsGone);
		}

		if(shouldCancelDialog)
		{
			CancelDialog();
			shouldCancelDialog = false;
		}
	}

	public static void AddQuestioner(GameObject questionerObj, Vector3 bubbleOffset)
	{
		if(singleton == null)
			return;

		if(questionerObj == null)
			return;

		// Keyed by name: adding a second object with the same name replaces the first. The first
		// one added becomes the default used before Dialoguer names a speaker.
		singleton.questioners[questionerObj.name] = questionerObj;
		if(string.IsNullOrEmpty(singleton.defaultQuestioner))
		{
			singleton.defaultQuestioner = questionerObj.name;
		}

		singleton.bubbleOffsets[questionerObj.name] = bubbleOffset;

		questionerObj.SendMessage("AddedToConversation", SendMessageOptions.DontRequireReceiver);
	}

	public static void AddRespondent(GameObject respondentObj, Vector3 bubbleOffset)
	{
		if(singleton == null)
			return;

		if(respondentObj == null || !respondentObj.activeInHierarchy)
			return;

		singleton.respondents[respondentObj.name] = respondentObj;
		if(string.IsNullOrEmpty(singleton.defaultRespondent))
		{
			singleton.defaultRespondent = respondentObj.name;
		}

		singleton.bubbleOffsets[respondentObj.name] = bubbleOffset;

		respondentObj.SendMessage("AddedToConversation", SendMessageOptions.DontRequireReceiver);
	}
	
	public static void RemoveQuestioner(GameObject questionerObj)
	{
		if(singleton == null)
			return;

		// Removal is keyed by object name, so a different object with the same name removes this
		// entry. A null argument throws here.
		if(singleton.questioners.Remove(questionerObj.name))
		{
			questionerObj.SendMessage("RemovedFromConversation", SendMessageOptions.DontRequireReceiver);

			singleton.bubbleOffsets.Remove(questionerObj.name);
		}
	}

	public static void RemoveRespondent(GameObject respondentObj)
	{
		if(singleton == null)
			return;

		if(singleton.respondents.Remove(respondentObj.name))
		{
			respondentObj.SendMessage("RemovedFromConversation", SendMessageOptions.DontRequireReceiver);
			
			singleton.bubbleOffsets.Remove(respondentObj.name);
		}
	}

	public static void SetBubbleOffset(GameObject speakerObj, Vector3 bubbleOffset)
	{
		if(singleton == null)
			return;

		if(speakerObj == null)
			return;
		
		singleton.bubbleOffsets[speakerObj.name] = bubbleOffset;
	}
	
	public static bool IsQuestioner(string name)
	{
		if(singleton == null)
			return false;
		
		if(singleton.questioners.ContainsKey(name))
			return true;

		return false;
	}


	public static bool IsRespondent(string name)
	{
		if(singleton == null)
			return false;
		
		if(singleton.respondents.ContainsKey(name))
			return true;
		
		return false;
	}

	private GameObject GetCurQuestioner(bool dialogDataInvalid = false)
	{
		string CurQuestionerName = defaultQuestioner;

		if(!dialogDataInvalid)
		{
			if(!string.IsNullOrEmpty(curDialogData.questionerName))
			{
				CurQuestionerName = curDialogData.questionerName;
			}

			// special override for if Franky is needed but hasn't been spawned yet
			if(CurQuestionerName == "Franky")
			{
				if(!PersistenceManager.FrankySoul.gameObject.activeSelf)
				{
					doFrankyFillInConvoWith = respondents[defaultRespondent];
					shouldCancelDialog = true;
					return null;
				}
			}
		}
		
		if(string.IsNullOrEmpty(CurQuestionerName))
		{
			return null;
		}
		
		// Speakers named by Dialoguer but never added are looked up by scene name and registered
		// with a zero offset. If none is found, the default questioner is used.
		if(!questioners.ContainsKey(CurQuestionerName))
		{
			GameObject newQuestioner = GameObject.Find(CurQuestionerName);
			AddQuestioner(newQuestioner, Vector3.zero);
		}

		// revert to default questioner if not found for whatever reason
		if(!questioners.ContainsKey(CurQuestionerName))
			CurQuestionerName = defaultQuestioner;

		// Throws KeyNotFoundException if neither the named speaker nor a default questioner is
		// registered.
		return questioners[CurQuestionerName];
	}

	private GameObject GetCurRespondent(bool dialogDataInvalid = false)
	{
		string CurRespondentName = defaultRespondent;
		
		if(!dialogDataInvalid)
		{
			if(!string.IsNullOrEmpty(curDialogData.name))
			{
				CurRespondentName = curDialogData.name;
			}

			// special override for if Franky is needed but hasn't been spawned yet
			if(CurRespondentName == "Franky")
			{
				if(!PersistenceManager.FrankySoul.gameObject.activeSelf)
				{
					doFrankyFillInConvoWith = respondents[defaultRespondent];
					shouldCancelDialog = true;
					return null;
				}
			}
		}
		
		if(string.IsNullOrEmpty(CurRespondentName))
		{
			return null;
		}

		// Same lookup-then-fallback as GetCurQuestioner. AddRespondent skips inactive objects, so
		// an inactive named respondent also falls back to the default.
		if(respondents == null || !respondents.ContainsKey(CurRespondentName))
		{
			GameObject newRespondent = GameObject.Find(CurRespondentName);
			AddRespondent(newRespondent, Vector3.zero);
		}

		// revert to default respondent if not found for whatever reason
		if(!respondents.ContainsKey(CurRespondentName))
			CurRespondentName = defaultRespondent;

		return respondents[CurRespondentName];
	}

	private void ClearParticipants()
	{
		foreach(KeyValuePair<string, GameObject> questioner in questioners)
		{
			questioner.Value.SendMessage("RemovedFromConversation", SendMessageOptions.DontRequireReceiver);
		}

		questioners.Clear();
		defaultQuestioner = null;

		foreach(KeyValuePair<string, GameObject> respondent in respondents)
		{
			respondent.Value.SendMessage("RemovedFromConversation", SendMessageOptions.DontRequireReceiver);
		}

		respondents.Clear();
		defaultRespondent = null;

		bubbleOffsets.Clear();

		// remove all chat bubbles just in case
		ClearQuestionerBubble();
		ClearKeywordBubbles();
		ClearRespondentBubble();
	}

	public static bool IsDialogActive()
	{
		if(singleton == null)
			return false;

		return singleton.dialogInProgress;
	}

	public static bool CurDialogAllowsClues()
	{
		if(singleton == null)
			return false;

		return singleton.curDialogAllowsClues;
	}

	/**
	 * A false return result indicates an error occurred and dialog could not start.
	 */
	public static bool StartDialog(DialoguerDialogues newDialogID, bool allowClues = false, float overrideDialogOffset = 0f,
	                               ChatBubbleHandler.BubbleFacing questionerBubbleFacing = ChatBubbleHandler.BubbleFacing.Invalid,
	                               ChatBubbleHandler.BubbleFacing respondentBubbleFacing = ChatBubbleHandler.BubbleFacing.Invalid)
	{
		if(singleton == null)
			return false;

		if(IsDialogActive()) // already running some dialog
		{
			return false;
		}

		// Without Franky active there must be someone besides the questioners, or the lineup below
		// has no respondent to face.
		if(!PersistenceManager.FrankySoul.gameObject.activeSelf)
		{
			if(singleton.respondents.Count == 0) // no one in the conversation that isn't the player; don't run dialog
				return false;
		}

		singleton.curDialogAllowsClues = allowClues;

		// Dialoguer may fire onStarted and the first text phase inside this call, so the facing
		// overrides are set before it and the first bubbles use them too.
		singleton.questionerBubbleFacingOverride = questionerBubbleFacing;
		singleton.respondentBubbleFacingOverride = respondentBubbleFacing;

		Dialoguer.StartDialogue(newDialogID);

		// true ignores curDialogData, which still holds the previous dialogue's data, and uses the
		// defaults set via AddQuestioner and AddRespondent.
		GameObject questionerObj = singleton.GetCurQuestioner(true);
		GameObject respondentObj = singleton.GetCurRespondent(true);

		// sanity check -- if either the default questioner or the default respondent is null, then something is wrong;
		// go ahead and return as if nothing ever tried
		if(questionerObj == null || respondentObj == null)
			return false;
		
		// unless this is simply the player talking to Franky, line up the participants for a standard dialogue
		if(questionerObj != PersistenceManager.PlayerSoul.gameObject || respondentObj != PersistenceManager.FrankySoul.gameObject)
		{
			bool foundPlayer = false;
			bool foundFranky = false;
			foreach(KeyValuePair<string, GameObject> questioner in singleton.questioners)
			{
				if(questioner.Value == PersistenceManager.PlayerSoul.gameObject)
				{
					foundPlayer = true;
				}
				if(PersistenceManager.FrankySoul.gameObject.activeSelf && questioner.Value == PersistenceManager.FrankySoul.gameObject)
				{
					foundFranky = true;
				}
			}

			SideScrollingMovement controller = null;
			if(foundPlayer)
			{
				questionerObj = PersistenceManager.PlayerSoul.gameObject;
				controller = PersistenceManager.PlayerSoul.gameObject.GetComponent<SideScrollingMovement>();
			}
			else if(foundFranky)
			{
				questionerObj = PersistenceManager.FrankySoul.gameObject;
				controller = PersistenceManager.FrankySoul.gameObject.GetComponent<SideScrollingMovement>();
			}
			else
			{
				controller = questionerObj.GetComponent<SideScrollingMovement>();
			}

			// force positions to match a standard side-by-side dialogue
			Vector3 diffVector = respondentObj.transform.position - questionerObj.transform.position;

			Vector3 normDiffVector = diffVector;
			normDiffVector.Normalize();

			// Projects the gap onto the side-scroll axis. A respondent 10 units to the right
			// becomes posOffset 10 with direction +1, so the questioner is placed 10 - 6 = 4 units
			// right of its start, DialogOffsetAmount short of the respondent.
			float angleDotRight = Vector3.Dot(controller.CurSideScrollingRight, normDiffVector);

			float posOffset = Mathf.Abs(diffVector.magnitude * angleDotRight);
			float posOffsetDir = 1.0f;
			if(angleDotRight < 0.0f)
			{
				posOffsetDir = -1.0f;
			}

			Vector3 newPos = questionerObj.transform.position + (controller.CurSideScrollingRight * posOffsetDir * (posOffset - DialogOffsetAmount));
			// A non-zero override keeps the full gap and then shifts by the signed override,
			// instead of stopping DialogOffsetAmount short.
			if(Mathf.Abs(overrideDialogOffset) > ConstantsManager.fMin)
			{
				newPos = questionerObj.transform.position + (controller.CurSideScrollingRight * posOffsetDir * posOffset);
				newPos += (controller.CurSideScrollingRight * overrideDialogOffset);
			}

			Vector3 newDir = respondentObj.transform.position - newPos;
			newDir.y = 0;
			newDir.Normalize();

			Quaternion newRot = Quaternion.LookRotation(newDir);

			if(questionerObj != PersistenceManager.PlayerSoul.gameObject)
			{
				// Each move spawns a Jump target plus a Hard target; the Hard one is created with
				// the Jump target, 0.2 and 1.0, then the controller is sent to the Jump target.
				TeleportTarget jumpTarget = ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Jump);
				ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Hard, 0.2f, jumpTarget, 1.0f);
				controller.ActivateCustomTeleport(jumpTarget, true);
			}

			if(foundPlayer)
			{
				SideScrollingMovement controllerToTeleport = controller;
				if(questionerObj != PersistenceManager.PlayerSoul.gameObject)
				{
					controllerToTeleport = PersistenceManager.PlayerSoul.gameObject.GetComponent<SideScrollingMovement>();
				}

				if(controllerToTeleport != null)
				{
					TeleportTarget jumpTarget = ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Jump);
					ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Hard, 0.2f, jumpTarget, 1.0f);
					controllerToTeleport.ActivateCustomTeleport(jumpTarget, true);
				}
			}

			if(foundFranky)
			{
				// also teleport Franky an additional distance further along the player's right
				SideScrollingMovement frankyController = PersistenceManager.FrankySoul.gameObject.GetComponent<SideScrollingMovement>();
				if(frankyController != null)
				{
					// Franky lands 6 + 3 = 9 units past the questioner's spot on the same side, so
					// both stand on one side of the respondent. With an override, Franky sits 3
					// units along the override's sign instead.
					Vector3 newPosFranky = newPos + ((DialogOffsetAmount + DialogOffsetAmountForFranky) * posOffsetDir * controller.CurSideScrollingRight);
					if(Mathf.Abs(overrideDialogOffset) > ConstantsManager.fMin)
					{
						const float DialogOffsetAmountFrankyOverride = DialogOffsetAmountForFranky;
						float overridePosOffsetDir = 1.0f;
						if(overrideDialogOffset < 0.0f)
						{
							overridePosOffsetDir = -1.0f;
						}
						newPosFranky = newPos + (controller.CurSideScrollingRight * overridePosOffsetDir * DialogOffsetAmountFrankyOverride);
					}

					Vector3 newDirFranky = respondentObj.transform.position - newPosFranky;
					newDirFranky.y = 0;
					newDirFranky.Normalize();

					Quaternion newRotFranky = Quaternion.LookRotation(newDirFranky);

					TeleportTarget jumpTarget = ShortLivedManager.SpawnTemporaryTeleportTarget(newPosFranky + new Vector3(0f, 0.1f, 0f), newRotFranky, TeleportTarget.TeleportType.Jump);
					ShortLivedManager.SpawnTemporaryTeleportTarget(newPosFranky + new Vector3(0f, 0.1f, 0f), newRotFranky, TeleportTarget.TeleportType.Hard, 0.2f, jumpTarget, 1.0f);
					frankyController.ActivateCustomTeleport(jumpTarget, true);
				}
			}
		}
		else if(PersistenceManager.FrankySoul.gameObject.activeSelf) // Defaults to Boxian and Franky talking to each other
		{
			questionerObj = PersistenceManager.PlayerSoul.gameObject;
			respondentObj = PersistenceManager.FrankySoul.gameObject;

			SideScrollingMovement boxianController = PersistenceManager.PlayerSoul.gameObject.GetComponent<SideScrollingMovement>();
			SideScrollingMovement frankyController = PersistenceManager.FrankySoul.gameObject.GetComponent<SideScrollingMovement>();

			int raycastLayerMask = 0;
			int defaultLayer = LayerMask.NameToLayer("Default");
			// The layer is masked to 0..31 so the shift stays inside an int.
			raycastLayerMask |= (1 << (defaultLayer & 0x1f));

			RaycastHit[] rayHits = Physics.RaycastAll(boxianController.transform.position + (BoxianBubbleOffset / 2.0f), boxianController.CurSideScrollingForward, 10.0f, raycastLayerMask);

			Vector3 newPos = boxianController.transform.position;
			// If nothing on the Default layer is within 10 units ahead, Franky is placed 6 units
			// ahead of Boxian; otherwise 3 units behind. Boxian is turned toward Franky's spot and
			// Franky faces back.
			if(rayHits == null || rayHits.Length == 0)
			{
				newPos += DialogOffsetAmount * boxianController.CurSideScrollingForward;
			}
			else
			{
				newPos -= DialogOffsetAmountForFranky * boxianController.CurSideScrollingForward;
			}

			Vector3 newDir = newPos - boxianController.transform.position;
			newDir.y = 0;
			newDir.Normalize();

			Quaternion newRot = Quaternion.LookRotation(newDir);

			// force Boxian's orientation to face the new direction
			boxianController.transform.rotation = newRot;

			newRot = Quaternion.LookRotation(-newDir);

			// teleport Franky to be opposite from Boxian
			TeleportTarget jumpTarget = ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Jump);
			ShortLivedManager.SpawnTemporaryTeleportTarget(newPos + new Vector3(0f, 0.1f, 0f), newRot, TeleportTarget.TeleportType.Hard, 0.2f, jumpTarget, 1.0f);
			frankyController.ActivateCustomTeleport(jumpTarget, true);
		}

		return true;
	}

	public static void CancelDialog()
	{
		if(!IsDialogActive())
			return;

		Dialoguer.EndDialogue();
	}

	private bool IsAcceptingInput()
	{
		// only allow input if we are not waiting on a small delay between messages and not trying to run a corresponding
		// reaction whenever one is selected
		if(timeToKeywordFinish > 0f)
		{
			return false;
		}
		if(timeToKeywordsShow > 0f)
		{
			return false;
		}

		return true;
	}
	
	public static void SetCurrentKeyword(int newKeywordIndex)
	{
		if(singleton == null)
			return;

		if(!singleton.IsAcceptingInput())
			return;

		singleton.curKeywordIndex = newKeywordIndex;
	}

	public static bool ChooseCurrentKeyword()
	{
		if(singleton == null)
			return false;

		return ChooseKeyword(singleton.curKeywordIndex, false);
	}

	public static bool ChooseKeyword(int keywordIndex, bool instantChoice = false)
	{
		if(singleton == null)
			return false;

		if(!singleton.IsAcceptingInput())
			return false;

		singleton.curKeywordIndex = keywordIndex;
		singleton.ClearQuestionerBubble();
		singleton.ClearKeywordBubbles();
		if(instantChoice)
		{
			singleton.timeToKeywordFinish = ConstantsManager.fMin;
		}
		else if(singleton.curDialogData.choices != null && singleton.curKeywordIndex < singleton.curDialogData.choices.Length)
		{
			singleton.timeToKeywordFinish = DelayForSingleBubble;
			singleton.ClearRespondentBubble();
			bool bubbleDisplayed = singleton.DisplayQuestionerBubble(singleton.curDialogData.choices[singleton.curKeywordIndex]);
		}
		else if(singleton.curDialogData.choices != null && singleton.curDialogData.choices.Length > 0) // no valid options to select; must be the "use clue" option
		{
			GameObject curRespondent = singleton.GetCurRespondent(false); // pass systems an override to allow it to get Franky if necessary
			CancelDialog();
			GUIManager.ShowNotebookCluesUI(curRespondent);
		}
		else // must just be a text blurb until Dialoguer ends
		{
			singleton.timeToKeywordFinish = 0f;
			singleton.timeToKeywordsShow = 0f;
			Dialoguer.ContinueDialogue();
		}

		return true;
	}

	private bool DisplayQuestionerBubble(string text)
	{
		ClearQuestionerBubble();
				
		ChatBubbleHandler.BubbleFacing bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperRight; // defaults to the questioner facing -y
		
		GameObject curQuestioner = GetCurQuestioner(false);
		GameObject curRespondent = GetCurRespondent(false);

		// one or both of the converstation participants doesn't exist; bail out and make no updates
		if(curQuestioner == null || curRespondent == null)
		{
			return false;
		}

		Vector3 UIPos = GUIManager.WorldToUIPos(curQuestioner.transform.position, 200f);
		Vector3 UIPosRespondent = GUIManager.WorldToUIPos(curRespondent.transform.position, 200f);
		if(UIPos.x < UIPosRespondent.x) // questioner is on left; face bubble toward -x
		{
			bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperLeft;
		}

		if(questionerBubbleFacingOverride != ChatBubbleHandler.BubbleFacing.Invalid)
		{
			bubbleFacing = questionerBubbleFacingOverride;
		}

		GameObject curBubbleObj = GUIManager.ShowChatBubble(curQuestioner, bubbleOffsets[curQuestioner.name], text, bubbleFacing, false);
		curQuestionerBubble = curBubbleObj.GetComponent<ChatBubbleHandler>();

		return true;
	}

	private void ClearQuestionerBubble()
	{
		if(curQuestionerBubble != null)
		{
			curQuestionerBubble.ScaleToDespawn();
			curQuestionerBubble = null;
		}
	}

	private bool DisplayKeywordBubbles()
	{
		ClearKeywordBubbles();

		bool noChoicesLeft = false;
		if(curDialogData.choices == null || curDialogData.choices.Length == 0)
			noChoicesLeft = true;
		
		ChatBubbleHandler.BubbleFacing bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperRight; // defaults to the questioner facing -y
		
		GameObject curQuestioner = GetCurQuestioner(false);
		GameObject curRespondent = GetCurRespondent(false);
		
		// one or both of the converstation participants doesn't exist; bail out and make no updates
		if(curQuestioner == null || curRespondent == null)
		{
			return false;
		}

		Vector3 bubbleOffset = bubbleOffsets[curQuestioner.name];
		
		string[] keywordBubbleText = null;

		ClueDialogSet respondentsClue = curRespondent.GetComponent<ClueDialogSet>();
		// The "Use clue..." entry is appended after the real choices, so its index equals
		// choices.Length. ChooseKeyword treats any index past the choices as the clue option.
		// curDialogAllowsClues is cleared so the entry appears only once per permission.
		if(respondentsClue != null && respondentsClue.HasActiveClueDialogs() && curDialogAllowsClues && !noChoicesLeft)
		{
			keywordBubbleText = new string[curDialogData.choices.Length+1];
			keywordBubbleText[keywordBubbleText.Length-1] = "Use clue...";
			curDialogAllowsClues = false;
		}
		else if(noChoicesLeft)
		{
			keywordBubbleText = new string[1];
			keywordBubbleText[0] = "...";
		}
		else
		{
			keywordBubbleText = new string[curDialogData.choices.Length];
		}

		if(curDialogData.choices != null)
		{
			for(int i = 0; i < curDialogData.choices.Length; i++)
			{
				keywordBubbleText[i] = curDialogData.choices[i];
			}
		}
		
		curKeywordBubbles = new ChatBubbleHandler[keywordBubbleText.Length];
		
		Vector3 UIPos = GUIManager.WorldToUIPos(curQuestioner.transform.position, 200f);
		Vector3 UIPosRespondent = GUIManager.WorldToUIPos(curRespondent.transform.position, 200f);
		if(UIPos.x < UIPosRespondent.x) // questioner is on left; face bubble toward -x
		{
			bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperLeft;
		}

		if(questionerBubbleFacingOverride != ChatBubbleHandler.BubbleFacing.Invalid)
		{
			bubbleFacing = questionerBubbleFacingOverride;
		}
		
		bool[] keywordBlocked;
		int numKeywordsBlocked;
		GetBlockedKeywordChoices(curDialogData, keywordBubbleText.Length, out keywordBlocked, out numKeywordsBlocked);

		Vector3 tempOffset = bubbleOffset;
		tempOffset.y = tempOffset.y / 2.0f;
		Vector3 bubblePos = tempOffset;
		// Centres the column of visible bubbles on half the speaker's offset height: with 3
		// visible bubbles and spacing 2, the first sits 2 above centre, then 0, then -2. Blocked
		// bubbles take no slot.
		bubblePos.y += ((keywordBubbleText.Length - numKeywordsBlocked - 1) * DialogManager.KeywordBubbleVerticalSpacing) / 2.0f;

		// force UI control with controller
		bool isFirstBubbleObj = false;
		for(int i = 0; i < keywordBubbleText.Length; i++)
		{
			if(!keywordBlocked[i])
			{
				GameObject curBubbleObj = GUIManager.ShowChatBubble(curQuestioner, bubblePos, keywordBubbleText[i], bubbleFacing, true);
				curKeywordBubbles[i] = curBubbleObj.GetComponent<ChatBubbleHandler>();

				bubblePos.y -= DialogManager.KeywordBubbleVerticalSpacing;

				curBubbleObj.BroadcastMessage("SetKeywordIndex", i);

				// The first visible bubble gets controller focus so gamepad input lands on a valid
				// keyword.
				if(!isFirstBubbleObj)
				{
					UICamera.currentScheme = UICamera.ControlScheme.Controller;
					UICamera.selectedObject = curBubbleObj;
					isFirstBubbleObj = true;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Metadata format is "index:flag=value;index:flag;...", with 0-based choice indices.
	/// "i:flag=v" blocks choice i when the global flag differs from v; "i:flag" blocks it when the
	/// flag is 0. Example: "1:HasKey=1" with HasKey 0 blocks the second choice. Spaces inside the
	/// flag name are removed before lookup. Entries without exactly one ':' are ignored. int.Parse
	/// throws on a non-numeric index or value.
	/// </summary>
	private void GetBlockedKeywordChoices(DialoguerTextData data, int desiredNumKeywords, out bool[] keywordBlocked, out int numKeywordsBlocked)
	{
		keywordBlocked = new bool[desiredNumKeywords];
		numKeywordsBlocked = 0;
		for(int i = 0; i < keywordBlocked.Length; i++)
			keywordBlocked[i] = false;

		if(!string.IsNullOrEmpty(data.metadata))
		{
			string[] allMetadataRemaps = data.metadata.Split(';');
			for(int i = 0; i < allMetadataRemaps.Length; i++)
			{
				string[] curRemap = allMetadataRemaps[i].Split(':');
				if(curRemap.Length == 2)
				{
					string[] curFlag = curRemap[1].Split('=');
					if(curFlag.Length == 2)
					{
						string flag = curFlag[0];
						string[] delimitedFlags = flag.Split(' ');
						flag = string.Empty;
						for(int f = 0; f < delimitedFlags.Length; f++)
						{ flag += delimitedFlags[f]; }
						
						int value = int.Parse(curFlag[1]);
						if(PersistenceManager.GetGlobalFlag(flag) != value)
						{
							int keywordIndex = int.Parse(curRemap[0]);
							if(keywordIndex >= 0 && keywordIndex < keywordBlocked.Length)
							{
								keywordBlocked[keywordIndex] = true;
								numKeywordsBlocked++;
							}
							else
							{
								DebugConsole.LogError("Error: Dialog metadata attempted to block choice index '" + keywordIndex + "', which is out of range. Remember that dialog metadata blocks are 0-based / the first choice is index 0, not 1.");
							}
						}
					}
					else
					{
						if(PersistenceManager.GetGlobalFlag(curRemap[1]) == 0)
						{
							int keywordIndex = int.Parse(curRemap[0]);
							if(keywordIndex >= 0 && keywordIndex < keywordBlocked.Length)
							{
								keywordBlocked[keywordIndex] = true;
								numKeywordsBlocked++;
							}
						}
					}
				}
			}
		}
	}

	private void ClearKeywordBubbles()
	{
		if(curKeywordBubbles != null)
		{
			for(int i = 0; i < curKeywordBubbles.Length; i++)
			{
				if(curKeywordBubbles[i] != null)
				{
					curKeywordBubbles[i].ScaleToDespawn();
					curKeywordBubbles[i] = null;
				}
			}
			curKeywordBubbles = null;
		}
	}

	private bool DisplayRespondentBubble(string text)
	{
		ClearRespondentBubble();
		
		ChatBubbleHandler.BubbleFacing bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperLeft; // defaults to the respondent facing -y
		
		GameObject curRespondent = GetCurRespondent(false); // allow query to get Franky if necessary
		GameObject curQuestioner = GetCurQuestioner(false);
		
		// one or both of the converstation participants doesn't exist; bail out and make no updates
		if(curRespondent == null || curQuestioner == null)
		{
			return false;
		}

		Vector3 UIPos = GUIManager.WorldToUIPos(curQuestioner.transform.position, 200f);
		Vector3 UIPosRespondent = GUIManager.WorldToUIPos(curRespondent.transform.position, 200f);
		if(UIPos.x < UIPosRespondent.x) // questioner is on left; face bubble toward +x
		{
			bubbleFacing = ChatBubbleHandler.BubbleFacing.UpperRight;
		}

		if(respondentBubbleFacingOverride != ChatBubbleHandler.BubbleFacing.Invalid)
		{
			bubbleFacing = respondentBubbleFacingOverride;
		}

		GameObject curBubbleObj = GUIManager.ShowChatBubble(curRespondent, bubbleOffsets[curRespondent.name], text, bubbleFacing, false);
		curRespondentBubble = curBubbleObj.GetComponent<ChatBubbleHandler>();
		
		return true;
	}

	private void ClearRespondentBubble()
	{
		if(curRespondentBubble != null)
		{
			curRespondentBubble.ScaleToDespawn();
			curRespondentBubble = null;
		}
	}

	#region Dialoguer Message Hookups

	public void AddDialoguerEvents()
	{
		// Events are hooked once per live manager. Duplicates are destroyed in Awake before
		// reaching this.
		Dialoguer.Initialize();

		Dialoguer.events.onStarted						+= new DialoguerEvents.StartedHandler(OnDialogueStartedHandler);
		Dialoguer.events.onEnded						+= new DialoguerEvents.EndedHandler(OnDialogueEndedHandler);
		Dialoguer.events.onInstantlyEnded				+= new DialoguerEvents.SuddenlyEndedHandler(OnDialogueInstantlyEndedHandler);
		Dialoguer.events.onTextPhase					+= new DialoguerEvents.TextPhaseHandler(OnDialogueTextPhaseHandler);
		Dialoguer.events.onWindowClose					+= new DialoguerEvents.WindowCloseHandler(OnDialogueWindowCloseHandler);
		Dialoguer.events.onMessageEvent					+= new DialoguerEvents.MessageEventHandler(OnDialoguerMessageEvent);
	}

	public void RemoveDialoguerEvents()
	{
		Dialoguer.events.onStarted						-= new DialoguerEvents.StartedHandler(OnDialogueStartedHandler);
		Dialoguer.events.onEnded						-= new DialoguerEvents.EndedHandler(OnDialogueEndedHandler);
		Dialoguer.events.onInstantlyEnded				-= new DialoguerEvents.SuddenlyEndedHandler(OnDialogueInstantlyEndedHandler);
		Dialoguer.events.onTextPhase					-= new DialoguerEvents.TextPhaseHandler(OnDialogueTextPhaseHandler);
		Dialoguer.events.onWindowClose					-= new DialoguerEvents.WindowCloseHandler(OnDialogueWindowCloseHandler);
		Dialoguer.events.onMessageEvent					-= new DialoguerEvents.MessageEventHandler(OnDialoguerMessageEvent);
	}

	private void OnDialogueStartedHandler()
	{
		dialogInProgress = true;

		if(!InputManager.IsUsingMouse) // force the interaction UI to remain on; otherwise disable it so the player can't spam text
		{
			GUIManager.SetCurInteraction("Speak Phrase");
		}
		else
		{
			GUIManager.HideInteractionUI();
		}
	}

	/// <summary>
	/// Both end paths clear participants, so every conversation must re-add its speakers before
	/// StartDialog.
	/// </summary>
	private void OnDialogueEndedHandler()
	{
		ClearParticipants();
		dialogInProgress = false;
		GUIManager.SetCurInteraction(null); // stops the interaction UI from remaining active
	} 

	private void OnDialogueInstantlyEndedHandler()
	{
		ClearParticipants();
		dialogInProgress = false;
		GUIManager.SetCurInteraction(null); // stops the interaction UI from remaining active
	}

	private void OnDialogueTextPhaseHandler(DialoguerTextData data)
	{
		// These marker texts are never shown. They resolve immediately to a branch index.
		if(data.text == "SILENT START" || data.text == "SILENT BRANCH" || data.text == "RANDOM BRANCH")
		{
			int siletTextStart = -1;

			// override our NULL branch if we did have a valid player reply before
			if(!string.IsNullOrEmpty(defaultRespondent) && respondents.ContainsKey(defaultRespondent))
			{
				if(!PersistenceManager.TryGetObjectState(respondents[defaultRespondent], out siletTextStart, "LastTalked"))
				{
					siletTextStart = -1;
				}
			}

			if(data.text == "SILENT BRANCH") // branch starting fresh from dialogue start
			{
				siletTextStart = -1;
			}

			// process blocked branches
			bool[] blockedChoices;
			int numBlockedChoices;
			GetBlockedKeywordChoices(data, data.choices.Length, out blockedChoices, out numBlockedChoices);
			// If last reply we made is actually NOW blocked, skip it
			if(siletTextStart != -1 && siletTextStart < blockedChoices.Length && blockedChoices[siletTextStart])
			{
				siletTextStart = -1;
			}

			bool foundValidNullBranch = false;

			if(data.text == "RANDOM BRANCH")
			{
				int numValidBranches = 0;
				for(int i = 0; i < blockedChoices.Length; i++)
				{
					if(!blockedChoices[i])
						numValidBranches++;
				}

				// Random.Range with int bounds excludes the maximum, so chosenValidBranch is
				// 0..numValidBranches-1 and counts only unblocked branches. With choices [blocked,
				// open, open], a roll of 1 maps to index 2. With no open branch the loop finds
				// nothing and falls to the wrap-around.
				int chosenValidBranch = Random.Range(0, numValidBranches);
				int curValidBranchesTraversed = 0;
				for(int i = 0; i < blockedChoices.Length; i++)
				{
					if(!blockedChoices[i])
					{
						if(curValidBranchesTraversed == chosenValidBranch)
						{
							siletTextStart = i;
							foundValidNullBranch = true;
							break;
						}

						curValidBranchesTraversed++;
					}
				}
			}
			else
			{
				// Starts one past the remembered reply, so repeated silent starts step through the
				// branches in order instead of repeating the same one. With choices 0..3, last
				// reply 1 and 2 blocked, this picks 3.
				for(int i = siletTextStart+1; i < blockedChoices.Length; i++)
				{
					if(!blockedChoices[i])
					{
						siletTextStart = i;
						foundValidNullBranch = true;
						break;
					}
				}
			}

			// attempt to wrap around to the beginning if we didn't find anything at end of the list
			if(!foundValidNullBranch)
			{
				siletTextStart = 0;

				while(siletTextStart < blockedChoices.Length && blockedChoices[siletTextStart])
				{
					siletTextStart++;
				}

				if(siletTextStart < blockedChoices.Length)
				{
					foundValidNullBranch = true;
				}
			}

			if(!foundValidNullBranch)
			{
				DebugConsole.LogWarning("Current dialog's NULL node didn't resolve to a valid branch");
				return;
			}

			// record current dialog state IF we invoked a branch because we got a player reply
			if(data.text != "SILENT BRANCH" && !string.IsNullOrEmpty(defaultRespondent) && respondents.ContainsKey(defaultRespondent))
			{
				PersistenceManager.SetObjectState(respondents[defaultRespondent], siletTextStart, "LastTalked");
			}

			// Silent dialogue messages act just like if the player tapped the currently highlighted
			//  selectable keyword. Fire off that message now.
			curDialogData = data;
			// Silent and random nodes resolve at once: instantChoice sets the finish timer to
			// fMin, so Update continues on the next frame with no questioner bubble and no delay.
			ChooseKeyword(siletTextStart, true);
		}
		else
		{
			curDialogData = data;

			if(curDialogData.choices != null && curDialogData.choices.Length > 0)
			{
				// With choices and text, the old respondent bubble is replaced. With choices and
				// no text, the last line stays up as context for the keywords.
				if(!string.IsNullOrEmpty(curDialogData.text)) // if there's text, leave the last bubble up as it may still be relevant
				{
					ClearRespondentBubble();
				}
			}
			else
			{
				ClearRespondentBubble(); // don't leave random chat bubbles laying around after end of dialog (which should cause data.choices and data.text to be null)
			}
			
			curKeywordIndex = 0;

			if(!string.IsNullOrEmpty(curDialogData.text))
			{
				if(DisplayRespondentBubble(curDialogData.text))
				{
					timeToKeywordsShow = DelayForSingleBubble;
				}
			}
			else
			{
				// A line without text shows keywords almost at once; with text, they wait
				// DelayForSingleBubble after the respondent bubble.
				timeToKeywordsShow = 0.01f;
			}
			
			// send message update to any object that listens for conversation updates
			foreach(KeyValuePair<string, GameObject> questioner in questioners)
			{
				questioner.Value.SendMessage("ConversationChanged", this, SendMessageOptions.DontRequireReceiver);
			}
			foreach(KeyValuePair<string, GameObject> respondent in respondents)
			{
				respondent.Value.SendMessage("ConversationChanged", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void OnDialogueWindowCloseHandler()
	{	
		// also ensure all bubbles are closed
		ClearQuestionerBubble();
		ClearKeywordBubbles();
		ClearRespondentBubble();
	}

	private void OnDialoguerMessageEvent(string message, string metadata)
	{
		if(message == "ActivateInteraction")
		{
			if(string.IsNullOrEmpty(metadata)) // activate all current respondants
			{
				foreach(KeyValuePair<string, GameObject> respondant in respondents)
				{
					BaseInteraction interactable = respondant.Value.GetComponent<BaseInteraction>();
					if(interactable != null)
					{
						interactable.ActivateInteraction(null);
					}
				}
			}
			else // parse metadata for which new interactables to trigger (only for non-respondents)
			{
				string[] subParams = metadata.Split(',');
				// The expected format is "soulName,objectName". The soul may be null if not found;
				// the object is activated only if it exists and has a BaseInteraction.
				if(subParams.Length == 2)
				{
					// check the soul whose ability is being unlocked
					GameObject soulObj = GameObject.Find(subParams[0]);

					GameObject objToUnlock = GameObject.Find(subParams[1]);
					if(objToUnlock != null)
					{
						BaseInteraction interactable = objToUnlock.GetComponent<BaseInteraction>();
						if(interactable != null)
						{
							interactable.ActivateInteraction(soulObj);
						}
					}
				}
			}
		}
		else if(message == "DisableGravity" || message == "EnableGravity")
		{
			string[] gameObjNames = metadata.Split(';');

			foreach(KeyValuePair<string, GameObject> respondent in respondents)
			{
				for(int i = 0; i < gameObjNames.Length; i++)
				{
					if(respondent.Value.gameObject.name == gameObjNames[i])
					{
						SideScrollingMovement controller = respondent.Value.GetComponent<SideScrollingMovement>();
						if(controller != null)
						{
							if(message == "DisableGravity")
							{
								controller.SetGravityAffected(false);
							}
							else if(message == "EnableGravity")
							{
								controller.SetGravityAffected(true);
							}
						}
					}
				}
			}

			foreach(KeyValuePair<string, GameObject> questioner in questioners)
			{
				for(int i = 0; i < gameObjNames.Length; i++)
				{
					if(questioner.Value.gameObject.name == gameObjNames[i])
					{
						SideScrollingMovement controller = questioner.Value.GetComponent<SideScrollingMovement>();
						if(controller != null)
						{
							if(message == "DisableGravity")
							{
								controller.SetGravityAffected(false);
							}
							else if(message == "EnableGravity")
							{
								controller.SetGravityAffected(true);
							}
						}
					}
				}
			}
		}
		else if(message == "ResolveClue")
		{
			string[] clueIDs = metadata.Split(' ', ',');
			for(int i = 0; i < clueIDs.Length; i++)
			{
				ClueManager.ResolveClue(clueIDs[i]);
			}
		}
		else if(message == "FindClue" || message == "SetGlobalFlag")
		{
			string[] allInputs = metadata.Split(';');

			if(allInputs.Length > 0 && !string.IsNullOrEmpty(allInputs[0]))
			{
				int curInput = 0;

				if(message == "FindClue")
				{
					string[] allClues = allInputs[curInput].Split(' ', ',');

					for(int i = 0; i < allClues.Length; i++)
					{
						if(!string.IsNullOrEmpty(allClues[i]))
						{
							ClueManager.FindClue(allClues[i]);
						}
					}

					curInput++;
					// Anything after the first ';' is handled as SetGlobalFlag entries. Example:
					// "c1 c2;Met=1" finds clues c1 and c2, then sets Met to 1.
					if(curInput < allInputs.Length) // there's something beyond the Clue IDs the Dialoguer specified
					{
						// we fall through to allow flag management, but only after seeing if there's anything left in the metadata string
						message = "SetGlobalFlag";
					}
				}

				if(message == "SetGlobalFlag")
				{
					// Each entry is "flag value", with '=', ' ', ',' or newline as separators, and
					// empty pieces are skipped. Processing stops at the first empty entry, so a
					// trailing ';' is fine. A missing or non-numeric value throws.
					for(; curInput < allInputs.Length && !string.IsNullOrEmpty(allInputs[curInput]); curInput++) // set flags until the first empty entry
					{
						string[] subParams = allInputs[curInput].Split(' ', ',', '=', '\n');
						string flag = null;
						int flagValue = 0;
						int subParamInd = 0;

						while(subParamInd < subParams.Length && string.IsNullOrEmpty(subParams[subParamInd])) { subParamInd++; }
						flag = subParams[subParamInd]; subParamInd++;
						while(subParamInd < subParams.Length && string.IsNullOrEmpty(subParams[subParamInd])) { subParamInd++; }
						flagValue = int.Parse(subParams[subParamInd]);

						if(!string.IsNullOrEmpty(flag))
						{
							PersistenceManager.SetGlobalFlag(flag, flagValue);
						}
					}
				}
			}
		}
		else if(message == "SetGlobalString")
		{
			string[] keyValue = metadata.Split(' ', ',', '=');
			if(keyValue.Length > 1)
			{
				PersistenceManager.SetGlobalString(keyValue[0], keyValue[1]);
			}
		}
		else if(message == "AllowClues")
		{
			curDialogAllowsClues = true;
		}
		else if(message == "PlayMusic") // simple hook to tell the app to start a music track
		{
			int trackToPlay = int.Parse(metadata); // metadata should also be an enum value
			const int minRandomTrack = 2;
			const int maxRandomTrack = 10;

			// A negative value picks a random track from 2 to 10 inclusive, because the int
			// maximum is exclusive and 1 is added. Zero maps to SoundManager.DefaultMusic.
			if(trackToPlay < 0) // special case where a negative value invokes a random music track
			{
				trackToPlay = Random.Range(minRandomTrack, maxRandomTrack+1);
			}
			
			if(trackToPlay == 0) // AUTOPLAY
			{
				trackToPlay = (int)SoundManager.DefaultMusic;
			}

			SoundManager.PlayMusic((SoundManager.MusicTracks)trackToPlay);
		}
		else if(message == "AddBits") // simple hook to give Boxian more bits
		{
			int bitsToAdd = int.Parse(metadata);
			ConstantsManager.NumOwnedBits += bitsToAdd;
		}
		else if(message == "RemoveBits") // simple hook to remove bits from Boxian
		{
			int bitsToRemove = int.Parse(metadata);
			ConstantsManager.NumOwnedBits -= bitsToRemove;
		}
		else if(message == "LoadZone")
		{
			// Only the first two parts are passed: zone name and an optional second value. An
			// empty string yields one empty part.
			string[] metadataParams = metadata.Split(',', ';');
			if(metadataParams.Length == 1)
			{
				GUIManager.SpawnFadeToZone(metadataParams[0], null);
			}
			else if(metadataParams.Length > 1)
			{
				GUIManager.SpawnFadeToZone(metadataParams[0], metadataParams[1]);
			}
		}
	}

	#endregion
}
