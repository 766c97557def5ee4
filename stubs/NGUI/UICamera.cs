// Replacement for the NGUI UI library: UICamera, the input scheme and the selected and hovered objects (OnSelect/OnHover messages).
using UnityEngine;

/// <summary>Put on the camera that renders the UI. Selection and hover are static, as in NGUI.</summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static ControlScheme currentScheme = ControlScheme.Mouse;
	static GameObject selected, hovered;

	static UICamera()
	{
		Engine.resetHooks += () => { currentScheme = ControlScheme.Mouse; selected = null; hovered = null; };
	}

	/// <summary>Changing it sends OnSelect(false) to the old object and OnSelect(true) to the new one.</summary>
	public static GameObject selectedObject
	{
		get { return selected; }
		set
		{
			if (selected == value) return;
			GameObject old = selected;
			selected = value;
			Notify(old, "OnSelect", false);
			Notify(value, "OnSelect", true);
		}
	}

	/// <summary>Hovered under the mouse scheme, selected under the controller scheme.</summary>
	public static bool IsHighlighted(GameObject go)
	{
		if (currentScheme == ControlScheme.Mouse) return hovered == go;
		if (currentScheme == ControlScheme.Controller) return selected == go;
		return false;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
