using UnityEngine;

/// <summary>
/// Shows the most recently pressed input by repeatedly rebinding a throwaway keybind.
/// </summary>
public class InputBindingDebugViz : MonoBehaviour 
{
	public DesktopInputBindingUIHandler buttonVisRef;
	public bool allowMouseInputs = false;
	public bool allowGamepadInputs = true;
	public bool allowKeyboardInputs = true;
	public bool detectionEnabled = true;

	private bool firstDetectionBegun = false;

	void Update()
	{
		if (!detectionEnabled)
		{
			return;
		}

		if (!cInput.scanning)
		{
			if (!firstDetectionBegun)
			{
				// skip the first detection, no input has been scanned yet
				firstDetectionBegun = true;
			}
			else
			{
				string button = cInput.GetText("EmptyKeybindtest", 2);
				
				buttonVisRef.SetInput(button);
			}

			// Restarting the scan each time one finishes keeps detection running, so every press
			// overwrites slot 2 of this binding, and the GetText call above then reads it back.
			cInput.ChangeKey("EmptyKeybindtest", 2, false, allowMouseInputs, allowGamepadInputs, allowGamepadInputs, allowKeyboardInputs);
		}
	}
}
