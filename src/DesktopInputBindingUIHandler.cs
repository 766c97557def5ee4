/*
 * Shows one input binding as a button icon made of an NGUI sprite and an optional text label.
 * SetInput sorts a binding name by its prefix into mouse, gamepad or keyboard and sets the IsKBM
 * or IsGamepad flag. Gamepad names are turned into a button type by InputManager and drawn by
 * SetSpecificButtonInput, which picks the sprite for the current gamepad type. Each drawing call
 * clears the previous sprite and label first, so the icon reflects only the latest binding.
 */
using System;
using UnityEngine;

public class DesktopInputBindingUIHandler : MonoBehaviour
{
	/// <summary>
	/// True after SetInput has drawn a gamepad binding; ClearInput resets it.
	/// </summary>
	public bool IsGamepad
	{
		get
		{
			return this.isGamepad;
		}
	}

	public bool IsKBM
	{
		get
		{
			return this.isKBM;
		}
	}

	public void ClearInput()
	{
		// Leaves both flags false, which is also the state shown for "None".
		this.buttonLabel.text = null;
		this.buttonSprite.spriteName = null;
		this.isGamepad = false;
		this.isKBM = false;
	}

	/// <summary>
	/// Returns without clearing when either NGUI reference is missing, which leaves the old icon
	/// and flags in place.
	/// </summary>
	public void SetInput(string inputBinding)
	{
		if (this.buttonLabel == null || this.buttonSprite == null)
		{
			return;
		}
		// Clearing first means each branch below sets only what it shows; branches that set only a
		// sprite leave the label empty.
		this.ClearInput();
		// The exact name "Mouse" is tested before the prefix check below, which it would otherwise
		// also match.
		if (inputBinding == "Mouse")
		{
			this.buttonSprite.spriteName = "Keyboard_Black_Mouse_Simple";
			this.isKBM = true;
			return;
		}
		// Any other name starting with "Mouse" is a mouse button: "Mouse0" is left, "Mouse1" is
		// right, and every other one, such as "Mouse2", uses the middle-button sprite.
		if (inputBinding.IndexOf("Mouse") == 0)
		{
			if (inputBinding == "Mouse0")
			{
				this.buttonSprite.spriteName = "Keyboard_Black_Mouse_Left";
			}
			else if (inputBinding == "Mouse1")
			{
				this.buttonSprite.spriteName = "Keyboard_Black_Mouse_Right";
			}
			else
			{
				this.buttonSprite.spriteName = "Keyboard_Black_Mouse_Middle";
			}
			this.isKBM = true;
			return;
		}
		// Names starting with "Joy", which includes "Joystick", go to InputManager for a button
		// type. isGamepad is set after drawing, because SetSpecificButtonInput does not change the
		// flags.
		if (inputBinding.IndexOf("Joystick") == 0 || inputBinding.IndexOf("Joy") == 0)
		{
			this.SetSpecificButtonInput(InputManager.GetButtonTypeForInputBinding(inputBinding));
			this.isGamepad = true;
			return;
		}
		// Number-row keys drop their five-letter prefix, so "Alpha7" becomes "7" and takes the
		// single-character branch.
		if (inputBinding.IndexOf("Alpha") == 0)
		{
			inputBinding = inputBinding.Substring(5);
		}
		// Keys are grouped by caption size. Single characters, "Any" and "Esc" use the normal
		// blank key; modifier names are shortened onto the wide key; arrow keys are sprites with
		// no text; any other name is printed in full on the super-wide key.
		if (inputBinding == "None")
		{
			this.buttonSprite.spriteName = "Blank_Black_Normal";
		}
		else if (inputBinding.Length == 1)
		{
			this.buttonSprite.spriteName = "Blank_Black_Normal";
			this.buttonLabel.text = inputBinding;
		}
		else if (inputBinding == "Any")
		{
			this.buttonSprite.spriteName = "Blank_Black_Normal";
			this.buttonLabel.text = inputBinding;
		}
		else if (inputBinding == "Escape")
		{
			this.buttonSprite.spriteName = "Blank_Black_Normal";
			this.buttonLabel.text = "Esc";
		}
		else if (inputBinding == "Tab")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = inputBinding;
		}
		else if (inputBinding == "LeftShift")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "LShift";
		}
		else if (inputBinding == "LeftAlt")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "LAlt";
		}
		else if (inputBinding == "LeftControl")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "LCtrl";
		}
		else if (inputBinding == "RightShift")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "RShift";
		}
		else if (inputBinding == "RightAlt")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "RAlt";
		}
		else if (inputBinding == "RightControl")
		{
			this.buttonSprite.spriteName = "Blank_Black_Wide";
			this.buttonLabel.text = "RCtrl";
		}
		else if (inputBinding == "LeftArrow")
		{
			this.buttonSprite.spriteName = "Keyboard_Black_Arrow_Left";
		}
		else if (inputBinding == "RightArrow")
		{
			this.buttonSprite.spriteName = "Keyboard_Black_Arrow_Right";
		}
		else if (inputBinding == "UpArrow")
		{
			this.buttonSprite.spriteName = "Keyboard_Black_Arrow_Up";
		}
		else if (inputBinding == "DownArrow")
		{
			this.buttonSprite.spriteName = "Keyboard_Black_Arrow_Down";
		}
		else
		{
			this.buttonSprite.spriteName = "Blank_Black_Super_Wide";
			this.buttonLabel.text = inputBinding;
		}
		// Every keyboard result except "None" counts as keyboard and mouse, while "None" leaves
		// both flags false.
		if (inputBinding != "None")
		{
			this.isKBM = true;
		}
	}

	public void SetSpecificButtonInput(InputManager.InputBindingButtonTypes buttonType)
	{
		if (this.buttonLabel == null || this.buttonSprite == null)
		{
			return;
		}
		// Cleared first, so only the Microsoft and Sony gamepad types get a sprite; for any other
		// type, or an unlisted button type, the sprite and label stay empty.
		this.buttonLabel.text = null;
		this.buttonSprite.spriteName = null;
		if (buttonType == InputManager.InputBindingButtonTypes.A)
		{
			// Face buttons map by position: on Sony, A becomes Cross, B Circle, X Square and Y
			// Triangle.
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_A";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Cross";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.B)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_B";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Circle";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.X)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_X";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Square";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.Y)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Y";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Triangle";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.LeftBumper)
		{
			// On Sony, bumpers map to L1 and R1 and triggers to L2 and R2.
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_LB";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_L1";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.LeftTrigger)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_LT";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_L2";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.RightBumper)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_RB";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_R1";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.RightTrigger)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_RT";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_R2";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.Start)
		{
			// Start has the same sprite name on both gamepad types; only the sprite-set prefix
			// differs.
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Start";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Start";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.Select)
		{
			// Select uses the Back sprite on Microsoft.
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Back";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Select";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.LeftStick)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Left_Stick";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Left_Stick";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.RightStick)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Right_Stick";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Right_Stick";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.DpadLeft)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Dpad_Left";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Dpad_Left";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.DpadRight)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Dpad_Right";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Dpad_Right";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.DpadUp)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Dpad_Up";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Dpad_Up";
				return;
			}
		}
		else if (buttonType == InputManager.InputBindingButtonTypes.DpadDown)
		{
			if (InputManager.GamepadType == InputManager.GamepadTypes.Microsoft)
			{
				this.buttonSprite.spriteName = "360_Dpad_Down";
				return;
			}
			if (InputManager.GamepadType == InputManager.GamepadTypes.Sony)
			{
				this.buttonSprite.spriteName = "PS3_Dpad_Down";
				return;
			}
		}
	}

	/// <summary>
	/// Holds the key caption, which stays empty for mouse, arrow, gamepad and "None" bindings.
	/// </summary>
	public UILabel buttonLabel;

	public UISprite buttonSprite;

	/// <summary>
	/// Set only by SetInput's joystick branch; calling SetSpecificButtonInput directly leaves it
	/// unchanged.
	/// </summary>
	private bool isGamepad;

	/// <summary>
	/// True for mouse bindings and for every keyboard binding except "None".
	/// </summary>
	private bool isKBM;
}
