using UnityEngine;

// Token: 0x02000082 RID: 130
public class DesktopInputSpecificButton : MonoBehaviour
{
	// Token: 0x060002CF RID: 719 RVA: 0x0000F170 File Offset: 0x0000D370
	private void Start()
	{
		// A general button name takes priority over a gamepad button when both are set.
		if (!string.IsNullOrEmpty(this.generalButton))
		{
			this.buttonVisRef.SetInput(this.generalButton);
			this.curGeneralButton = this.generalButton;
		}
		else if (this.gamepadButton != InputManager.InputBindingButtonTypes.Invalid)
		{
			this.buttonVisRef.SetSpecificButtonInput(this.gamepadButton);
			this.curGamepadButton = this.gamepadButton;
		}
	}

	// Token: 0x060002D0 RID: 720 RVA: 0x0000F1E4 File Offset: 0x0000D3E4
	private void Update()
	{
		// Once a general button is set, the gamepad path below is skipped every frame.
		if (this.updateConstantly || this.curGeneralButton != this.generalButton)
		{
			if (!string.IsNullOrEmpty(this.generalButton))
			{
				this.buttonVisRef.SetInput(this.generalButton);
				this.curGeneralButton = this.generalButton;
				return;
			}
		}
		// A change of gamepad type also redraws, so icons switch between pad families without
		// updateConstantly.
		if ((this.updateConstantly || this.curGamepadButton != this.gamepadButton || this.curGamepadType != InputManager.GamepadType) && this.gamepadButton != InputManager.InputBindingButtonTypes.Invalid && string.IsNullOrEmpty(this.generalButton))
		{
			this.buttonVisRef.SetSpecificButtonInput(this.gamepadButton);
			this.curGamepadButton = this.gamepadButton;
			this.curGamepadType = InputManager.GamepadType;
		}
	}

	// Token: 0x040003D9 RID: 985
	public DesktopInputBindingUIHandler buttonVisRef;

	// Token: 0x040003DA RID: 986
	public string generalButton;

	// Token: 0x040003DB RID: 987
	private string curGeneralButton;

	// Token: 0x040003DC RID: 988
	public InputManager.InputBindingButtonTypes gamepadButton;

	// Token: 0x040003DD RID: 989
	private InputManager.InputBindingButtonTypes curGamepadButton;

	// Token: 0x040003DE RID: 990
	private InputManager.GamepadTypes curGamepadType;

	// Token: 0x040003DF RID: 991
	public bool updateConstantly;
}
