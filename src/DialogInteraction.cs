/*
 * Starts a DialogManager conversation with its participants and shows idle "..." bubbles over
 * them. Awake normalizes the participant and offset arrays so that index i in one matches index i
 * in the other, and Update, ActivateDialog and AddedToConversation all depend on that pairing.
 * While no dialog is active, Update counts down world-scaled time and pops a dot bubble over a
 * random participant. Starting a dialog, or any dialog running, hides it.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Dialog")]
public class DialogInteraction : BaseInteraction
{
	private const float MinTimeBetweenDotBubbles = 1.5f;

	private const float MaxTimeBetweenDotBubbles = 2.5f;

	private const float MaxCamDistanceForDotBubbles = 50f;

	public DialoguerDialogues dialogID;

	public bool showDotBubbles;

	public float overrideDialogOffset;

	public string overrideInteractionName;

	public AudioClip interactionSound;

	public GameObject[] dialogParticipants;

	public Vector3[] dialogBubbleOffsets;

	private GameObject curDotBubble;

	private float timeToNextDotBubble;

	public ChatBubbleHandler.BubbleFacing quesFacingOverride = ChatBubbleHandler.BubbleFacing.Invalid;

	public ChatBubbleHandler.BubbleFacing respFacingOverride = ChatBubbleHandler.BubbleFacing.Invalid;

	public override void Awake()
	{
		base.Awake();
		if (dialogParticipants == null || dialogParticipants.Length == 0)
		{
			// With no participants set, this object becomes the only participant.
			dialogParticipants = new GameObject[1];
			dialogParticipants[0] = base.gameObject;
		}
		// A missing or mismatched offsets array is replaced whole with the default offset, and any
		// configured values are dropped. For example, 2 participants with 1 offset end up with 2
		// default offsets.
		if (dialogBubbleOffsets == null || dialogBubbleOffsets.Length != dialogParticipants.Length)
		{
			dialogBubbleOffsets = new Vector3[dialogParticipants.Length];
			for (int i = 0; i < dialogBubbleOffsets.Length; i++)
			{
				dialogBubbleOffsets[i] = DialogManager.BoxianBubbleOffset;
			}
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Zero makes the first dot bubble appear on the first Update after enabling.
		timeToNextDotBubble = 0f;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		if (curDotBubble != null)
		{
			GUIManager.HideChatBubble(curDotBubble);
			curDotBubble = null;
		}
	}

	public override void Update()
	{
		base.Update();
		float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
		if (!DialogManager.IsDialogActive())
		{
			bool showDots = showDotBubbles;
			// Dots are suppressed when participant 0 is more than 50 units from the main camera.
			// Only that participant is measured.
			if (showDots && dialogParticipants.Length >= 1 && GUIManager.MainWorldCamera != null)
			{
				Vector3 camToParticipant = dialogParticipants[0].transform.position - GUIManager.MainWorldCamera.gameObject.transform.position;
				if (camToParticipant.magnitude > MaxCamDistanceForDotBubbles)
				{
					showDots = false;
				}
			}
			if (showDots)
			{
				timeToNextDotBubble -= deltaTime;
				if (timeToNextDotBubble <= 0f)
				{
					// Hiding the old bubble first keeps at most one dot bubble alive. The next one
					// follows after a random 1.5 to 2.5 s.
					if (curDotBubble != null)
					{
						GUIManager.HideChatBubble(curDotBubble);
						curDotBubble = null;
					}
					int participantIndex = UnityEngine.Random.Range(0, dialogParticipants.Length);
					curDotBubble = GUIManager.ShowChatBubble(dialogParticipants[participantIndex], dialogBubbleOffsets[participantIndex], "...");
					timeToNextDotBubble = UnityEngine.Random.Range(MinTimeBetweenDotBubbles, MaxTimeBetweenDotBubbles);
				}
			}
		}
		else if (curDotBubble != null)
		{
			GUIManager.HideChatBubble(curDotBubble);
			curDotBubble = null;
		}
	}

	public override string GetInteractionName()
	{
		if (!string.IsNullOrEmpty(overrideInteractionName))
		{
			return overrideInteractionName;
		}
		return "Talk to " + base.gameObject.name;
	}

	protected override void DoInteraction(GameObject activatorObj)
	{
		base.DoInteraction(activatorObj);
		if (interactionSound != null)
		{
			AudioSourceEx.PlayClipAtPointModulated(interactionSound, base.gameObject.transform.position);
		}
		ActivateDialog(activatorObj);
	}

	public void ActivateDialog(GameObject talkerTo)
	{
		// When a dialog is already running, nothing happens, so no respondents are added to a
		// conversation in progress.
		if (DialogManager.IsDialogActive())
		{
			return;
		}
		if (curDotBubble != null)
		{
			GUIManager.HideChatBubble(curDotBubble);
			curDotBubble = null;
		}
		// cantGetGift becomes true when the first participant carries a ClueDialogSet, and it is
		// passed to StartDialog.
		bool cantGetGift = false;
		if (dialogParticipants != null && dialogParticipants.Length > 0)
		{
			for (int i = 0; i < dialogParticipants.Length; i++)
			{
				DialogManager.AddRespondent(dialogParticipants[i], dialogBubbleOffsets[i]);
			}
			if (dialogParticipants[0] != null)
			{
				ClueDialogSet clueDialogSet = dialogParticipants[0].GetComponent<ClueDialogSet>();
				if (clueDialogSet != null)
				{
					cantGetGift = true;
				}
			}
		}
		if (talkerTo != null)
		{
			// The questioner gets a zero bubble offset, unlike the respondents.
			DialogManager.AddQuestioner(talkerTo, Vector3.zero);
		}
		DialogManager.StartDialog(dialogID, cantGetGift, overrideDialogOffset, quesFacingOverride, respFacingOverride);
	}

	public void AddedToConversation()
	{
		if (dialogParticipants != null && dialogParticipants.Length > 0)
		{
			for (int i = 0; i < dialogParticipants.Length; i++)
			{
				// Pushes each participant's paired offset from dialogBubbleOffsets to
				// DialogManager again.
				DialogManager.SetBubbleOffset(dialogParticipants[i], dialogBubbleOffsets[i]);
			}
		}
	}

	public void ConversationChanged()
	{
	}
}
