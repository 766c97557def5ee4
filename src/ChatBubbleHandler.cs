using UnityEngine;

// Token: 0x02000007 RID: 7
public class ChatBubbleHandler : MonoBehaviour
{
	// Token: 0x0600001C RID: 28 RVA: 0x000034B0 File Offset: 0x000016B0
	public void OnSpawned()
	{
		// The tween is cleared of any despawn callback left by ScaleToDespawn, so a reused bubble
		// does not despawn itself when its grow animation ends.
		if (this.bubbleScaleTween != null)
		{
			this.bubbleScaleTween.callWhenFinished = null;
			this.bubbleScaleTween.eventReceiver = null;
			// Playing forward first sets the direction, so ResetToBeginning rewinds to the start
			// of the forward run rather than of a reversed one.
			this.bubbleScaleTween.PlayForward();
			this.bubbleScaleTween.ResetToBeginning();
			this.bubbleScaleTween.PlayForward();
		}
	}

	// Token: 0x0600001D RID: 29 RVA: 0x000014DB File Offset: 0x0000EADB
	public void OnDespawned()
	{
	}

	// Token: 0x0600001E RID: 30 RVA: 0x00002DEC File Offset: 0x00000FEC
	private void Start()
	{
		this.FitBubbleToText();
	}

	// Token: 0x0600001F RID: 31 RVA: 0x000014E2 File Offset: 0x0000EAE2
	private void Update()
	{
		this.KeepBubbleOnScreen();
	}

	// Token: 0x06000020 RID: 32 RVA: 0x000035F0 File Offset: 0x000017F0
	private void OnApplicationQuit()
	{
		// Once the application is quitting, ScaleToDespawn skips the shrink tween and despawns at
		// once.
		this.isUnityQuitting = true;
	}

	// Token: 0x06000021 RID: 33 RVA: 0x000014EA File Offset: 0x0000EAEA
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

	// Token: 0x06000022 RID: 34 RVA: 0x00001515 File Offset: 0x0000EB15
	public void OnSelect(bool isSelected)
	{
		// Selection shows the arrow only under the controller scheme, while deselection always
		// hides it; hover handles the mouse case.
		if (base.enabled && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
		{
			this.OnHover(isSelected);
		}
	}

	// Token: 0x06000023 RID: 35 RVA: 0x00001531 File Offset: 0x0000EB31
	public void OnPress(bool isPressed)
	{
		if (base.enabled)
		{
			// After a press the arrow follows whether the object is still highlighted, not the
			// press state itself.
			this.OnHover(UICamera.IsHighlighted(base.gameObject));
		}
	}

	public void KeepBubbleOnScreen()
	{
	}

	/// <summary>
	/// Fitting reads the new text and facing, so both are stored before FitBubbleToText runs; a
	/// side-arrow bubble then starts with its arrow hidden until hover or selection.
	/// </summary>
	public void SetBubbleText(string newText, ChatBubbleHandler.BubbleFacing newFacing = ChatBubbleHandler.BubbleFacing.UpperLeft, bool newUseSideArrow = false)
	{
		if (this.textLabel == null)
		{
			return;
		}
		this.textLabel.text = newText;
		this.curFacing = newFacing;
		this.useSideArrow = newUseSideArrow;
		this.FitBubbleToText();
		if (this.useSideArrow)
		{
			this.arrowObj.SetActive(false);
		}
	}

	// Token: 0x06000025 RID: 37 RVA: 0x00001559 File Offset: 0x0000EB59
	private void FitBubbleToText()
	{
		// Any missing reference or empty text leaves the bubble at its current size and position.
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
		// The label must hold the wrapped text and refresh NGUIText settings before
		// CalculatePrintedSize, which measures using the label's current font state.
		this.textLabel.text = new string(letters);
		this.textLabel.UpdateNGUIText();
		Vector2 printedSize = NGUIText.CalculatePrintedSize(this.textLabel.text);
		Vector3 bubbleScale = this.bubbleObj.transform.localScale;
		// For printed text 100 by 20, padding gives 130 by 35; a short word of 10 by 20 is raised
		// to the minimum 50 by 25.
		bubbleScale.x = printedSize.x + this.BubbleScalePadding.x;
		bubbleScale.y = printedSize.y + this.BubbleScalePadding.y;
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
		// A side-arrow bubble sits level with its arrow, so only the horizontal half-width offset
		// applies and BubblePosShift is not used.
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
			// Left facings mirror the offset on x and lower facings on y; with a side arrow, the
			// arrow shift moves sideways instead of vertically.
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
		// Text panel and bubble share one position so the text stays centred in the bubble, while
		// the arrow takes only the shift and stays at the anchor.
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

	// Token: 0x06000026 RID: 38 RVA: 0x00001559 File Offset: 0x0000EB59
	public void ScaleToDespawn()
	{
		if (this.bubbleScaleTween != null && !this.isUnityQuitting)
		{
			// When the reverse scale finishes, the tween sends DespawnChatBubble to this object,
			// so the bubble is returned only after shrinking.
			this.bubbleScaleTween.callWhenFinished = "DespawnChatBubble";
			this.bubbleScaleTween.eventReceiver = base.gameObject;
			this.bubbleScaleTween.Play(false);
		}
		else
		{
			this.DespawnChatBubble();
		}
	}

	// Token: 0x06000027 RID: 39 RVA: 0x00001559 File Offset: 0x0000EB59
	public void DespawnChatBubble()
	{
		GUIManager.DespawnCameraAttached(base.gameObject);
	}

	// Token: 0x04000028 RID: 40
	private bool useSideArrow;

	// Token: 0x04000029 RID: 41
	public UILabel textLabel;

	// Token: 0x0400002A RID: 42
	public GameObject textPanelObj;

	// Token: 0x0400002B RID: 43
	public GameObject bubbleObj;

	// Token: 0x0400002C RID: 44
	public TweenScale bubbleScaleTween;

	// Token: 0x0400002D RID: 45
	public GameObject arrowObj;

	// Token: 0x0400002E RID: 46
	public Transform leftSidePos;

	// Token: 0x0400002F RID: 47
	public Transform rightSidePos;

	// Token: 0x04000030 RID: 48
	private ChatBubbleHandler.BubbleFacing curFacing = ChatBubbleHandler.BubbleFacing.UpperLeft;

	// Token: 0x04000031 RID: 49
	private bool isUnityQuitting;

	// Token: 0x04000032 RID: 50
	private Vector2 BubbleScalePadding = new Vector2(30f, 15f);

	// Token: 0x04000033 RID: 51
	private Vector2 BubbleMinSize = new Vector2(50f, 25f);

	// Token: 0x04000034 RID: 52
	private Vector2 BubblePosShift = new Vector2(-30f, 0f);

	// Token: 0x04000035 RID: 53
	private float ArrowVerticalShift = 28f;

	// Token: 0x04000036 RID: 54
	private int MaxLettersPerRow = 30;

	// Token: 0x02000008 RID: 8
	public enum BubbleFacing
	{
		// Token: 0x04000038 RID: 56
		UpperRight,
		// Token: 0x04000039 RID: 57
		UpperLeft,
		// Token: 0x0400003A RID: 58
		LowerRight,
		// Token: 0x0400003B RID: 59
		LowerLeft,
		// Token: 0x0400003C RID: 60
		Invalid
	}
}
