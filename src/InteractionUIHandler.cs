using UnityEngine;

/// <summary>
/// Handles displaying the correct UI for prompting the player on what to do when near an interactable object.
/// </summary>
public class InteractionUIHandler : MonoBehaviour {
    /// <summary>
    /// How long it takes to fade in the prompt
    /// </summary>
    private const float InteractionTweenTime = 0.4f;

    /// <summary>
    /// Whether this UI is displaying a prompt for general interaction
    /// </summary>
    private bool displayingInteract;

    /// <summary>
    /// Whether this UI is displaying a prompt for confirming interaction
    /// </summary>
    private bool displayingConfirm;

    /// <summary>
    /// Whether the UI is displaying a prompt for reloading a weapon
    /// </summary>
    private bool displayingReload;

    /// <summary>
    /// Whether the UI is displaying a prompt for firing a weapon
    /// </summary>
    private bool displayingShoot;

    /// <summary>
    /// Contains display timing for the UI
    /// </summary>
    public UITweener scaleTween;

    /// <summary>
    /// Displays text for the prompt
    /// </summary>
    public UILabel textDisplay;

    /// <summary>
    /// Displays which key to press
    /// </summary>
    public DesktopInputBindingUIHandler buttonDisplay;

    /// <summary>
    /// Whether this UI is displaying a prompt for general interaction
    /// </summary>
    public bool DisplayingInteract
    {
        get { return displayingInteract; }
    }

    /// <summary>
    /// Whether this UI is displaying a prompt for confirming interaction
    /// </summary>
    public bool DisplayingConfirm
    {
        get { return displayingConfirm; }
    }

    /// <summary>
    /// Whether this UI is displaying a prompt for reloading a weapon
    /// </summary>
    public bool DisplayingReload
    {
        get { return displayingReload; }
    }

    /// <summary>
    /// Whether this UI is displaying a prompt for firing a weapon
    /// </summary>
    public bool DisplayingShoot
    {
        get { return displayingShoot; }
    }

    /// <summary>
    /// Called by the PooledObjectHandler
    /// </summary>
    public void OnSpawned()
    {
        // Pooled instances are reused, so any prompt text, key and displaying flags left from the
        // previous use are wiped before showing again.
        ClearPrompt();
    }

    /// <summary>
    /// Removes the prompt and prevents the UI from displaying content again until a new prompt is set
    /// </summary>
    public void ClearPrompt()
    {
        // ClearPrompt dereferences buttonDisplay without the null check the Set*Prompt methods
        // use, so it needs buttonDisplay assigned.
        textDisplay.text = null;
        buttonDisplay.ClearInput();
        displayingInteract = false;
        displayingConfirm = false;
        displayingReload = false;
        displayingShoot = false;
    }

    /// <summary>
    /// Displays a prompt for general interaction
    /// </summary>
    /// <param name="promptText">Text to display</param>
    public void SetInteractPrompt(string promptText)
    {
        // Reset show states
        displayingInteract = false;
        // All four flags are cleared first so that at most one of them is true after any
        // Set*Prompt call, and an empty prompt leaves all four false.
        displayingConfirm = false;
        displayingReload = false;
        displayingShoot = false;

        // The label is set even for null or empty text, which is how passing an empty string
        // blanks the prompt.
        textDisplay.text = promptText;
        if (buttonDisplay != null)
        {
            // A null or empty prompt clears the key display instead of binding one, so no key
            // shows without text beside it.
            if (!string.IsNullOrEmpty(promptText))
            {
                // The flag is set only when a key is actually shown. If buttonDisplay is null, the
                // text still shows but DisplayingInteract stays false.
                buttonDisplay.SetInput(InputManager.GetSecondaryActionBinding(false, false));
                displayingInteract = true;
            }
            else
            {
                buttonDisplay.ClearInput();
            }
        }
    }

    /// <summary>
    /// Displays a prompt for confirming a choice
    /// </summary>
    /// <param name="promptText">Text to display</param>
    public void SetConfirmPrompt(string promptText)
    {
        // Reset show states
        displayingInteract = false;
        displayingConfirm = false;
        displayingReload = false;
        displayingShoot = false;

        textDisplay.text = promptText;
        if (buttonDisplay != null)
        {
            if (!string.IsNullOrEmpty(promptText))
            {
                // Confirm uses the primary action binding, while interact uses the secondary
                // action binding.
                buttonDisplay.SetInput(InputManager.GetActionBinding(false, false));
                displayingConfirm = true;
            }
            else
            {
                buttonDisplay.ClearInput();
            }
        }
    }

    /// <summary>
    /// Displays a prompt for a player to reload their weapon
    /// </summary>
    /// <param name="promptText">Text to display</param>
    public void SetReloadPrompt(string promptText)
    {
        // Reset show states
        displayingInteract = false;
        displayingConfirm = false;
        displayingReload = false;
        displayingShoot = false;

        textDisplay.text = promptText;
        if (buttonDisplay != null)
        {
            if (!string.IsNullOrEmpty(promptText))
            {
                // Reload is shown with the tool special binding, and shooting with the plain tool
                // binding.
                buttonDisplay.SetInput(InputManager.GetUseToolSpecialBinding(false, false));
                displayingReload = true;
            }
            else
            {
                buttonDisplay.ClearInput();
            }
        }
    }

    /// <summary>
    /// Displays a prompt for a player to fire their weapon
    /// </summary>
    /// <param name="promptText">Text to display</param>
    public void SetShootPrompt(string promptText)
    {
        // Reset show states
        displayingInteract = false;
        displayingConfirm = false;
        displayingReload = false;
        displayingShoot = false;

        textDisplay.text = promptText;
        if (buttonDisplay != null)
        {
            if (!string.IsNullOrEmpty(promptText))
            {
                buttonDisplay.SetInput(InputManager.GetUseToolBinding(false, false));
                displayingShoot = true;
            }
            else
            {
                buttonDisplay.ClearInput();
            }
        }
    }

    /// <summary>
    /// Trigger the tween that brings the UI into focus
    /// </summary>
    /// <param name="notifyWhenFinished">Which object to send the message to when tween is finished, if any</param>
    /// <param name="messageWhenFinished">Message to send when tween is finsihed</param>
    public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
    {
        // Without a tween assigned, show and hide do nothing and no finish message is ever sent.
        if (scaleTween == null)
        {
            return;
        }

        // With no receiver given, any custom message name is replaced by "ShowFinished" on this
        // object, because a caller's message name is only honoured together with a receiver.
        if (notifyWhenFinished == null)
        {
            notifyWhenFinished = this.gameObject;
            messageWhenFinished = "ShowFinished";
        }

        // The duration is reapplied on every call, so a value set on the tween in the editor is
        // always overridden by InteractionTweenTime.
        scaleTween.duration = InteractionTweenTime;
        scaleTween.eventReceiver = notifyWhenFinished;
        scaleTween.callWhenFinished = messageWhenFinished;
        // Show plays the tween forward and hide plays the same tween in reverse, so both share one
        // duration and receiver setup.
        scaleTween.PlayForward();
    }

    /// <summary>
    /// Called when show tween is finished
    /// </summary>
    public void ShowFinished()
    {
        // Do nothing for now
    }

    /// <summary>
    /// Trigger tween that moves the UI out of focus
    /// </summary>
    /// <param name="notifyWhenFinished">Which object to send the message to when tween is finished, if any</param>
    public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished")
    {
        if (scaleTween == null)
        {
            return;
        }

        if (notifyWhenFinished == null)
        {
            // This mirrors ShowUI: a custom message without a receiver is dropped in favour of
            // "HideFinished".
            notifyWhenFinished = this.gameObject;
            messageWhenFinished = "HideFinished";
        }

        scaleTween.duration = InteractionTweenTime;
        scaleTween.eventReceiver = notifyWhenFinished;
        scaleTween.callWhenFinished = messageWhenFinished;
        scaleTween.PlayReverse();
    }

    /// <summary>
    /// Called when hide tween is finished
    /// </summary>
    public void HideFinished()
    {
        // Do nothing for now
    }
}
