/*
 * Drives one photo in the notebook. The picture shows its plain sprite normally and the "_color"
 * variant while hovered, while selected under controller input, or at all times when alwaysColored
 * is set. NGUI's hover, select and press callbacks all route through OnHover, and a click is
 * reported to the NotebookUIHandler found in Start. ShowUI and HideUI play one scale tween forward
 * or in reverse over 0.2 s. They send the finish message to the given receiver, defaulting to this
 * object's empty ShowFinished or HideFinished.
 */
using UnityEngine;
using System;

public class PolaroidUIHandler : MonoBehaviour
{
	public const float PolaroidRevealTime = 0.2f;
	public const string ColoredSpriteTail = "_color";

	public UITweener scaleTween = null;

	public UILabel nameLabel = null;
	public UISprite pictureSprite = null;

	public bool alwaysColored = false;
	
	private NotebookUIHandler parentNotebook = null;

	private string curSpriteName = "";

	void Start()
	{
		if (pictureSprite != null)
		{
			if (string.IsNullOrEmpty(curSpriteName))
			{
				curSpriteName = pictureSprite.spriteName;
			}
		}

		// Looked up once; while it is null, OnPolaroidClicked does nothing.
		parentNotebook = FindObjectOfType<NotebookUIHandler>() as NotebookUIHandler;
	}

	public void OnHover(bool isOver)
	{
		if (pictureSprite == null)
		{
			return;
		}

		string newSpriteName = curSpriteName;
		if (isOver || alwaysColored)
		{
			newSpriteName += ColoredSpriteTail;
		}

		if (pictureSprite.spriteName != newSpriteName)
		{
			pictureSprite.spriteName = newSpriteName;
		}
	}

	public void OnSelect(bool isSelected)
	{
		if (!this.enabled)
		{
			return;
		}

		// Deselection always restores the plain sprite, while selection colors it only under
		// controller input, where selection stands in for hovering.
		if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			OnHover(isSelected);
		}
	}

	public void OnPress(bool isPressed)
	{
		if (!this.enabled)
		{
			return;
		}

		// After a press, the sprite follows whether NGUI still highlights this object, not the
		// press state itself.
		OnHover(UICamera.IsHighlighted(this.gameObject));
	}

	public void SetPolaroidDetails(string label, string spriteName, GameObject notifyWhenFinished = null,
		string messageWhenFinished = "ShowFinished")
	{
		if (String.IsNullOrEmpty(label) || String.IsNullOrEmpty(spriteName))
		{
			return;
		}

		this.curSpriteName = spriteName;
		
		string colorSprite = curSpriteName;
		if (alwaysColored)
		{
			colorSprite += PolaroidUIHandler.ColoredSpriteTail;
		}
		if (pictureSprite.spriteName != colorSprite)
		{
			pictureSprite.spriteName = colorSprite;
		}

		nameLabel.text = label;
		ShowUI(notifyWhenFinished, messageWhenFinished);
	}

	public void OnPolaroidClicked()
	{
		if (parentNotebook == null)
		{
			return;
		}

		parentNotebook.ClueClicked(this);

		// After the click is reported, the sprite returns to the plain name even when
		// alwaysColored is set; the next OnHover recolors it.
		string colorSprite = curSpriteName;
		if (pictureSprite.spriteName != colorSprite)
		{
			pictureSprite.spriteName = colorSprite;
		}
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if(scaleTween == null)
		{
			return;
		}
		
		// When the receiver defaults, the message is forced to "ShowFinished" whatever was passed.
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = this.gameObject;
			messageWhenFinished = "ShowFinished";
		}
		
		scaleTween.gameObject.transform.localScale = Vector3.zero;
		scaleTween.duration = PolaroidUIHandler.PolaroidRevealTime;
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
		if(scaleTween == null)
		{
			return;
		}
		
		if(notifyWhenFinished == null)
		{	
			notifyWhenFinished = this.gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		// Starting at full scale and playing in reverse runs the reveal tween backwards to hide
		// the photo.
		scaleTween.gameObject.transform.localScale = Vector3.one;
		scaleTween.duration = PolaroidUIHandler.PolaroidRevealTime;
		scaleTween.eventReceiver = notifyWhenFinished;
		scaleTween.callWhenFinished = messageWhenFinished;
		scaleTween.ResetToBeginning();
		scaleTween.PlayReverse();
	}

	public void HideFinished()
	{
	}
}
