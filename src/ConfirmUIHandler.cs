/*
 * Drives a pooled confirm dialog. SetConfirmEvent stores a target object, the messages to send it
 * and the shown description. ShowUI and HideUI play one tween forward or back with a finish
 * callback, and Confirm or Cancel closes the dialog through GUIManager. A waitingForInput flag,
 * reset on each spawn, lets only the first Confirm or Cancel act.
 */
using UnityEngine;

public class ConfirmUIHandler : MonoBehaviour
{
	public void OnSpawned()
	{
		// Without this reset, a reused dialog would keep the previous dialog's target and
		// messages.
		this.waitingForInput = true;
		this.targetOnConfirm = null;
		this.messageOnConfirm = null;
		this.messageOnCancel = null;
	}

	public void OnDespawned()
	{
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (this.showTween == null)
		{
			return;
		}
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = base.gameObject;
			messageWhenFinished = "ShowFinished";
		}
		this.showTween.eventReceiver = notifyWhenFinished;
		this.showTween.callWhenFinished = messageWhenFinished;
		this.showTween.PlayForward();
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = this.cancelButton;
	}

	public void ShowFinished()
	{
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (this.showTween == null)
		{
			return;
		}
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = base.gameObject;
			messageWhenFinished = "ShowFinished";
		}
		this.showTween.eventReceiver = notifyWhenFinished;
		this.showTween.callWhenFinished = messageWhenFinished;
		this.showTween.PlayReverse();
	}

	public void HideFinished()
	{
		// Sends the cancel message to the stored target when both are set; no other method here
		// sends messageOnCancel.
		if (this.targetOnConfirm != null && !string.IsNullOrEmpty(this.messageOnCancel))
		{
			this.targetOnConfirm.SendMessage(this.messageOnCancel);
		}
	}

	public void SetConfirmEvent(GameObject target, string message, string desc, string cancelMessage = null)
	{
		this.targetOnConfirm = target;
		this.messageOnConfirm = message;
		this.messageOnCancel = cancelMessage;
		this.confirmLabel.text = desc;
	}

	public void Confirm()
	{
		if (!this.waitingForInput)
		{
			return;
		}
		if (this.targetOnConfirm != null)
		{
			this.targetOnConfirm.SendMessage(this.messageOnConfirm);
		}
		// Cleared before hiding, so repeat clicks during the hide tween do nothing.
		this.waitingForInput = false;
		GUIManager.HideConfirmUI();
	}

	public void Cancel()
	{
		if (!this.waitingForInput)
		{
			return;
		}
		this.waitingForInput = false;
		GUIManager.HideConfirmUI();
	}

	public UITweener showTween;

	public UILabel confirmLabel;

	public GameObject cancelButton;

	public GameObject confirmButton;

	private GameObject targetOnConfirm;

	private string messageOnConfirm;

	private string messageOnCancel;

	private bool waitingForInput = true;
}
