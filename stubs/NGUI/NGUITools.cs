// Replacement for the NGUI UI library: NGUITools.FindCameraForLayer and NGUIText.CalculatePrintedSize (fixed glyph metrics, no fonts).
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	/// <summary>The camera whose culling mask holds the layer: UI cameras (with a UICamera) first,
	/// then the enabled cameras, then disabled ones on active objects; null if none.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera ui in Object.FindObjectsOfType<UICamera>().OrderByDescending(u => u.camera != null ? u.camera.depth : 0f))
		{
			Camera cam = ui.camera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		foreach (Camera cam in Camera.allCameras.Concat(Object.FindObjectsOfType<Camera>()))
		{
			if ((cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}
}

public static class NGUIText
{
	/// <summary>Every character is this wide and every line this high (there are no fonts).</summary>
	public const float CharWidth = 10f, LineHeight = 20f;

	/// <summary>Width of the longest line times CharWidth, by the number of lines times LineHeight.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		return new Vector2(lines.Max(l => l.Length) * CharWidth, lines.Length * LineHeight);
	}
}
