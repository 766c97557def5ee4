using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with its own PlayerPrefs folder; exceptions that
/// game code threw inside engine calls fail the test.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		Application.persistentDataPath = prefsDir;
	}

	public virtual void Dispose()
	{
		Assert.Empty(Engine.exceptions);
		Engine.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}

	protected static T Make<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	/// <summary>A trigger box of the given size carrying a T.</summary>
	protected static T Region<T>(string name, Vector3 position, Vector3 size) where T : Component
	{
		BoxCollider box = Make<BoxCollider>(name, position);
		box.isTrigger = true;
		box.size = size;
		return box.gameObject.AddComponent<T>();
	}

	/// <summary>Loads the example's starting scene (managers, UI, pools, Emma, Franky, a floor) and runs its first frames.</summary>
	protected static void StartingScene()
	{
		global::StartingScene.Register();
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		Frames(2);
	}

	protected static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

	/// <summary>Holds the key for a frame and lets it go for a frame.</summary>
	protected static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	/// <summary>Runs the action under a locale whose decimal separator is a comma, then restores the locale.</summary>
	protected static void UnderCommaLocale(Action action)
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		System.Globalization.CultureInfo.CurrentCulture = comma;
		try
		{
			action();
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>The pointer moves onto the object, as the UI camera sees it, and clicks.</summary>
	protected static void Click(GameObject go)
	{
		Input.mousePosition = UnityEngine.Object.FindObjectOfType<UICamera>().camera.WorldToScreenPoint(go.transform.position);
		Press(KeyCode.Mouse0);
	}
}
