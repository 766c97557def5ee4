/*
 * Shows a fixed button on a binding icon: a named binding string drawn through SetInput, or, when
 * that string is empty, a gamepad button type drawn through SetSpecificButtonInput. Update redraws
 * when either value or the gamepad type changes, or on every frame with updateConstantly.
 */
using UnityEngine;

public class DesktopInputSpecificButton : MonoBehaviour
{
	private void Start()
	{
		if (!string.IsNullOrEmpty(this.generalButton))
		{
			this.buttonVisRef.SetInput(this.generalButton);
			this.curGeneralButton = this.generalButton;
		}
		else if (this.gamepadButton != InputManager.InputBindingButtonTypes.Invalid)
		{
			this.buttonVisRef.SetSpecificButtonInput(this.gamepadButton);
			// curGamepadType is not set here, so the first Update redraws once if the gamepad type
			// differs from the enum's default.
			this.curGamepadButton = this.gamepadButton;
		}
	}

	private void Update()
	{
		// A non-empty generalButton takes priority and returns early, so the gamepad branch runs
		// only when it is empty.
		if (this.updateConstantly || this.curGeneralButton != this.generalButton)
		{
			if (!string.IsNullOrEmpty(this.generalButton))
			{
				this.buttonVisRef.SetInput(this.generalButton);
				this.curGeneralButton = this.generalButton;
				return;
			}
		}
		if ((this.updateConstantly || this.curGamepadButton != this.gamepadButton || this.curGamepadType != InputManager.GamepadType) && this.gamepadButton != InputManager.InputBindingButtonTypes.Invalid && string.IsNullOrEmpty(this.generalButton))
		{
			this.buttonVisRef.SetSpecificButtonInput(this.gamepadButton);
			this.curGamepadButton = this.gamepadButton;
			this.curGamepadType = InputManager.GamepadType;
		}
	}

	public DesktopInputBindingUIHandler buttonVisRef;

	public string generalButton;

	private string curGeneralButton;

	public InputManager.InputBindingButtonTypes gamepadButton;

	private InputManager.InputBindingButtonTypes curGamepadButton;

	private InputManager.GamepadTypes curGamepadType;

	public bool updateConstantly;
}
