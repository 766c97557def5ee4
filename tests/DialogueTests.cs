/*
 * Tests that build a scene, drive it with simulated key presses, clicks and frames, and check the
 * state left by the dialogue, chat bubble, clue, notebook, save slot and day clock code. Most
 * tests start from StartingScene; the schedule tests register their own scene builder and load it.
 * Run turns seconds into frame counts and Bubbles reads the chat bubble texts, so each assertion
 * depends on how many frames have passed. Dialogues are loaded from pipe-separated text made of
 * numbered nodes, with branches written as label->target.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogueTests : GameTest
{
	/// <summary>
	/// Node 0 offers Leave, which ends the talk, and Ask, which goes to node 1; node 1 sets the
	/// metjones flag and moves on to node 2.
	/// </summary>
	const string Talk = "dialogue|7\n"
		+ "0|text|Jones||Hello there.||Leave->end|Ask->1\n"
		+ "1|message|SetGlobalFlag|metjones=1|2\n"
		+ "2|text|Jones||Pleased to meet you.||end\n";

	/// <summary>
	/// Reads the texts of the chat bubbles found in the scene, so a test can check content without
	/// knowing which speaker owns a bubble.
	/// </summary>
	static string[] Bubbles()
	{
		return Object.FindObjectsOfType<ChatBubbleHandler>().Select(b => b.textLabel.text).ToArray();
	}

	/// <summary>
	/// Counts 60 frames per second: Run(1f) is 60 frames and Run(2f / 60f) is exactly 2. Fractions
	/// round, so 1.5f gives 90.
	/// </summary>
	static void Run(float seconds)
	{
		Frames(Mathf.RoundToInt(seconds * 60f));
	}

	/// <summary>Jones, beside Emma, talks the given dialogue to whoever enters his trigger box of that width.</summary>
	static DialogInteraction Jones(DialoguerDialogues dialogue, float reach)
	{
		// Jones stands at x 4, so a reach of 8 spans x 0 to 8 around him.
		DialogInteraction jones = Make<DialogInteraction>("Jones", new Vector3(4f, 0f, 0f));
		jones.dialogID = dialogue;
		BoxCollider box = jones.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(reach, 4f, 4f);
		return jones;
	}

	[Fact]
	public void J22_Conversations()
	{
		StartingScene();
		Dialoguer.LoadDialogues(Talk);
		Jones((DialoguerDialogues)7, 8f);
		Run(2f / 60f);
		Press(KeyCode.E);
		Assert.True(DialogManager.IsDialogActive());
		Assert.Contains("Hello there.", Bubbles());
		Run(1f);
		Assert.Contains("Ask", Bubbles());
		Assert.Contains("Leave", Bubbles());
		// Branches are listed as Leave then Ask, so DownArrow moves the choice to Ask and E picks
		// it; the metjones flag then shows that node 1 ran.
		Press(KeyCode.DownArrow);
		Press(KeyCode.E);
		Run(1f);
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("metjones"));
		Assert.Contains("Pleased to meet you.", Bubbles());
		Run(1f);
		// Clicking the echo bubble after the last line is what ends the dialogue.
		Click(Object.FindObjectOfType<ChatBubbleEcho>().gameObject);
		Assert.False(DialogManager.IsDialogActive());
	}

	[Fact]
	public void SilentStart_WrapsToTheFirstBranch()
	{
		StartingScene();
		Dialoguer.LoadDialogues("dialogue|8\n"
			+ "0|text|Jones||SILENT START||a->1|b->2\n"
			+ "1|text|Jones||First.||end\n"
			+ "2|text|Jones||Second.||end\n");
		Jones((DialoguerDialogues)8, 16f);
		Run(2f / 60f);
		// Each pass starts the talk with E and checks the branch that was taken; the second E
		// closes it. The expected lines run a, b, then a again, so branches are taken in turn and
		// wrap back to the first.
		foreach (string line in new[] { "First.", "Second.", "First." })
		{
			Press(KeyCode.E);
			Run(1f);
			Assert.Contains(line, Bubbles());
			Press(KeyCode.E);
			Run(1f);
			Assert.False(DialogManager.IsDialogActive());
		}
	}

	[Fact]
	public void DeactivatedSpeakerTakesItsDotBubble()
	{
		StartingScene();
		DialogInteraction jones = Make<DialogInteraction>("Jones", new Vector3(4f, 0f, 0f));
		jones.showDotBubbles = true;
		Run(2f / 60f);
		Assert.Contains("...", Bubbles());
		// The speaker's dot bubble must be gone one frame after the speaker is deactivated.
		jones.gameObject.SetActive(false);
		Run(1f / 60f);
		Assert.DoesNotContain("...", Bubbles());
	}

	[Fact]
	public void ChatBubbleRegion_BubbleOnlyWhileInside()
	{
		StartingScene();
		// The sign's box is 2 wide and centred at x 5, spanning x 4 to 6. Emma at x 5 is inside
		// and at x 0 is outside. A count of exactly 1 also shows that re-entering does not add a
		// second bubble.
		Region<ChatBubbleRegion>("Sign", new Vector3(5f, 1f, 0f), new Vector3(2f, 2f, 4f)).bubbleText = "Mind the gap";
		Transform emma = PersistenceManager.PlayerSoul.transform;
		foreach (float x in new[] { 5f, 0f, 5f })
		{
			emma.position = new Vector3(x, 0f, 0f);
			Run(1.5f);
			Assert.Equal(x == 0f ? 0 : 1, Bubbles().Count(text => text == "Mind the gap"));
		}
	}

	static NotebookUIHandler Notebook() { return Object.FindObjectOfType<NotebookUIHandler>(); }

	[Fact]
	public void J23_Clues()
	{
		StartingScene();
		DebugConsole.Execute("findclue wobblymk23");
		Assert.Equal(1, PersistenceManager.GetGlobalFlag("clue_wobblymk23_found"));
		Assert.True(GUIManager.IsPolaroidPopupUIActive());
		Assert.Equal("wobblymk23", Object.FindObjectOfType<PolaroidPopupUIHandler>().nameLabel.text);
		// Escape from the polaroid popup leads to the notebook's clues page with the new clue
		// selected.
		Press(KeyCode.Escape);
		NotebookUIHandler notebook = Notebook();
		Assert.True(notebook.IsCluesPageActive());
		Assert.Equal("wobblymk23", notebook.selectedCluePolaroid.nameLabel.text);
		Assert.Equal("wobblymk23", notebook.selectedClueDetails.text);
	}

	[Fact]
	public void J24_Notebook()
	{
		StartingScene();
		// Slot 2 is saved holding 42 bits, then slot 1 is made current with 7. After the load, a
		// bit count of 42 shows that slot 2's data were read.
		PersistenceManager.SetSaveSlot(2);
		ConstantsManager.NumOwnedBits = 42;
		PersistenceManager.Save(false);
		PersistenceManager.SetSaveSlot(1);
		ConstantsManager.NumOwnedBits = 7;
		Press(KeyCode.Escape);
		NotebookUIHandler notebook = Notebook();
		Assert.True(notebook.IsOptionsPageActive());
		// One click lowers the music volume to 9 and Return lowers it again to 8. The value is
		// stored in PlayerPrefs as 0.8.
		Click(notebook.musicVolumePrevButton);
		Assert.Equal("9", notebook.curMusicVolumeLabel.text);
		Press(KeyCode.Return);
		Assert.Equal("8", notebook.curMusicVolumeLabel.text);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicVolume"), 3);
		// This first click on slot 2 leaves slot 1 current. Only a click after the save slots page
		// is shown again loads slot 2, and Run(5f) waits for that load to finish.
		Click(notebook.saveSlot2Button);
		Assert.Equal(1, PersistenceManager.CurSaveSlot);
		GUIManager.ShowNotebookSaveSlotsUI();
		Click(notebook.saveSlot2Button);
		Run(5f);
		Assert.Equal(2, PersistenceManager.CurSaveSlot);
		Assert.Equal(42, ConstantsManager.NumOwnedBits);
		GUIManager.ShowNotebookSaveSlotsUI();
		GameObject clear = Notebook().saveSlotsRightPage.transform.Find("clearSaveSlot2Button").gameObject;
		Click(clear);
		Assert.True(GUIManager.IsConfirmUIActive());
		// Return closes the confirm dialog but keeps the slot 2 save; only the confirm button
		// deletes it.
		Press(KeyCode.Return);
		Run(1f);
		Assert.False(GUIManager.IsConfirmUIActive());
		Assert.True(PlayerPrefs.HasKey("SaveSlot2"));
		Click(clear);
		Click(Object.FindObjectOfType<ConfirmUIHandler>().confirmButton);
		Assert.False(PlayerPrefs.HasKey("SaveSlot2"));
	}

	[Fact]
	public void EscapeOpensClosesAndReopensTheNotebook()
	{
		StartingScene();
		Press(KeyCode.Escape);
		Assert.True(GUIManager.IsNotebookUIActive());
		Run(1f);
		Press(KeyCode.Escape);
		Run(1f);
		Assert.False(GUIManager.IsNotebookUIActive());
		Press(KeyCode.Escape);
		Assert.True(GUIManager.IsNotebookUIActive());
	}

	/// <summary>A scene with Vincent's morning start position, the starting scene's contents and Vincent, who keeps his schedule.</summary>
	static GameObject[] VincentScene(string scene)
	{
		GameObject[] vincent = new GameObject[1];
		// The builder runs when the level loads and puts the new Vincent in the array. A caller
		// that keeps the array can therefore see the Vincent made by a later reload.
		Engine.RegisterScene(scene, () => {
			Make<CharacterStartPosition>("Vincent_Morning", new Vector3(5f, 0f, 0f));
			Make<CharacterStartPosition>("Vincent_Noon", new Vector3(15f, 0f, 0f));
			global::StartingScene.Build();
			vincent[0] = Make<ScheduleAffectedAI>("Vincent", new Vector3(40f, 0f, 0f)).gameObject;
			vincent[0].GetComponent<ScheduleAffectedAI>().scheduleName = "Vincent";
		});
		Application.LoadLevel(scene);
		Frames(2);
		return vincent;
	}

	[Fact]
	public void J25_DayClockAndSchedules()
	{
		GameObject vincent = VincentScene("Start")[0];
		Assert.Equal(ConstantsManager.BoxianQuarters.Morning, ConstantsManager.CurBoxianTime);
		Assert.True(vincent.activeSelf);
		// Vincent starts at his morning position, x 5, one unit higher in y.
		Assert.Equal(new Vector3(5f, 1f, 0f), vincent.transform.position);
		vincent = VincentScene("Elsewhere")[0];
		Assert.False(vincent.activeSelf);
	}

	[Fact]
	public void DayClock_NoonSavesReloadsAndPlacesVincent()
	{
		GameObject[] vincent = VincentScene("Start");
		GameObject morning = vincent[0];
		DebugConsole.Execute("setcurtime 0.26");
		Run(3f);
		Assert.Equal(ConstantsManager.BoxianQuarters.Noon, ConstantsManager.CurBoxianTime);
		Assert.StartsWith("3;0.26", PlayerPrefs.GetString("SaveSlot1_Quick"));
		// Reaching noon reloads the scene, so the morning Vincent is destroyed; Unity's overloaded
		// == reports a destroyed object as null.
		Assert.True(morning == null);
		Assert.Equal(new Vector3(15f, 1f, 0f), vincent[0].transform.position);
	}

	[Fact]
	public void DotDotDot_NewTextWithDotsKeepsOnlyTheCycledDots()
	{
		UILabel label = Make<UILabel>("Saving Label");
		label.text = "Saving";
		label.gameObject.AddComponent<UIDotDotDot>();
		Engine.Run(0.5f);
		// The new text already ends in dots. For 60 frames the label must keep its Loading text
		// and never show four dots in a row.
		label.text = "Loading...";
		for (int i = 0; i < 60; i++)
		{
			Engine.Frame();
			Assert.DoesNotContain("....", label.text);
			Assert.StartsWith("Loading", label.text);
		}
	}

	[Fact]
	public void CluePages_SixCluesMakeOnePage()
	{
		StartingScene();
		// Six clues exactly fill one page, so the label reads 1/1 and the next page button is
		// hidden.
		foreach (string clue in new[] { "wobblymk23", "bubblerounds", "grapplerounds", "torchrounds", "knockbackrounds", "gumrounds" })
		{
			ClueManager.FindClue(clue);
		}
		GUIManager.ShowNotebookCluesUI(null);
		NotebookUIHandler notebook = Notebook();
		Assert.Equal("1/1", notebook.curCluePageLabel.text);
		Assert.False(notebook.nextCluePageButton.gameObject.activeSelf);
	}

	class RevealListener : MonoBehaviour
	{
		public int reveals;
		void Revealed() { reveals++; }
	}

	[Fact]
	public void NotebookPages_NotifyTheirCallerWhenRevealed()
	{
		StartingScene();
		Press(KeyCode.Escape);
		Run(1f);
		NotebookUIHandler notebook = Notebook();
		RevealListener listener = Make<RevealListener>("Listener");
		// Each opener is given the listener and the message name Revealed; after each one, the
		// reveal count must have risen by one.
		System.Action[] opens = {
			() => notebook.ShowOptionsUI(listener.gameObject, "Revealed"),
			() => notebook.ShowSaveSlotsUI(listener.gameObject, "Revealed"),
			() => notebook.ShowCluesUI(null, listener.gameObject, "Revealed") };
		for (int i = 0; i < opens.Length; i++)
		{
			notebook.HideUI();
			Run(1f);
			opens[i]();
			Run(1f);
			Assert.Equal(i + 1, listener.reveals);
		}
	}

	[Fact]
	public void SaveSlotsPage_HiddenOnSwitchToOptionsOrClues()
	{
		StartingScene();
		GUIManager.ShowNotebookSaveSlotsUI();
		NotebookUIHandler notebook = Notebook();
		// The save slots right page must be hidden when switching to either the options page or
		// the clues page.
		GUIManager.ShowNotebookOptionsUI();
		Assert.False(notebook.saveSlotsRightPage.gameObject.activeSelf);
		GUIManager.ShowNotebookSaveSlotsUI();
		GUIManager.ShowNotebookCluesUI(null);
		Assert.False(notebook.saveSlotsRightPage.gameObject.activeSelf);
	}
}
