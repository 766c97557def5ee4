// Replacement for the NGUI UI library: UICamera, the input scheme and the selected object (OnSelect messages).
using UnityEngine;

/// <summary>Put on the camera that renders the UI. Selection is static, as in NGUI; no pointer hovers over the UI.</summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static ControlScheme currentScheme = ControlScheme.Mouse;
	static GameObject selected;

	static UICamera()
	{
		Engine.resetHooks += () => { currentScheme = ControlScheme.Mouse; selected = null; };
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

	/// <summary>Selected under the controller scheme; under the mouse only what the pointer hovers, which is nothing here.</summary>
	public static bool IsHighlighted(GameObject go)
	{
		return currentScheme == ControlScheme.Controller && selected == go;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
