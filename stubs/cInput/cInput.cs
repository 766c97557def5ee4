// Replacement for the cInput plug-in: named actions bound to two inputs each (keys, mouse and joystick buttons, joystick axis halves, mouse wheel), axes made of two actions, rebinding scans, bindings kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Input names: a KeyCode name ("A", "Mouse0", "JoystickButton7", "Joystick1Button0"), "None",
/// "JoyN Axis M+" / "JoyN Axis M-" (the positive / negative half of Input.GetAxisRaw("JoyN Axis M")),
/// "Mouse Wheel Up" / "Mouse Wheel Down" (the halves of Input.GetAxisRaw("Mouse ScrollWheel")).
/// "JoystickButtonN" answers to button N of any joystick; "Joystick1ButtonN" also to the host's "JoystickButtonN".
/// </summary>
public static class cInput
{
	const string None = "None", PrefPrefix = "cInput_", Wheel = "Mouse ScrollWheel", WheelUp = "Mouse Wheel Up", WheelDown = "Mouse Wheel Down";
	const int Slots = 2;
	/// <summary>An axis half counts as a pressed button from this deflection on (the wheel from any movement).</summary>
	const float AxisPressed = 0.5f;

	class Axis { public string negative, positive; public float deadzone; }
	class Sample { public int frame = -1; public float value, previous; }

	static Dictionary<string, string[]> bindings = new Dictionary<string, string[]>(), defaults = new Dictionary<string, string[]>();
	static Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
	static Dictionary<string, Sample> samples = new Dictionary<string, Sample>();
	static string scanAction;
	static int scanSlot, scanFrame, scanPolledFrame;
	static bool scanMouseAxes, scanMouseButtons, scanJoyAxes, scanJoyButtons, scanKeyboard;
	static Dictionary<string, float> scanAxes = new Dictionary<string, float>();

	static cInput() { Engine.resetHooks += Clear; }

	static void Clear()
	{
		bindings.Clear(); defaults.Clear(); axes.Clear(); samples.Clear(); scanAxes.Clear();
		scanAction = null; allowDuplicates = false;
	}

	/// <summary>When false, an input taken by ChangeKey is removed from every other binding.</summary>
	public static bool allowDuplicates { get; set; }

	/// <summary>True from ChangeKey until the next allowed input has become the binding.</summary>
	public static bool scanning { get { Poll(); return scanAction != null; } }

	/// <summary>Defines an action with its default inputs; the first call wins, and a binding stored in PlayerPrefs replaces the defaults.</summary>
	public static void SetKey(string action, string primary, string secondary = None)
	{
		if (defaults.ContainsKey(action)) return;
		defaults[action] = new string[] { primary ?? None, secondary ?? None };
		string[] current = (string[])defaults[action].Clone();
		for (int i = 0; i < Slots; i++)
			if (PlayerPrefs.HasKey(PrefKey(action, i))) current[i] = PlayerPrefs.GetString(PrefKey(action, i), None);
		bindings[action] = current;
	}

	public static void SetAxis(string name, string negative, string positive, float sensitivity = 3f, float gravity = 3f, float deadzone = 0f)
	{
		axes[name] = new Axis { negative = negative, positive = positive, deadzone = deadzone };
	}

	public static void SetAxisDeadzone(string name, float deadzone)
	{
		Axis a;
		if (axes.TryGetValue(name, out a)) a.deadzone = deadzone;
	}

	/// <summary>The input bound to slot 1 (primary) or 2 (secondary) of the action; "None" if nothing.</summary>
	public static string GetText(string action, int slot)
	{
		string[] b;
		if (!bindings.TryGetValue(action, out b) || slot < 1 || slot > Slots) return None;
		return b[slot - 1];
	}

	public static bool GetKey(string action) { return Inputs(action).Any(i => Strength(i) >= PressThreshold(i)); }
	public static bool GetKeyDown(string action) { return Inputs(action).Any(i => Edge(i, true)); }
	public static bool GetKeyUp(string action) { return Inputs(action).Any(i => Edge(i, false)); }

	/// <summary>Positive action minus negative action, each the strongest of its inputs (keys 1, axis halves their deflection); 0 inside the deadzone.</summary>
	public static float GetAxisRaw(string name)
	{
		Axis a;
		if (!axes.TryGetValue(name, out a)) return 0f;
		float v = ActionStrength(a.positive) - ActionStrength(a.negative);
		return Math.Abs(v) < a.deadzone ? 0f : v;
	}

	/// <summary>Starts a scan: the next input of an allowed kind, pressed in a later frame, becomes slot `slot` of the action.</summary>
	public static void ChangeKey(string action, int slot, bool mouseAxes, bool mouseButtons, bool joystickAxes, bool joystickButtons, bool keyboard)
	{
		if (slot < 1 || slot > Slots) return;
		if (!bindings.ContainsKey(action)) SetKey(action, None);
		scanAction = action; scanSlot = slot; scanFrame = Time.frameCount; scanPolledFrame = -1;
		scanMouseAxes = mouseAxes; scanMouseButtons = mouseButtons; scanJoyAxes = joystickAxes; scanJoyButtons = joystickButtons; scanKeyboard = keyboard;
		scanAxes.Clear();
		foreach (string name in Input.AxisNames) scanAxes[name] = Input.GetAxisRaw(name);
	}

	/// <summary>Every action back to the inputs it was first given; the stored bindings are removed.</summary>
	public static void ResetInputs()
	{
		foreach (KeyValuePair<string, string[]> d in defaults)
		{
			bindings[d.Key] = (string[])d.Value.Clone();
			for (int i = 0; i < Slots; i++) PlayerPrefs.DeleteKey(PrefKey(d.Key, i));
		}
		PlayerPrefs.Save();
	}

	static string PrefKey(string action, int index) { return PrefPrefix + action + "_" + (index + 1); }

	static void Save(string action)
	{
		for (int i = 0; i < Slots; i++) PlayerPrefs.SetString(PrefKey(action, i), bindings[action][i]);
	}

	static void Poll()
	{
		if (scanAction == null || Time.frameCount <= scanFrame || Time.frameCount == scanPolledFrame) return;
		scanPolledFrame = Time.frameCount;
		string found = null;
		foreach (KeyCode k in Input.KeysDown.OrderBy(k => (int)k))
		{
			bool mouse = k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6, joystick = k >= KeyCode.JoystickButton0;
			if (k != KeyCode.None && (mouse ? scanMouseButtons : joystick ? scanJoyButtons : scanKeyboard)) { found = k.ToString(); break; }
		}
		foreach (string name in Input.AxisNames.ToList())
		{
			float v = Input.GetAxisRaw(name), before;
			scanAxes.TryGetValue(name, out before);
			scanAxes[name] = v;
			if (found != null) continue;
			if (name == Wheel) { if (scanMouseAxes && v != 0f && before == 0f) found = v > 0f ? WheelUp : WheelDown; }
			else if (scanJoyAxes && name.StartsWith("Joy") && Math.Abs(v) >= AxisPressed && (Math.Abs(before) < AxisPressed || Math.Sign(v) != Math.Sign(before)))
				found = name + (v > 0f ? "+" : "-");
		}
		if (found == null) return;
		if (!allowDuplicates)
			foreach (KeyValuePair<string, string[]> b in bindings.ToList())
				for (int i = 0; i < Slots; i++)
					if (b.Value[i] == found && !(b.Key == scanAction && i == scanSlot - 1)) { b.Value[i] = None; Save(b.Key); }
		bindings[scanAction][scanSlot - 1] = found;
		Save(scanAction);
		PlayerPrefs.Save();
		scanAction = null;
	}

	static IEnumerable<string> Inputs(string action)
	{
		string[] b;
		return bindings.TryGetValue(action, out b) ? b : Enumerable.Empty<string>();
	}

	static float ActionStrength(string action)
	{
		float best = 0f;
		foreach (string i in Inputs(action)) best = Math.Max(best, Math.Min(1f, Strength(i)));
		return best;
	}

	/// <summary>The axis read by an axis-half input and its sign (+1/-1); null for keys and buttons.</summary>
	static string AxisHalf(string input, out int sign)
	{
		sign = 1;
		if (input == WheelUp) return Wheel;
		if (input == WheelDown) { sign = -1; return Wheel; }
		char last = input.Length > 1 ? input[input.Length - 1] : ' ';
		if (last != '+' && last != '-') return null;
		sign = last == '+' ? 1 : -1;
		return input.Substring(0, input.Length - 1);
	}

	static float PressThreshold(string input)
	{
		int sign;
		string axis = AxisHalf(input, out sign);
		return axis == null ? 1f : axis == Wheel ? 1e-6f : AxisPressed;
	}

	static float Strength(string input)
	{
		if (string.IsNullOrEmpty(input) || input == None) return 0f;
		int sign;
		string axis = AxisHalf(input, out sign);
		if (axis != null) return Math.Max(0f, sign * Input.GetAxisRaw(axis));
		return Codes(input).Any(Input.GetKey) ? 1f : 0f;
	}

	static bool Edge(string input, bool down)
	{
		if (string.IsNullOrEmpty(input) || input == None) return false;
		int sign;
		string axis = AxisHalf(input, out sign);
		if (axis == null) return down ? Codes(input).Any(Input.GetKeyDown) : Codes(input).Any(Input.GetKeyUp);
		Sample s;
		if (!samples.TryGetValue(axis, out s)) samples[axis] = s = new Sample();
		if (s.frame != Time.frameCount)
		{
			s.previous = s.frame < 0 ? 0f : s.value;
			s.value = Input.GetAxisRaw(axis);
			s.frame = Time.frameCount;
		}
		float threshold = PressThreshold(input);
		bool now = sign * s.value >= threshold, before = sign * s.previous >= threshold;
		return down ? now && !before : before && !now;
	}

	/// <summary>The key codes that answer to a key or button name.</summary>
	static IEnumerable<KeyCode> Codes(string input)
	{
		KeyCode k;
		if (!char.IsLetter(input[0]) || !Enum.TryParse(input, out k) || k == KeyCode.None) yield break;
		yield return k;
		int n = k - KeyCode.JoystickButton0;
		if (n >= 0 && n < 20)
			for (int j = 0; j < 4; j++) yield return KeyCode.Joystick1Button0 + j * 20 + n;
		else if (k >= KeyCode.Joystick1Button0 && k <= KeyCode.Joystick1Button19)
			yield return KeyCode.JoystickButton0 + (k - KeyCode.Joystick1Button0);
	}
}
