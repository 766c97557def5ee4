/*
 * Drives a scaling HUD element that shows the number of owned bits and the wallet capacity. Show,
 * hide and pulse all reuse the one scaleTween and rewrite its endpoints, duration and finish
 * callback each time, so a later call overrides one still running. UpdateDisplay refreshes the
 * labels and wallet icon from ConstantsManager and then pulses; OnSpawned calls it so a reused
 * pooled instance is current.
 */
using UnityEngine;

public class BitfoldUIHandler : MonoBehaviour
{
	private const float BitfoldPulseTweenTime = 0.1f;
	private const float BitfoldTweenTime = 0.4f;
	private Vector3 BitfoldPulseScale = new Vector3(0.5f,0.5f,0.5f);

	public TweenScale scaleTween;
	public UILabel bitDisplay;
	public UILabel maxDisplay;
	public GameObject wallet1Obj;
	public GameObject wallet2Obj;
	public GameObject wallet3Obj;

	// Functions //

	public void OnSpawned()
	{
		// Force a display update.
		UpdateDisplay();
	}

	public void OnDespawned()
	{
	}

	void Update()
	{
	}

	public void PulseUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (scaleTween == null)
		{
			return;
		}

		// With no receiver given, the callback goes to this object and the message is forced back
		// to ShowFinished, so a custom message passed with a null receiver is dropped.
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}

		// The pulse pops from half size back to full in 0.1 seconds, quicker than the 0.4-second
		// show and hide.
		scaleTween.from = BitfoldPulseScale;
		scaleTween.to = Vector3.one;
		scaleTween.duration = BitfoldPulseTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (scaleTween == null)
		{
			return;
		}

		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}

		scaleTween.from = Vector3.zero;
		scaleTween.to = Vector3.one;
		scaleTween.duration = BitfoldTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
	}

	public void ShowFinished()
	{
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (scaleTween == null)
		{
			return;
		}

		// Use default notifier if none specified.
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}

		// Hide keeps ShowUI's zero-to-one endpoints and plays them in reverse, so the element
		// shrinks from full size to zero.
		scaleTween.from = Vector3.zero;
		scaleTween.to = Vector3.one;
		scaleTween.duration = BitfoldTweenTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.ResetToBeginning();
		scaleTween.PlayReverse();
	}

	public void HideFinished()
	{
	}

	public void UpdateDisplay()
	{
		// Display total.
		if (bitDisplay == null)
		{
			return;
		}

		int maxNum = 0;
		// Capacity follows the highest wallet upgrade unlocked, and one wallet object stays
		// active: with WalletUpgrade2 unlocked the max reads 1024 whatever WalletUpgrade1 is, with
		// only WalletUpgrade1 it is 512, otherwise 256.
		if (ConstantsManager.IsUpgradeUnlocked(ConstantsManager.UpgradeTypes.WalletUpgrade2))
		{
			wallet3Obj.SetActive(true);
			wallet2Obj.SetActive(false);
			wallet1Obj.SetActive(false);
			maxNum = 1024;
		}
		else if (ConstantsManager.IsUpgradeUnlocked(ConstantsManager.UpgradeTypes.WalletUpgrade1))
		{
			wallet3Obj.SetActive(false);
			wallet2Obj.SetActive(true);
			wallet1Obj.SetActive(false);
			maxNum = 512;
		}
		else
		{
			wallet3Obj.SetActive(false);
			wallet2Obj.SetActive(false);
			wallet1Obj.SetActive(true);
			maxNum = 256;
		}
		bitDisplay.text = "" + ConstantsManager.NumOwnedBits + "bt";
		maxDisplay.text = "max:" + maxNum;

		// Pulse!
		PulseUI(null, "ShowFinished");
	}
}
