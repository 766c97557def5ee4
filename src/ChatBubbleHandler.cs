/*
 * Sizes, places and animates a speech bubble around an NGUI label on a pooled object.
 * SetBubbleText stores the text, facing and side-arrow choice, then FitBubbleToText wraps the
 * text, scales the bubble to the printed size and mirrors the bubble and text panel around the
 * arrow for that facing. Hover, select and press events only toggle the arrow when the side arrow
 * is in use. ScaleToDespawn plays the scale tween backward and despawns when it ends.
 */
using UnityEngine;

public class ChatBubbleHandler : MonoBehaviour
{
	public void OnSpawned()
	{
		// A despawn callback left by ScaleToDespawn is cleared first, so the replayed grow tween
		// does not despawn the reused bubble when it ends; the tween then restarts from its
		// beginning.
		if (this.bubbleScaleTween != null)
		{
			this.bubbleScaleTween.callWhenFinished = null;
			this.bubbleScaleTween.eventReceiver = null;
			this.bubbleScaleTween.PlayForward();
			this.bubbleScaleTween.ResetToBeginning();
			this.bubbleScaleTween.PlayForward();
		}
	}

	public void OnDespawned()
	{
	}

	private void Start()
	{
		this.FitBubbleToText();
	}

	private void Update()
	{
		this.KeepBubbleOnScreen();
	}

	private void OnApplicationQuit()
	{
		this.isUnityQuitting = true;
	}

	public void OnHover(bool isOver)
	{
		if (!this.useSideArrow)
		{
			return;
		}
		if (isOver)
		{
			this.arrowObj.SetActive(true);
		}
		else
		{
			this.arrowObj.SetActive(false);
		}
	}

	public void OnSelect(bool isSelected)
	{
		// Deselection always hides the arrow, but selection shows it only under the controller
		// scheme.
		if (base.enabled && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
		{
			this.OnHover(isSelected);
		}
	}

	public void OnPress(bool isPressed)
	{
		if (base.enabled)
		{
			// Re-reads the highlight state after a press, so the arrow matches whether the object
			// is still highlighted.
			this.OnHover(UICamera.IsHighlighted(base.gameObject));
		}
	}

	public void KeepBubbleOnScreen()
	{
	}

	public void SetBubbleText(string newText, ChatBubbleHandler.BubbleFacing newFacing = ChatBubbleHandler.BubbleFacing.UpperLeft, bool newUseSideArrow = false)
	{
		// With no label the call changes nothing, not even the facing or arrow choice.
		if (this.textLabel == null)
		{
			return;
		}
		this.textLabel.text = newText;
		this.curFacing = newFacing;
		this.useSideArrow = newUseSideArrow;
		this.FitBubbleToText();
		// The side arrow starts hidden and appears only through OnHover.
		if (this.useSideArrow)
		{
			this.arrowObj.SetActive(false);
		}
	}

	private void FitBubbleToText()
	{
		if (this.textLabel == null || this.textLabel.text == null || this.textLabel.text.Length == 0 || this.textPanelObj == null || this.bubbleObj == null || this.arrowObj == null)
		{
			return;
		}
		char[] letters = this.textLabel.text.ToCharArray();
		int lettersInRow = 0;
		for (int i = 0; i < letters.Length; i++)
		{
			lettersInRow++;
			// A break falls on the first space after more than MaxLettersPerRow letters, so a row
			// is never cut mid-word and can run longer than the limit when no space follows. With
			// a limit of 30, the first space after letter 31 becomes a newline and the count
			// restarts; a newline in the text restarts it too.
			if (letters[i] == '\n' || (lettersInRow > this.MaxLettersPerRow && letters[i] == ' '))
			{
				letters[i] = '\n';
				lettersInRow = 0;
			}
		}
		// The wrapped text is written back into the label, so a later fit counts from the inserted
		// newlines.
		this.textLabel.text = new string(letters);
		this.textLabel.UpdateNGUIText();
		Vector2 printedSize = NGUIText.CalculatePrintedSize(this.textLabel.text);
		Vector3 bubbleScale = this.bubbleObj.transform.localScale;
		bubbleScale.x = printedSize.x + this.BubbleScalePadding.x;
		bubbleScale.y = printedSize.y + this.BubbleScalePadding.y;
		// For example, a printed size of 200 by 40 gives 230 by 55, while 10 by 5 gives 40 by 20,
		// which is raised to the 50 by 25 minimum.
		if (bubbleScale.x < this.BubbleMinSize.x)
		{
			bubbleScale.x = this.BubbleMinSize.x;
		}
		if (bubbleScale.y < this.BubbleMinSize.y)
		{
			bubbleScale.y = this.BubbleMinSize.y;
		}
		this.bubbleObj.transform.localScale = bubbleScale;
		Vector2 arrowShift = Vector2.zero;
		Vector2 bubbleOffset = Vector2.zero;
		// Without the side arrow, the offset is half the bubble size plus BubblePosShift, added
		// before mirroring: 230 by 55 gives (85, 27.5), which UpperLeft turns into (-85, 27.5).
		// With the side arrow only x is offset, so the bubble sits level with the arrow.
		if (!this.useSideArrow)
		{
			bubbleOffset.x = bubbleScale.x / 2f;
			bubbleOffset.y = bubbleScale.y / 2f;
			bubbleOffset += this.BubblePosShift;
		}
		else
		{
			bubbleOffset.x = bubbleScale.x / 2f;
		}
		// Lower facings negate y and left facings negate x; the arrow shift is vertical without
		// the side arrow and horizontal with it. Invalid matches no branch, so it keeps the
		// unmirrored offset and gets no arrow shift.
		if (this.curFacing == ChatBubbleHandler.BubbleFacing.UpperRight)
		{
			if (!this.useSideArrow)
			{
				arrowShift.y = this.ArrowVerticalShift;
			}
			else
			{
				arrowShift.x = this.ArrowVerticalShift;
			}
		}
		else if (this.curFacing == ChatBubbleHandler.BubbleFacing.UpperLeft)
		{
			bubbleOffset.x = -bubbleOffset.x;
			if (!this.useSideArrow)
			{
				arrowShift.y = this.ArrowVerticalShift;
			}
			else
			{
				arrowShift.x = -this.ArrowVerticalShift;
			}
		}
		else if (this.curFacing == ChatBubbleHandler.BubbleFacing.LowerRight)
		{
			bubbleOffset.y = -bubbleOffset.y;
			if (!this.useSideArrow)
			{
				arrowShift.y = -this.ArrowVerticalShift;
			}
			else
			{
				arrowShift.x = this.ArrowVerticalShift;
			}
		}
		else if (this.curFacing == ChatBubbleHandler.BubbleFacing.LowerLeft)
		{
			bubbleOffset.x = -bubbleOffset.x;
			bubbleOffset.y = -bubbleOffset.y;
			if (!this.useSideArrow)
			{
				arrowShift.y = -this.ArrowVerticalShift;
			}
			else
			{
				arrowShift.x = -this.ArrowVerticalShift;
			}
		}
		// The text panel and bubble share one position and the arrow sits at the shift alone; for
		// example, UpperRight without a side arrow puts the bubble at (85, 55.5) and the arrow at
		// (0, 28).
		Vector3 pos = this.textPanelObj.transform.localPosition;
		pos.x = bubbleOffset.x + arrowShift.x;
		pos.y = bubbleOffset.y + arrowShift.y;
		this.textPanelObj.transform.localPosition = pos;
		pos = this.bubbleObj.transform.localPosition;
		pos.x = bubbleOffset.x + arrowShift.x;
		pos.y = bubbleOffset.y + arrowShift.y;
		this.bubbleObj.transform.localPosition = pos;
		pos = this.arrowObj.transform.localPosition;
		pos.x = arrowShift.x;
		pos.y = arrowShift.y;
		this.arrowObj.transform.localPosition = pos;
	}

	public void ScaleToDespawn()
	{
		// While quitting it despawns at once instead of waiting on the reversed tween's callback.
		if (this.bubbleScaleTween != null && !this.isUnityQuitting)
		{
			this.bubbleScaleTween.callWhenFinished = "DespawnChatBubble";
			this.bubbleScaleTween.eventReceiver = base.gameObject;
			this.bubbleScaleTween.Play(false);
		}
		else
		{
			this.DespawnChatBubble();
		}
	}

	public void DespawnChatBubble()
	{
		GUIManager.DespawnCameraAttached(base.gameObject);
	}

	private bool useSideArrow;

	public UILabel textLabel;

	public GameObject textPanelObj;

	public GameObject bubbleObj;

	public TweenScale bubbleScaleTween;

	public GameObject arrowObj;

	public Transform leftSidePos;

	public Transform rightSidePos;

	private ChatBubbleHandler.BubbleFacing curFacing = ChatBubbleHandler.BubbleFacing.UpperLeft;

	private bool isUnityQuitting;

	private Vector2 BubbleScalePadding = new Vector2(30f, 15f);

	private Vector2 BubbleMinSize = new Vector2(50f, 25f);

	private Vector2 BubblePosShift = new Vector2(-30f, 0f);

	private float ArrowVerticalShift = 28f;

	private int MaxLettersPerRow = 30;

	public enum BubbleFacing
	{
		UpperRight,
		UpperLeft,
		LowerRight,
		LowerLeft,
		Invalid
	}
}
