using UnityEngine;

/// <summary>
/// Small helper class for the creating the input binding fields on the keybind UI
/// </summary>
public class KeybindUIHandler : MonoBehaviour
{
    /// <summary>
    /// Labels are refreshed every half second even without a rebind, so the text keeps up with
    /// bindings changed elsewhere.
    /// </summary>
    private const float FrequencyOfAutoUpdate = 0.5f; // How often to update a key's label due to errors. Control will update immediately.
    private const float ButtonColliderTimeout = 0.1f; // How long to disable the button after setting a new key

    /// <summary>
    /// Tracks whether this field should display the new binding after scanning a new input
    /// </summary>
    private bool shouldUpdateLabels;

    /// <summary>
    /// Tracks how long until the label should update again
    /// </summary>
    private float timeToNextAutoUpdate;

    /// <summary>
    /// Which action this field is modifying
    /// </summary>
    public string keyName;

    /// <summary>
    /// Whether this field should detect inputs from the keyboard
    /// </summary>
    public bool allowKeyboardInputs = true;

    /// <summary>
    /// Whether this field should detect inputs from the mouse
    /// </summary>
    public bool allowMouseInputs = true;

    /// <summary>
    /// Whether this field should detect inputs from the gamepad
    /// </summary>
    public bool allowGamepadInputs;

    /// <summary>
    /// Whether this field should detect inputs from joysticks
    /// </summary>
    public bool allowJoystickInputs;

    /// <summary>
    /// Handles how the input key is displayed
    /// </summary>
    public DesktopInputBindingUIHandler buttonDisplay;

    /// <summary>
    /// Tracks the time to disable the button
    /// </summary>
    private float timeToButtonEnable;

    /// <summary>
    /// Used to freeze the button while inputs are changing
    /// </summary>
    public Collider buttonCollider;

    /// <summary>
    /// Called by the PooledObjectHandler
    /// </summary>
    public void OnSpawned()
    {
        shouldUpdateLabels = true;
    }

    /// <summary>
    /// Called by the PooledObjectHandler
    /// </summary>
    public void OnDespawned()
    {
        // Do nothing for now
    }

    // Use this for initialization
    void Start () {
        shouldUpdateLabels = true;
        // A random start offset in the range 0 to 0.5 seconds spreads the refreshes of many fields
        // across frames instead of all firing on the same one.
        timeToNextAutoUpdate = Random.Range(0f, FrequencyOfAutoUpdate); // Don't have everybody update every frame
    }
	
	// Update is called once per frame
	void Update () {
        float deltaTime = Time.deltaTime;

        // Update each instanced keyname label every so often
        timeToNextAutoUpdate -= deltaTime;
		if(timeToNextAutoUpdate <= 0f)
        {
            shouldUpdateLabels = true;
            timeToNextAutoUpdate = FrequencyOfAutoUpdate;
        }

        // Button blocker
        if (timeToButtonEnable > 0f)
        {
            // The countdown clamps at zero, so the collider is re-enabled only once, on the frame
            // the timeout crosses zero.
            timeToButtonEnable -= deltaTime;
            if (timeToButtonEnable <= 0f)
            {
                timeToButtonEnable = 0f;
                if (buttonCollider != null)
                {
                    buttonCollider.enabled = true;
                }
            }
        }

        // If the player is finished inputting and there's a scheduled update, do label now
        if (!cInput.scanning && shouldUpdateLabels)
        {
            UpdateKeyBindLabel();
            shouldUpdateLabels = false;
        }
    }

    /// <summary>
    /// Triggered by the keyname button on this instance, allows the player to bind a new key for that action
    /// </summary>
    public void DetectKey()
    {
        if (!cInput.scanning)
        {
            // "None" shows in the field while cInput waits for the new input.
            buttonDisplay.SetInput("None");
            // Index 1 is the binding slot both written here and read in UpdateKeyBindLabel. The
            // same slot must be used in both places or the label will show a different binding
            // than the one changed.
            cInput.ChangeKey(keyName, 1, false, allowMouseInputs, allowGamepadInputs, allowJoystickInputs, allowKeyboardInputs); // Start scanning for input
            // Only this field's flag is set, and other fields pick up the change on their next
            // periodic refresh.
            shouldUpdateLabels = true; // Update all the labels after scanning
            if (buttonCollider != null)
            {
                // The collider stays off until 0.1 seconds after the label is next refreshed,
                // which happens after scanning ends.
                buttonCollider.enabled = false; // Prevent bizarre input spam while updating key
            }
        }
    }

    /// <summary>
    /// Tries to update the keybind label with the new input code
    /// </summary>
    private void UpdateKeyBindLabel()
    {
        string currentInput = cInput.GetText(keyName, 1);
        buttonDisplay.SetInput(currentInput);
        
        shouldUpdateLabels = false; // Reset the flag
        // Each refresh, including the periodic ones, re-arms the timeout. When it ends, Update
        // enables the collider even if it was not disabled by a rebind.
        timeToButtonEnable = ButtonColliderTimeout;
    }
}
