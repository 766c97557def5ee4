// Replacement for the NGUI UI library: the components a scene puts on its buttons, UIButtonMessage and UIKeyNavigation.
using UnityEngine;

/// <summary>A click sends functionName to target, with the clicked object as the argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>An arrow key selects the nearest other active UIKeyNavigation in its direction on the UI camera's screen.</summary>
public class UIKeyNavigation : MonoBehaviour
{
	static readonly Vector3[] Directions = { Vector3.up, Vector3.down, Vector3.right, Vector3.left };

	void OnKey(KeyCode key)
	{
		int arrow = key - KeyCode.UpArrow;
		if (arrow < 0 || arrow >= Directions.Length) return;
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 from = cam.WorldToScreenPoint(transform.position);
		UIKeyNavigation nearest = null;
		float best = float.MaxValue;
		foreach (UIKeyNavigation nav in FindObjectsOfType<UIKeyNavigation>())
		{
			Vector3 offset = cam.WorldToScreenPoint(nav.transform.position) - from;
			offset.z = 0f;
			if (Vector3.Dot(offset, Directions[arrow]) > 0f && offset.magnitude < best)
			{
				nearest = nav;
				best = offset.magnitude;
			}
		}
		if (nearest != null) UICamera.selectedObject = nearest.gameObject;
	}
}
