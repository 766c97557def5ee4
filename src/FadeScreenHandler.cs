using UnityEngine;

// Token: 0x020000E3 RID: 227
public class FadeScreenHandler : MonoBehaviour
{
	// Token: 0x1700001F RID: 31
	// (get) Token: 0x060004BB RID: 1211 RVA: 0x000172DF File Offset: 0x000154DF
	public bool HasBeenShown
	{
		get
		{
			return this.hasBeenShown;
		}
	}

	// Token: 0x060004BC RID: 1212 RVA: 0x0000E9E1 File Offset: 0x0000CBE1
	public void OnSpawned()
	{
		// Cleared on spawn so a reused fade never loads the zone of an earlier use.
		this.postFadeZone = null;
	}

	// Token: 0x060004BD RID: 1213 RVA: 0x00017308 File Offset: 0x00015508
	public void OnDespawned()
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		for (int i = 0; i < this.fadeTweens.Length; i++)
		{
			// Tweens are rewound and disabled so the next show starts from the beginning of the
			// fade.
			this.fadeTweens[i].ResetToBeginning();
			this.fadeTweens[i].enabled = false;
		}
	}

	// Token: 0x060004BE RID: 1214 RVA: 0x0001734E File Offset: 0x0001554E
	public void SetText(int index, string newText)
	{
		// Only the upper bound is checked; a negative index is not guarded.
		if (index < this.fadeTexts.Length)
		{
			this.fadeTexts[index].text = newText;
		}
	}

	// Token: 0x060004BF RID: 1215 RVA: 0x00017368 File Offset: 0x00015568
	public void ClearText()
	{
		for (int i = 0; i < this.fadeTexts.Length; i++)
		{
			this.fadeTexts[i].text = string.Empty;
		}
	}

	// Token: 0x060004C0 RID: 1216 RVA: 0x0001739C File Offset: 0x0001559C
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
			// Every tween's receiver is cleared, then only the primary tween reports the finish,
			// so the callback fires once rather than once per tween.
			this.fadeTweens[i].eventReceiver = null;
			this.fadeTweens[i].PlayForward();
		}
		// If primaryTweenIndex is out of range, no callback is set and nothing is notified when
		// the fade ends.
		if (this.primaryTweenIndex < this.fadeTweens.Length)
		{
			this.fadeTweens[this.primaryTweenIndex].eventReceiver = notifyWhenFinished;
			this.fadeTweens[this.primaryTweenIndex].callWhenFinished = messageWhenFinished;
		}
		this.hasBeenShown = true;
	}

	// Token: 0x060004C1 RID: 1217 RVA: 0x00001559 File Offset: 0x0000EB59
	public void ShowFinished()
	{
	}

	// Token: 0x060004C2 RID: 1218 RVA: 0x0001745C File Offset: 0x0001565C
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

	// Token: 0x060004C3 RID: 1219 RVA: 0x000174F3 File Offset: 0x000156F3
	public void LoadZone()
	{
		// The game is saved before the new zone starts loading.
		PersistenceManager.Save(true);
		Application.LoadLevelAsync(this.postFadeZone);
	}

	// Token: 0x060004C4 RID: 1220 RVA: 0x00017508 File Offset: 0x00015708
	public void ShowUI(int saveSlot)
	{
		if (this.fadeTweens == null)
		{
			return;
		}
		// The slot is loaded as soon as the fade starts, so the saved scene name is known before
		// the tween finishes.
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

	// Token: 0x060004C5 RID: 1221 RVA: 0x000175DC File Offset: 0x000157DC
	public void LoadSave()
	{
		try
		{
			Application.LoadLevelAsync(this.postFadeZone);
		}
		catch (UnityException)
		{
			Application.LoadLevelAsync(ConstantsManager.StartingSceneName);
		}
	}

	// Token: 0x04000517 RID: 1303
	public UITweener[] fadeTweens;

	// Token: 0x04000518 RID: 1304
	public int primaryTweenIndex;

	// Token: 0x04000519 RID: 1305
	public UILabel[] fadeTexts;

	// Token: 0x0400051A RID: 1306
	private string postFadeZone;

	// Token: 0x0400051B RID: 1307
	private bool hasBeenShown;
}
