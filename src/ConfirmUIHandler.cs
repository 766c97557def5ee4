using UnityEngine;

// Token: 0x02000054 RID: 84
public class ConfirmUIHandler : MonoBehaviour
{
	// Token: 0x0600019F RID: 415 RVA: 0x00007FD1 File Offset: 0x000061D1
	public void OnSpawned()
	{
		// Reset on every spawn because pooled dialogs keep state from their last use; leaving the
		// target set would resend an old confirm message.
		this.waitingForInput = true;
		this.targetOnConfirm = null;
		this.messageOnConfirm = null;
		this.messageOnCancel = null;
	}

	// Token: 0x060001A0 RID: 416 RVA: 0x000014DB File Offset: 0x0000EADB
	public void OnDespawned()
	{
	}

	// Token: 0x060001A1 RID: 417 RVA: 0x000014EA File Offset: 0x0000EAEA
	private void Awake()
	{
	}

	// Token: 0x060001A2 RID: 418 RVA: 0x000014EA File Offset: 0x0000EAEA
	private void Start()
	{
	}

	// Token: 0x060001A3 RID: 419 RVA: 0x00007FF0 File Offset: 0x000061F0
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
		// The controller scheme is forced and focus is put on Cancel, so a stray confirm press
		// does not accept by default.
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = this.cancelButton;
	}

	// Token: 0x060001A4 RID: 420 RVA: 0x00001559 File Offset: 0x0000EB59
	public void ShowFinished()
	{
	}

	// Token: 0x060001A5 RID: 421 RVA: 0x00008054 File Offset: 0x00006254
	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if (this.showTween == null)
		{
			return;
		}
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = base.gameObject;
			// With no receiver, the reverse tween reports ShowFinished, not HideFinished, so the
			// cancel message is not sent on its own.
			messageWhenFinished = "ShowFinished";
		}
		this.showTween.eventReceiver = notifyWhenFinished;
		this.showTween.callWhenFinished = messageWhenFinished;
		this.showTween.PlayReverse();
	}

	// Token: 0x060001A6 RID: 422 RVA: 0x000080A4 File Offset: 0x000062A4
	public void HideFinished()
	{
		// The cancel message goes to the confirm target only when a cancel message was given in
		// SetConfirmEvent.
		if (this.targetOnConfirm != null && !string.IsNullOrEmpty(this.messageOnCancel))
		{
			this.targetOnConfirm.SendMessage(this.messageOnCancel);
		}
	}

	// Token: 0x060001A7 RID: 423 RVA: 0x000080D8 File Offset: 0x000062D8
	public void SetConfirmEvent(GameObject target, string message, string desc, string cancelMessage = null)
	{
		this.targetOnConfirm = target;
		this.messageOnConfirm = message;
		this.messageOnCancel = cancelMessage;
		this.confirmLabel.text = desc;
	}

	// Token: 0x060001A8 RID: 424 RVA: 0x000080F9 File Offset: 0x000062F9
	public void Confirm()
	{
		if (!this.waitingForInput)
		{
			return;
		}
		// Confirm sends the message only when a target is set; it clears waitingForInput so
		// repeated presses during the hide animation are ignored.
		if (this.targetOnConfirm != null)
		{
			this.targetOnConfirm.SendMessage(this.messageOnConfirm);
		}
		this.waitingForInput = false;
		GUIManager.HideConfirmUI();
	}

	// Token: 0x060001A9 RID: 425 RVA: 0x0000813A File Offset: 0x0000633A
	public void Cancel()
	{
		if (!this.waitingForInput)
		{
			return;
		}
		this.waitingForInput = false;
		GUIManager.HideConfirmUI();
	}

	// Token: 0x0400022E RID: 558
	public UITweener showTween;

	// Token: 0x0400022F RID: 559
	public UILabel confirmLabel;

	// Token: 0x04000230 RID: 560
	public GameObject cancelButton;

	// Token: 0x04000231 RID: 561
	public GameObject confirmButton;

	// Token: 0x04000232 RID: 562
	private GameObject targetOnConfirm;

	// Token: 0x04000233 RID: 563
	private string messageOnConfirm;

	// Token: 0x04000234 RID: 564
	private string messageOnCancel;

	// Token: 0x04000235 RID: 565
	private bool waitingForInput = true;
}
