/*
 * Keeps one binding icon showing the current input for a named game action. Start draws the chosen
 * bind, and Update redraws when bindToShow changes, or on every frame if updateConstantly is set.
 * SetBind asks InputManager for the binding string, passing the force flags, and hands that string
 * to the shared DesktopInputBindingUIHandler.
 */
using System;
using UnityEngine;

public class DesktopInputSpecificBind : MonoBehaviour
{
	private void Start()
	{
		// None is skipped here, and because curBindShowing also starts at None, Update draws
		// nothing for it either until the bind changes or updateConstantly is set.
		if (this.bindToShow != DesktopInputSpecificBind.Binds.None)
		{
			this.SetBind(this.bindToShow);
		}
	}

	private void Update()
	{
		if (this.updateConstantly || this.bindToShow != this.curBindShowing)
		{
			this.SetBind(this.bindToShow);
		}
	}

	private void SetBind(DesktopInputSpecificBind.Binds newBind)
	{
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
		// Recorded after drawing, so Update's change check stops redrawing.
		this.curBindShowing = newBind;
	}

	public DesktopInputBindingUIHandler buttonVisRef;

	public DesktopInputSpecificBind.Binds bindToShow;

	private DesktopInputSpecificBind.Binds curBindShowing;

	/// <summary>
	/// Without this flag the icon redraws only when bindToShow changes, not when the binding
	/// returned by InputManager does.
	/// </summary>
	public bool updateConstantly;

	public bool forceGamepad;

	public bool forceKBM;

	public enum Binds
	{
		None,
		Menu,
		Action,
		SecondaryAction,
		UseTool,
		UseToolSpecial,
		Move,
		Aim
	}
}
