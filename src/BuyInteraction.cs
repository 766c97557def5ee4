/*
 * Charges a price in bits for a pickup and drives the merchant's chat bubble. ActivateInteraction
 * picks the second teleport target's animation from whether the player can afford the item, then
 * hands off to the base class. DoInteraction checks the balance again: it either runs the DoBuy
 * hook and the base pickup and then deducts the cost, or shows a random refusal. Every bubble goes
 * through MerchantDialog, and Update counts the latest bubble down in world-scaled time.
 */
using System;
using UnityEngine;

public class BuyInteraction : PickupInteraction
{
	private const float MerchantChatBubbleTimeout = 2f;

	private const float MerchantDescBubbleTimeout = 10f;

	private const string FailedPurchaseAnim = "Surprised";

	private const float FailedPurchaseAnimLength = 0.667f;

	private const string SucceededPurchaseAnim = "Interact";

	private const float SucceededPurchaseAnimLength = 0.3f;

	public int costToBuy;

	public string merchantDesc;

	public GameObject merchantObj;

	/// <summary>
	/// The merchant bubble is anchored 3 units above merchantObj.
	/// </summary>
	private Vector3 MerchantBubbleOfset = new Vector3(0f, 3f, 0f);

	private GameObject merchantChatBubble;

	/// <summary>
	/// Seconds left before Update hides merchantChatBubble. Zero means no countdown, so a bubble
	/// shown with timeout 0 stays until the next MerchantDialog call clears it.
	/// </summary>
	private float merchantChatBubbleTime;

	private DialogInteraction merchantDialogComp;

	private string[] failedPurchaseResponses;

	public TeleportTarget secondTeleportTarget;

	public override void Awake()
	{
		base.Awake();
		if (merchantObj != null)
		{
			merchantDialogComp = merchantObj.GetComponent<DialogInteraction>();
		}
		failedPurchaseResponses = new string[5];
		failedPurchaseResponses[0] = "Hey, yo, no bits, no service. Scram, ya moocher.";
		failedPurchaseResponses[1] = "What do I look like, a charity? You're short on bits.";
		failedPurchaseResponses[2] = "Go raid the couch cushions, and come back with bits.";
		failedPurchaseResponses[3] = "Want that? You gotta pay for it. You're short on bits.";
		failedPurchaseResponses[4] = "I don't run tabs. You want that, you need more bits.";
	}

	public override void Update()
	{
		base.Update();
		if (merchantChatBubbleTime > 0f)
		{
			// Scaling by WorldTimeScale ties the countdown to world time, so a scale of zero
			// freezes it.
			float deltaTime = Time.deltaTime * ConstantsManager.WorldTimeScale;
			merchantChatBubbleTime -= deltaTime;
			if (merchantChatBubbleTime <= 0f)
			{
				merchantChatBubbleTime = 0f;
				GUIManager.HideChatBubble(merchantChatBubble);
				merchantChatBubble = null;
			}
		}
	}

	public override string GetInteractionName()
	{
		return "(" + costToBuy + "bt) Buy";
	}

	public override void ActivateInteraction(GameObject activatorObj)
	{
		if (secondTeleportTarget != null)
		{
			// Affordability is checked here only to choose the animation, and DoInteraction checks
			// it again before charging. For example, 5 bits against a cost of 8 plays "Surprised"
			// for 0.667 s.
			if (ConstantsManager.NumOwnedBits >= costToBuy)
			{
				secondTeleportTarget.uniqueTeleportType = SucceededPurchaseAnim;
				secondTeleportTarget.teleportTime = SucceededPurchaseAnimLength;
			}
			else
			{
				secondTeleportTarget.uniqueTeleportType = FailedPurchaseAnim;
				secondTeleportTarget.teleportTime = FailedPurchaseAnimLength;
			}
		}
		base.ActivateInteraction(activatorObj);
	}

	protected override void DoInteraction(GameObject activatorObj)
	{
		if (ConstantsManager.NumOwnedBits >= costToBuy)
		{
			DoBuy(activatorObj);
			base.DoInteraction(activatorObj);
			// The cost is subtracted after DoBuy and the base pickup run, so both of them still
			// see the balance from before payment.
			ConstantsManager.NumOwnedBits -= costToBuy;
		}
		else
		{
			BuyFailed();
		}
	}

	protected override void NearestInterationToPlayer(bool currentlyNearest)
	{
		base.NearestInterationToPlayer(currentlyNearest);
		if (currentlyNearest)
		{
			// Becoming nearest shows merchantDesc for 10 s. Losing nearest passes null, which only
			// clears the merchant's bubbles.
			MerchantDialog(merchantDesc, MerchantDescBubbleTimeout);
		}
		else
		{
			MerchantDialog(null, 0f);
		}
	}

	protected virtual void DoBuy(GameObject activatorObj)
	{
	}

	private void BuyFailed()
	{
		// The integer overload of Random.Range excludes its upper bound, so the index runs from 0
		// to 4.
		MerchantDialog(failedPurchaseResponses[UnityEngine.Random.Range(0, failedPurchaseResponses.Length)], MerchantChatBubbleTimeout);
	}

	protected void MerchantDialog(string text, float timeout = 0f)
	{
		// Every bubble on the merchant is hidden first, so each call replaces whatever the
		// merchant was saying. Null or empty text therefore just clears.
		GUIManager.HideAllChatBubblesAttachedTo(merchantObj);
		if (!string.IsNullOrEmpty(text))
		{
			ChatBubbleHandler.BubbleFacing facing = ChatBubbleHandler.BubbleFacing.UpperLeft;
			// The facing defaults to UpperLeft unless the merchant's DialogInteraction sets a
			// respFacingOverride other than Invalid.
			if (merchantDialogComp != null && merchantDialogComp.respFacingOverride != ChatBubbleHandler.BubbleFacing.Invalid)
			{
				facing = merchantDialogComp.respFacingOverride;
			}
			merchantChatBubble = GUIManager.ShowChatBubble(merchantObj, MerchantBubbleOfset, text, facing);
			// The timer is armed only when a bubble was actually created.
			if (merchantChatBubble != null)
			{
				merchantChatBubbleTime = timeout;
			}
		}
	}
}
