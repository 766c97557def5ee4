/*
 * Shows a clue photo that pops in and then drifts off screen by itself. SetPolaroidDetails fills
 * in the label and the colored picture, then calls ShowUI. ShowUI scales the popup and button
 * prompt up over 0.35 s while the position tween lifts the popup from y -70 to 15 over 1 s. That
 * tween's finish message runs QueuePolaroidWait, which reuses the same tween to hold for 3 s and
 * then rise to y 70. Its next finish runs PolaroidReadyToDie, so about 5 s pass from ShowUI until
 * GUIManager is asked to hide the popup.
 */
using UnityEngine;
using System;

public class PolaroidPopupUIHandler : MonoBehaviour
{
	private const float ScaleTime = 0.35f;
	private const float MoveTime = 1f;
	private const float WaitTime = 3f;

	private const float StartYPos = -70f;
	private const float MidYPos = 15f;
	private const float EndYPos = 70f;
	
	public TweenScale scaleTween = null;
	public TweenPosition posTween = null;
	public TweenScale buttonPromptScaleTween = null;
	public string clueName = "";
	
	public UILabel nameLabel = null;
	public UISprite pictureSprite = null;

	private string curSpriteName = "";

	void Start()
	{
		if (pictureSprite != null)
		{
			// Keeps a sprite name that SetPolaroidDetails already set; only an empty cache is
			// filled from the sprite in the scene.
			if (string.IsNullOrEmpty(curSpriteName))
			{
				curSpriteName = pictureSprite.spriteName;
			}
		}
	}

	public void SetPolaroidDetails(string newClueName, string label, string spriteName)
	{
		// An empty label or sprite name leaves the popup unchanged and not shown.
		if (String.IsNullOrEmpty(label) || String.IsNullOrEmpty(spriteName))
		{
			return;
		}

		this.clueName = newClueName;
		this.curSpriteName = spriteName;
		
		// The popup always shows the colored variant: sprite name "clue" becomes "clue_color".
		string colorSprite = curSpriteName + "_color";
		if (pictureSprite.spriteName != colorSprite)
		{
			pictureSprite.spriteName = colorSprite;
		}
		
		nameLabel.text = label;
		ShowUI();
	}
	
	public void ShowUI()
	{
		if(scaleTween == null || buttonPromptScaleTween == null)
		{
			return;
		}
		
		scaleTween.gameObject.transform.localScale = Vector3.zero;
		scaleTween.duration = ScaleTime;
		scaleTween.from = Vector3.zero;
		scaleTween.to = Vector3.one;
		scaleTween.eventReceiver = null;
		scaleTween.callWhenFinished = null;
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
		
		buttonPromptScaleTween.gameObject.transform.localScale = Vector3.zero;
		buttonPromptScaleTween.duration = ScaleTime;
		buttonPromptScaleTween.from = Vector3.zero;
		buttonPromptScaleTween.to = Vector3.one;
		buttonPromptScaleTween.ResetToBeginning();
		buttonPromptScaleTween.PlayForward();
		
		posTween.gameObject.transform.localPosition = new Vector3(0, StartYPos, 0);
		posTween.from = new Vector3(0, StartYPos, 0);
		posTween.to = new Vector3(0, MidYPos, 0);
		posTween.delay = 0;
		posTween.duration = MoveTime;
		posTween.ResetToBeginning();
		posTween.PlayForward();
		// Routing the finish message to this object lets the first rise chain into
		// QueuePolaroidWait; it is set after PlayForward but long before the 1 s tween can finish.
		posTween.eventReceiver = this.gameObject;
		posTween.callWhenFinished = "QueuePolaroidWait";
	}

	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
	{
		if(scaleTween == null)
		{
			return;
		}
		
		// When no receiver is given, the message is forced to "HideFinished" on this object,
		// whatever message was passed.
		if(notifyWhenFinished == null)
		{	
			notifyWhenFinished = this.gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		scaleTween.gameObject.transform.localScale = Vector3.zero;
		scaleTween.duration = ScaleTime;
		scaleTween.from = Vector3.one;
		scaleTween.to = Vector3.zero;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
		
		buttonPromptScaleTween.gameObject.transform.localScale = Vector3.zero;
		buttonPromptScaleTween.duration = ScaleTime;
		buttonPromptScaleTween.from = Vector3.one;
		buttonPromptScaleTween.to = Vector3.zero;
		buttonPromptScaleTween.ResetToBeginning();
		buttonPromptScaleTween.PlayForward();
	}

	public void QueuePolaroidWait()
	{
		// eventReceiver still points at this object from ShowUI, so renaming callWhenFinished is
		// enough to chain the last step; the 3 s delay is how long the photo stays at y 15.
		posTween.from = new Vector3(0, MidYPos, 0);
		posTween.to = new Vector3(0, EndYPos, 0);
		posTween.delay = WaitTime;
		posTween.duration = MoveTime;
		posTween.ResetToBeginning();
		posTween.PlayForward();
		posTween.callWhenFinished = "PolaroidReadyToDie";
	}

	public void PolaroidReadyToDie()
	{
		GUIManager.HidePolaroidPopupUI();
	}
}
