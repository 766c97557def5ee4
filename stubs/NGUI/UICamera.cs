// Replacement for the NGUI UI library: UICamera, the input scheme, the selected and hovered objects, and the pointer and key events (OnHover, OnPress, OnClick, OnKey, OnSelect).
using UnityEngine;

/// <summary>Put on the camera that renders the UI. Selection and hover are static, as in NGUI.</summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	const float StickDeadZone = 0.5f;
	static readonly KeyCode[] NavigationKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.LeftArrow };
	public static ControlScheme currentScheme = ControlScheme.Mouse;
	static GameObject selected, hovered, pressed;
	Vector3 lastMouse;
	KeyCode lastStick = KeyCode.None;

	static UICamera()
	{
		Engine.resetHooks += () => { currentScheme = ControlScheme.Mouse; selected = null; hovered = null; pressed = null; };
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
		return currentScheme == ControlScheme.Controller ? selected == go : hovered == go;
	}

	/// <summary>The pointer: the first collider under it on this camera's layers is hovered; button 0 presses,
	/// selects and, released over the same object, clicks it. Keys: the submit keys press and click the
	/// selected object; the arrows and the first pad's left stick send it OnKey.</summary>
	void Update()
	{
		RaycastHit hit;
		GameObject over = Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, camera.farClipPlane, camera.cullingMask) ? hit.collider.gameObject : null;
		if (Input.mousePosition != lastMouse || Input.GetKeyDown(KeyCode.Mouse0)) currentScheme = ControlScheme.Mouse;
		lastMouse = Input.mousePosition;
		if (over != hovered)
		{
			Notify(hovered, "OnHover", false);
			hovered = over;
			Notify(over, "OnHover", true);
		}
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			pressed = over;
			Notify(over, "OnPress", true);
			selectedObject = over;
		}
		if (Input.GetKeyUp(KeyCode.Mouse0) && pressed != null)
		{
			Notify(pressed, "OnPress", false);
			if (pressed == over) Notify(over, "OnClick", null);
			pressed = null;
		}
		float x = Input.GetAxisRaw("Joy1 Axis 1"), y = Input.GetAxisRaw("Joy1 Axis 2");
		KeyCode stick = y < -StickDeadZone ? KeyCode.UpArrow : y > StickDeadZone ? KeyCode.DownArrow : x > StickDeadZone ? KeyCode.RightArrow : x < -StickDeadZone ? KeyCode.LeftArrow : KeyCode.None;
		foreach (KeyCode key in NavigationKeys)
			if (Input.GetKeyDown(key) || (stick == key && lastStick != key))
			{
				currentScheme = ControlScheme.Controller;
				Notify(selected, "OnKey", key);
			}
		lastStick = stick;
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			currentScheme = ControlScheme.Controller;
			GameObject go = selected;
			Notify(go, "OnPress", true);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick", null);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
