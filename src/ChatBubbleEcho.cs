using UnityEngine;

/// <summary>
/// Forwards hover to its bubble and makes its keyword current.
/// </summary>
public class ChatBubbleEcho : MonoBehaviour
{
	public ChatBubbleHandler bubbleHandler;

	/// <summary>
	/// Stays 0 until SetKeywordIndex is called.
	/// </summary>
	private int keywordIndex = 0;

	// Functions //

	public void OnHover(bool isOver)
	{
		if (bubbleHandler != null)
		{
			bubbleHandler.OnHover(isOver);
		}

		if (isOver)
		{
			DialogManager.SetCurrentKeyword(keywordIndex);
		}
	}

	public void OnSelect(bool isSelected)
	{
		// Make sure we're not in the middle of PAls.
		if (!enabled)
		{
			return;
		}

		// Only worry about this if 'isSelected' is false (we will handle hovers on a different standard) or, if it's true, we are using a controller.
		if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
		{
			if (isSelected)
			{
				DialogManager.SetCurrentKeyword(keywordIndex);
			}
		}
	}

	public void OnPress(bool isPressed)
	{
		// Make sure we're not in the middle of PAls.
		if (!enabled)
		{
			return;
		}

		// Otherwise, if this is highlighted, act!
		if (UICamera.IsHighlighted(bubbleHandler.gameObject))
		{
			DialogManager.SetCurrentKeyword(keywordIndex);
		}
	}

	private void OnClick()
	{
		DialogManager.ChooseKeyword(keywordIndex, false);
	}

	public void SetKeywordIndex(int newIndex)
	{
		keywordIndex = newIndex;
	}
}
