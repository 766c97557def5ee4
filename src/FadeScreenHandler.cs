/*
 * Fades the screen with a set of NGUI tweens and can load a scene when the fade ends. Each ShowUI
 * overload plays every tween forward and puts the finish callback on the primary tween only. That
 * callback is the caller's own message, LoadZone for a named zone (which saves first), or LoadSave
 * for a save slot that is loaded before the fade starts. OnDespawned rewinds and disables the
 * tweens so the object can be reused.
 */
using UnityEngine;

public class FadeScreenHandler : MonoBehaviour
{
	public bool HasBeenShown
	{
		get
		{
			return this.hasBeenShown;
		}
	}

	public void OnSpawned()
	{
		// hasBeenShown is not reset here, so HasBeenShown stays true across reuse.
		this.postFadeZone = null;
	}

	public void OnDespawned()
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		for (int i = 0; i < this.fadeTweens.Length; i++)
		{
			this.fadeTweens[i].ResetToBeginning();
			this.fadeTweens[i].enabled = false;
		}
	}

	public void SetText(int index, string newText)
	{
		// Indexes past the end of fadeTexts are ignored.
		if (index < this.fadeTexts.Length)
		{
			this.fadeTexts[index].text = newText;
		}
	}

	public void ClearText()
	{
		for (int i = 0; i < this.fadeTexts.Length; i++)
		{
			this.fadeTexts[i].text = string.Empty;
		}
	}

	public void ShowUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished")
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		if (notifyWhenFinished == null)
		{
			notifyWhenFinished = base.gameObject;
			messageWhenFinished = "ShowFinished";
		}
		for (int i = 0; i < this.fadeTweens.Length; i++)
		{
			this.fadeTweens[i].enabled = true;
			// Clearing every receiver leaves only the primary tween, which is set below, able to
			// call back.
			this.fadeTweens[i].eventReceiver = null;
			this.fadeTweens[i].PlayForward();
		}
		// When primaryTweenIndex is at or past the end, the fade runs with no callback.
		if (this.primaryTweenIndex < this.fadeTweens.Length)
		{
			this.fadeTweens[this.primaryTweenIndex].eventReceiver = notifyWhenFinished;
			this.fadeTweens[this.primaryTweenIndex].callWhenFinished = messageWhenFinished;
		}
		this.hasBeenShown = true;
	}

	public void ShowFinished()
	{
	}

	public void ShowUI(string zoneToLoad)
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		this.postFadeZone = zoneToLoad;
		for (int i = 0; i < this.fadeTweens.Length; i++)
		{
			this.fadeTweens[i].enabled = true;
			this.fadeTweens[i].eventReceiver = null;
			this.fadeTweens[i].PlayForward();
		}
		if (this.primaryTweenIndex < this.fadeTweens.Length)
		{
			this.fadeTweens[this.primaryTweenIndex].eventReceiver = base.gameObject;
			this.fadeTweens[this.primaryTweenIndex].callWhenFinished = "LoadZone";
		}
		this.hasBeenShown = true;
	}

	public void LoadZone()
	{
		PersistenceManager.Save(true);
		Application.LoadLevelAsync(this.postFadeZone);
	}

	public void ShowUI(int saveSlot)
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		// The save is loaded before the fade, so the saved scene name is already known when
		// LoadSave runs.
		PersistenceManager.SetSaveSlot(saveSlot);
		PersistenceManager.Load(false);
		this.postFadeZone = PersistenceManager.SavedPlayerScene;
		for (int i = 0; i < this.fadeTweens.Length; i++)
		{
			this.fadeTweens[i].enabled = true;
			this.fadeTweens[i].eventReceiver = null;
			this.fadeTweens[i].PlayForward();
		}
		if (this.primaryTweenIndex < this.fadeTweens.Length)
		{
			this.fadeTweens[this.primaryTweenIndex].eventReceiver = base.gameObject;
			this.fadeTweens[this.primaryTweenIndex].callWhenFinished = "LoadSave";
		}
		this.hasBeenShown = true;
	}

	public void LoadSave()
	{
		// If loading the saved scene throws a UnityException, the starting scene is loaded
		// instead.
		try
		{
			Application.LoadLevelAsync(this.postFadeZone);
		}
		catch (UnityException)
		{
			Application.LoadLevelAsync(ConstantsManager.StartingSceneName);
		}
	}

	public UITweener[] fadeTweens;

	public int primaryTweenIndex;

	public UILabel[] fadeTexts;

	private string postFadeZone;

	private bool hasBeenShown;
}
