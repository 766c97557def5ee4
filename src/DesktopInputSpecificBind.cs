using System;
using UnityEngine;

// Token: 0x02000080 RID: 128
public class DesktopInputSpecificBind : MonoBehaviour
{
	// Token: 0x060002CB RID: 715 RVA: 0x0000EFFE File Offset: 0x0000D1FE
	private void Start()
	{
		if (this.bindToShow != DesktopInputSpecificBind.Binds.None)
		{
			this.SetBind(this.bindToShow);
		}
	}

	// Token: 0x060002CC RID: 716 RVA: 0x0000F014 File Offset: 0x0000D214
	private void Update()
	{
		// The bind is refreshed every frame when updateConstantly is set, letting the icon follow
		// rebinding or a device change; otherwise only when bindToShow changes.
		if (this.updateConstantly || this.bindToShow != this.curBindShowing)
		{
			this.SetBind(this.bindToShow);
		}
	}

	// Token: 0x060002CD RID: 717 RVA: 0x0000F038 File Offset: 0x0000D238
	private void SetBind(DesktopInputSpecificBind.Binds newBind)
	{
		// Binds with no case here still record curBindShowing, leaving the icon as it was.
		if (newBind == DesktopInputSpecificBind.Binds.None)
		{
			this.buttonVisRef.SetInput("None");
		}
		else if (newBind == DesktopInputSpecificBind.Binds.Menu)
		{
			this.buttonVisRef.SetInput(InputManager.GetMenuBinding(this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.Action)
		{
			this.buttonVisRef.SetInput(InputManager.GetActionBinding(this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.SecondaryAction)
		{
			this.buttonVisRef.SetInput(InputManager.GetSecondaryActionBinding(this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.UseTool)
		{
			this.buttonVisRef.SetInput(InputManager.GetUseToolBinding(this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.UseToolSpecial)
		{
			this.buttonVisRef.SetInput(InputManager.GetUseToolSpecialBinding(this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.Move)
		{
			// Move and Aim show their left binding.
			this.buttonVisRef.SetInput(InputManager.GetMovementBinding(true, false, false, false, this.forceGamepad, this.forceKBM));
		}
		else if (newBind == DesktopInputSpecificBind.Binds.Aim)
		{
			this.buttonVisRef.SetInput(InputManager.GetAimBinding(true, false, false, false, this.forceGamepad, this.forceKBM));
		}
		this.curBindShowing = newBind;
	}

	// Token: 0x040003CA RID: 970
	public DesktopInputBindingUIHandler buttonVisRef;

	// Token: 0x040003CB RID: 971
	public DesktopInputSpecificBind.Binds bindToShow;

	// Token: 0x040003CC RID: 972
	private DesktopInputSpecificBind.Binds curBindShowing;

	// Token: 0x040003CD RID: 973
	public bool updateConstantly;

	// Token: 0x040003CE RID: 974
	public bool forceGamepad;

	// Token: 0x040003CF RID: 975
	public bool forceKBM;

	// Token: 0x02000081 RID: 129
	public enum Binds
	{
		// Token: 0x040003D1 RID: 977
		None,
		// Token: 0x040003D2 RID: 978
		Menu,
		// Token: 0x040003D3 RID: 979
		Action,
		// Token: 0x040003D4 RID: 980
		SecondaryAction,
		// Token: 0x040003D5 RID: 981
		UseTool,
		// Token: 0x040003D6 RID: 982
		UseToolSpecial,
		// Token: 0x040003D7 RID: 983
		Move,
		// Token: 0x040003D8 RID: 984
		Aim
	}
}
