/*
 * Drives the pause notebook, which has three spreads: graphics, sound and input options; save
 * slots; and a paged grid of collected clues. Show* methods play the opening tweens and switch
 * spreads, and HideUI reverses the tweens. While the options spread is open, Update pushes pending
 * values to the labels. Graphics changes stay in display-only fields until they are confirmed and
 * applied, while volume and toggle changes take effect at once and only set a refresh flag. Clue
 * paging and selection keep a page number and a selected slot, map them to a global clue index,
 * and rebuild the grid and detail panel from ClueManager.
 */
using UnityEngine;

public class NotebookUIHandler : MonoBehaviour {

	#region INSPECTOR
	
	public UITweener notebookTween;
	public UITweener notebookSpineTween;
	
	public UIPanel optionsLeftPage;
	public UIPanel optionsRightPage;
	public UIPanel saveSlotsRightPage;
	
	public UIPanel cluesLeftPage;
	public UIPanel cluesRightPage;
	
	public UILabel curQualitySettingLabel;
	public UILabel curResolutionLabel;

	public GameObject qualitySettingPrevButton;
	public GameObject qualitySettingNextButton;
	
	public GameObject resolutionPrevButton;
	public GameObject resolutionNextButton;
	
	public GameObject windowedOffToggle;
	public GameObject windowedOnToggle;
	
	public GameObject applyGraphicsSettingsButton;
	public GameObject cancelGraphicsSettingsButton;
	
	public GameObject optionsToCluesButton;
	
	public UILabel keyboardInputsLabel;
	public GameObject keyboardInputsPanel;
	
	public UILabel gamepadInputsLabel;
	public GameObject gamepadInputsPanel;
	
	public UILabel curSoundVolumeLabel;
	public UILabel curMusicVolumeLabel;
	
	public GameObject soundVolumePrevButton;
	public GameObject soundVolumeNextButton;
	
	public GameObject musicVolumePrevButton;
	public GameObject musicVolumeNextButton;
	
	public GameObject tutorialsOffToggle;
	public GameObject tutorialsOnToggle;
	
	public GameObject buttonPromptsOffToggle;
	public GameObject buttonPromptsOnToggle;
	
	public GameObject saveSlot1Button;
	public GameObject saveSlot2Button;
	public GameObject saveSlot3Button;
	
	public PolaroidUIHandler[] cluePolaroids;

	public UIButton nextCluePageButton;
	public UIButton prevCluePageButton;
	public UILabel curCluePageLabel;
	
	public PolaroidUIHandler selectedCluePolaroid;
	public UILabel selectedClueDetails;
	public UIButton selectedClueAskButton;
	public UILabel selectedClueAskLabel;
	public UIButton selectedClueCancelButton;
	
	public GameObject cluesToOptionsButton;

	#endregion
	#region PRIVATES
	
	/// <summary>
	/// The spine tween begins notebookTweenTime - notebookSpineTweenOverlapTime = 0.7 - 0.5 = 0.2s
	/// after the cover tween starts, and it runs for 0.5s, so both finish together at 0.7s.
	/// </summary>
	private const float notebookTweenTime = 0.7f;
	private const float notebookSpineTweenTime = 0.5f;
	private const float notebookSpineTweenOverlapTime = 0.5f;
	
	/// <summary>
	/// The three curDisplayed fields are pending values shown in the UI. They reach the engine only
	/// in DoApplySettings; before that, GetCurGraphicsSettings can reset them from the live
	/// settings.
	/// </summary>
	private int curDisplayedQualityIndex = 0;
	private int curDisplayedResolutionIndex = 0;
	/// <summary>
	/// True means windowed, the inverse of Screen.fullScreen.
	/// </summary>
	private bool curDisplayedWindowState = false;
	
	/// <summary>
	/// graphicsSettingsDirty controls whether Apply/Cancel are visible, and
	/// shouldUpdateGraphicsSettings requests a single label refresh. Both are read in
	/// UpdateGraphicsSettings.
	/// </summary>
	private bool graphicsSettingsDirty = false;
	private bool otherSettingsDirty = false;
	private bool shouldUpdateGraphicsSettings = false;
	
	/// <summary>
	/// The global clue index is slot + curCluePage * cluePolaroids.Length. A
	/// curSelectedCluePolaroid of -1 means no clue is open in the detail panel.
	/// </summary>
	private int curCluePage = 0;
	private int curSelectedCluePolaroid = -1;
	private const string AskFrankyString = "[ASK FRANKY ABOUT THIS]";
	private const string AskTargetString = "[ASK CIVILIAN ABOUT THIS]";

	/// <summary>
	/// When this is null, clue questions go to the FrankySoul in the scene. Otherwise they go to
	/// this object's ClueDialogSet.
	/// </summary>
	private GameObject curClueQuestionTarget = null;
	#endregion
	#region ALIAS

	/// <summary>
	/// Resets the notebook to a blank state: the displayed graphics values are reloaded from the
	/// engine, the other settings are flagged for refresh, and every page and polaroid is hidden,
	/// so only a later Show* call decides what appears.
	/// </summary>
	public void OnSpawned(){
	
		GetCurGraphicsSettings();
		otherSettingsDirty = true;
		
		optionsLeftPage.gameObject.SetActive(false);
		optionsRightPage.gameObject.SetActive(false);
		
		saveSlotsRightPage.gameObject.SetActive(false);
		
		cluesLeftPage.gameObject.SetActive(false);
		cluesRightPage.gameObject.SetActive(false);
		
		for(int i = 0; i < cluePolaroids.Length; i++){
			cluePolaroids[i].gameObject.SetActive(false);
		}
		
	}
	
	public void OnDespawned(){

	}
	
	#endregion
	//Unity ================================
	#region INIT
	
	void Awake(){
	
	}
	
	void Start(){
	
	}
	
	#endregion
	#region PHYSICS





	#endregion
	#region CONTROLLER INPUT

	/// <summary>
	/// Nothing runs while a confirmation dialog is up, so the menu button cannot close the notebook
	/// underneath it. Settings labels refresh whenever optionsLeftPage is visible, and that
	/// includes the save-slot spread, which shares the left page.
	/// </summary>
	void Update(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		if( InputManager.MenuDown ){
			GUIManager.HideNotebookUI();
		}
		
		if( optionsLeftPage.gameObject.activeInHierarchy ){
			UpdateGraphicsSettings();
			UpdateOtherSettings();
		}
	}
	
	#endregion
	#region TWEENERS
	
	/// <summary>
	/// The cover tween gets no receiver, and only the spine tween, which finishes last, reports
	/// completion. When no receiver is given, the message goes to this object's empty ShowFinished
	/// whatever message name was passed.
	/// </summary>
	private void RevealNotebook(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished"){
		if(notebookTween == null || notebookSpineTween == null) return;
	
		if( notifyWhenFinished == null ){
			notifyWhenFinished = gameObject;
			messageWhenFinished = "ShowFinished";
		}
	
		notebookTween.delay = 0f;
		notebookTween.duration = notebookTweenTime;
		notebookTween.eventReceiver = null;
		notebookTween.PlayForward();
		
		notebookSpineTween.delay = notebookTweenTime - notebookSpineTweenOverlapTime;
		notebookSpineTween.duration = notebookSpineTweenTime;
		notebookSpineTween.eventReceiver = notifyWhenFinished;
		notebookSpineTween.callWhenFinished = messageWhenFinished;
		notebookSpineTween.PlayForward();
	}
	
	#endregion
	#region SHOW UI

	/// <summary>
	/// Focus goes to optionsToCluesButton so a controller has a starting point. The bindings panel
	/// shown follows the current InputManager.IsUsingMouse mode.
	/// </summary>
	public void SwitchToOptionsPage(){
		optionsLeftPage.gameObject.SetActive(true);
		optionsRightPage.gameObject.SetActive(true);
		saveSlotsRightPage.gameObject.SetActive(false);
		
		cluesLeftPage.gameObject.SetActive(false);
		cluesRightPage.gameObject.SetActive(false);
		
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = optionsToCluesButton.gameObject;
		if( InputManager.IsUsingMouse ){
			EnableKeyboardInputs();
		}
		else {
			EnableGamepadInputs();
		}
	}
	
	/// <summary>
	/// Keeps the options left page and swaps only the right page for the save slots, with focus on
	/// the first slot.
	/// </summary>
	public void SwitchToSaveSlotsPage(){
		optionsLeftPage.gameObject.SetActive(true);
		saveSlotsRightPage.gameObject.SetActive(true);
		
		optionsRightPage.gameObject.SetActive(false);
		cluesLeftPage.gameObject.SetActive(false);
		cluesRightPage.gameObject.SetActive(false);
		
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = saveSlot1Button.gameObject;
	}
	
	/// <summary>
	/// Also returns true on the save-slot spread, because that spread keeps optionsLeftPage active.
	/// </summary>
	public bool IsOptionsPageActive(){
		if( optionsLeftPage.gameObject.activeInHierarchy || optionsRightPage.gameObject.activeInHierarchy ){
			return true;
		}
		return false;
	}
	
	public void SwitchToCluesPage(){
		optionsLeftPage.gameObject.SetActive(false);
		optionsRightPage.gameObject.SetActive(false);
		saveSlotsRightPage.gameObject.SetActive(false);
		
		cluesLeftPage.gameObject.SetActive(true);
		cluesRightPage.gameObject.SetActive(true);
		
		UpdateClues();
	}
	
	/// <summary>
	/// Converts a global clue index into a page and a slot by stepping one at a time and wrapping
	/// at cluePolaroids.Length. With 6 polaroids, index 14 gives page 2, slot 2. A negative index
	/// selects slot 0 of page 0.
	/// </summary>
	public void SwitchToSpecificClue(int activeClueIndex){
		optionsLeftPage.gameObject.SetActive(false);
		optionsRightPage.gameObject.SetActive(false);
		
		cluesLeftPage.gameObject.SetActive(true);
		cluesRightPage.gameObject.SetActive(true);
		
		curCluePage = 0;
		curSelectedCluePolaroid = 0;
		
		if( activeClueIndex >= 0 ){
			for(int i = 0; i < activeClueIndex; i++){
				curSelectedCluePolaroid++;
				while(curSelectedCluePolaroid >= cluePolaroids.Length){
					curCluePage++;
					curSelectedCluePolaroid -= cluePolaroids.Length;
				}
			}
		}
		UpdateClues();
	}
	
	public bool IsCluesPageActive(){
		if( cluesLeftPage.gameObject.activeInHierarchy || cluesRightPage.gameObject.activeInHierarchy ){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// From the options or save-slot spread this moves to the clues; otherwise it advances one clue
	/// page, which NextCluePageClicked bounds.
	/// </summary>
	public void NextPage(){
		if( IsOptionsPageActive() ){
			SwitchToCluesPage();
		}
		else {
			NextCluePageClicked();
		}
	}
	
	/// <summary>
	/// Only acts on the clue spread. On page 0 it goes back to options; otherwise it steps back one
	/// clue page.
	/// </summary>
	public void PrevPage(){
		if( IsCluesPageActive() ){
			if( curCluePage == 0 ) {
				SwitchToOptionsPage();
			}
			else {
				PrevCluePageClicked();
			}
		}
	}
	
	/// <summary>
	/// Clearing the question target makes any later clue question go to Franky.
	/// </summary>
	public void ShowOptionsUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished"){
		curClueQuestionTarget = null;

		RevealNotebook(notifyWhenFinished, messageWhenFinished);
		SwitchToOptionsPage();
	}
	
	public void ShowSaveSlotsUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished"){
		curClueQuestionTarget = null;
		
		RevealNotebook(notifyWhenFinished, messageWhenFinished);
		SwitchToSaveSlotsPage();
	}
	
	/// <summary>
	/// openToSpecifiClue of -1 opens the clue grid with nothing selected. Any other value opens the
	/// detail panel on that clue.
	/// </summary>
	public void ShowCluesUI(GameObject clueQuestionTarget, GameObject notifyWhenFinished = null, string messageWhenFinished = "ShowFinished", int openToSpecifiClue= -1){
		curClueQuestionTarget = clueQuestionTarget;
		
		RevealNotebook(notifyWhenFinished, messageWhenFinished);
		if( openToSpecifiClue != -1 ){
			SwitchToSpecificClue(openToSpecifiClue);
		}
		else {
			SwitchToCluesPage();
		}
	}
	
	/// <summary>
	/// Default target of the "ShowFinished" message set up in RevealNotebook. It intentionally does
	/// nothing.
	/// </summary>
	public void ShowFinished(){
	}
	
	#endregion
	#region HIDE UI
	
	/// <summary>
	/// Reverses the opening order: both tweens start at once with no delay, and the longer cover
	/// tween (0.7s) carries the completion message. The selected clue and the question target are
	/// cleared so the next opening starts fresh.
	/// </summary>
	public void HideUI(GameObject notifyWhenFinished = null, string messageWhenFinished = "HideFinished"){
		if(notebookTween == null || notebookSpineTween == null) return;
	
		if( notifyWhenFinished == null ){
			notifyWhenFinished = gameObject;
			messageWhenFinished = "HideFinished";
		}
		
		notebookSpineTween.delay = 0f;
		notebookSpineTween.duration = notebookSpineTweenTime;
		notebookSpineTween.eventReceiver = null;
		notebookSpineTween.PlayReverse();
		
		notebookTween.delay = 0f;
		notebookTween.duration = notebookTweenTime;
		notebookTween.eventReceiver = notifyWhenFinished;
		notebookTween.callWhenFinished = messageWhenFinished;
		notebookTween.PlayReverse();
		
		curClueQuestionTarget = null;
		ClearSelectedClue();
	}
	
	/// <summary>
	/// Default target of the "HideFinished" message set up in HideUI.
	/// </summary>
	public void HideFinished(){
	}
	
	#endregion
	#region OPTIONS
	
	/// <summary>
	/// The activeSelf checks mean the buttons are toggled only when the dirty state changes, not on
	/// every frame.
	/// </summary>
	private void UpdateGraphicsSettings(){
		if( graphicsSettingsDirty ){
			if( ! applyGraphicsSettingsButton.activeSelf ){
				applyGraphicsSettingsButton.SetActive(true);
				cancelGraphicsSettingsButton.SetActive(true);
			}
		}
		else {
			if( applyGraphicsSettingsButton.activeSelf ){
				applyGraphicsSettingsButton.SetActive(false);
				cancelGraphicsSettingsButton.SetActive(false);
			}
		}
		
		if( shouldUpdateGraphicsSettings ){
			// The indices index straight into QualitySettings.names and Screen.resolutions, so
			// they must stay within those arrays. The Prev/Next methods clamp them to those
			// bounds.
			curQualitySettingLabel.text = QualitySettings.names[curDisplayedQualityIndex];
			Resolution resolution = Screen.resolutions[curDisplayedResolutionIndex];
			curResolutionLabel.text = "" + resolution.width + "x" + resolution.height;
			if( curDisplayedWindowState ){
				windowedOnToggle.SetActive(true);
				windowedOffToggle.SetActive(false);
			}
			else {
				windowedOnToggle.SetActive(false);
				windowedOffToggle.SetActive(true);
			}
			shouldUpdateGraphicsSettings = false;
		}
	}	
	
	/// <summary>
	/// If several resolutions match the current screen size, the last one wins. If none match, the
	/// previous index is kept. Afterwards the labels refresh once and Apply/Cancel hide.
	/// </summary>
	private void GetCurGraphicsSettings(){
		curDisplayedQualityIndex = QualitySettings.GetQualityLevel();
		for(int i = 0; i < Screen.resolutions.Length; i++){
			Resolution resolution = Screen.resolutions[i];
			if( resolution.width == Screen.width && resolution.height == Screen.height ){
				curDisplayedResolutionIndex = i;
			}
		}
		curDisplayedWindowState = ! Screen.fullScreen;
		
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = false;
	}		
	
	/// <summary>
	/// Volumes are stored as 0–1 and shown as 0–10. Rounding turns a drifted value such as
	/// 0.70000005 into 7.
	/// </summary>
	private void UpdateOtherSettings(){
		if( otherSettingsDirty ){
			curSoundVolumeLabel.text = "" + Mathf.RoundToInt( SoundManager.SoundsVolume * 10 );
			curMusicVolumeLabel.text = "" + Mathf.RoundToInt( SoundManager.MusicVolume * 10 );
			if( InputManager.ToolTipsEnabled ){
				tutorialsOnToggle.SetActive(true);
				tutorialsOffToggle.SetActive(false);
			}
			else {
				tutorialsOnToggle.SetActive(false);
				tutorialsOffToggle.SetActive(true);
			}
			if( InputManager.ButtonPromptsEnabled ){
				buttonPromptsOnToggle.SetActive(true);
				buttonPromptsOffToggle.SetActive(false);
			}
			else {
				buttonPromptsOnToggle.SetActive(false);
				buttonPromptsOffToggle.SetActive(true);
			}
			
			otherSettingsDirty = false;
		}
	}
	
	public void ResetInputs(){
		InputManager.HasBoundGamepadButtons = false;
		cInput.ResetInputs();
	}
	
	public void StartGamepadBinding(){
		GUIManager.ShowGamepadBindingUI();
		GUIManager.HideNotebookUI();
	}
	
	/// <summary>
	/// The inactive scheme's label is dimmed to half alpha, and the input mode flag is set to match
	/// the panel shown.
	/// </summary>
	public void EnableKeyboardInputs(){
		keyboardInputsLabel.alpha = 1.0f;
		gamepadInputsLabel.alpha = 0.5f;
		keyboardInputsPanel.SetActive(true);
		gamepadInputsPanel.SetActive(false);
		InputManager.IsUsingMouse = true;
	}
	
	public void EnableGamepadInputs(){
		keyboardInputsLabel.alpha = 0.5f;
		gamepadInputsLabel.alpha = 1.0f;
		keyboardInputsPanel.SetActive(false);
		gamepadInputsPanel.SetActive(true);
		InputManager.IsUsingMouse = false;
	}
	
	/// <summary>
	/// The notebook closes before the selected slot's save is loaded. The quick save is cleared
	/// first, so the load uses the slot itself.
	/// </summary>
	public void LoadSaveSlot1(){
		GUIManager.HideNotebookUI();
		
		PersistenceManager.SetSaveSlot(1);
		PersistenceManager.ClearQuickSave();
		PersistenceManager.DelayedLoad(1f);
	}
	
	public void LoadSaveSlot2(){
		GUIManager.HideNotebookUI();
		
		PersistenceManager.SetSaveSlot(2);
		PersistenceManager.ClearQuickSave();
		PersistenceManager.DelayedLoad(1f);
	}
	
	public void LoadSaveSlot3(){
		GUIManager.HideNotebookUI();
		
		PersistenceManager.SetSaveSlot(3);
		PersistenceManager.ClearQuickSave();
		PersistenceManager.DelayedLoad(1f);
	}
	
	/// <summary>
	/// The string must match the method that follows, because the confirmation UI is given this
	/// object and that name.
	/// </summary>
	public void ClearSaveSlot1(){
		GUIManager.ShowConfirmUI(gameObject, "DoClearSaveSlot1", "clear save slot 1?");
	}
	
	/// <summary>
	/// Leaves slot 1 as the current save slot after clearing it.
	/// </summary>
	public void DoClearSaveSlot1(){
		PersistenceManager.SetSaveSlot(1);
		PersistenceManager.ClearSave();
	}
	
	public void ClearSaveSlot2(){
		GUIManager.ShowConfirmUI(gameObject, "DoClearSaveSlot2", "clear save slot 2?");
	}
	
	public void DoClearSaveSlot2(){
		PersistenceManager.SetSaveSlot(2);
		PersistenceManager.ClearSave();
	}
	
	public void ClearSaveSlot3(){
		GUIManager.ShowConfirmUI(gameObject, "DoClearSaveSlot3", "clear save slot 3?");
	}
	
	public void DoClearSaveSlot3(){
		PersistenceManager.SetSaveSlot(3);
		PersistenceManager.ClearSave();
	}
	#endregion
	#region CLUES
	
	/// <summary>
	/// Each grid slot shows the clue at slot + page * length; with 6 polaroids, slot 2 on page 1 is
	/// clue 8. Focus goes to the first visible polaroid, or to the clues-to-options button when the
	/// page is empty. A pending selection is then reopened and takes focus after that.
	/// </summary>
	private void UpdateClues(){
		if( curSelectedCluePolaroid == -1 ){
			ClearSelectedClue();
		}
		bool hasSelected = false;
		for(int i = 0; i < cluePolaroids.Length; i++){
			ClueManager.ClueState curActiveClue = ClueManager.GetActiveClue(i + (curCluePage * cluePolaroids.Length));
			
			if( curActiveClue == null ){
				cluePolaroids[i].gameObject.SetActive(false);
			}
			else {
				cluePolaroids[i].gameObject.SetActive(true);
				cluePolaroids[i].SetPolaroidDetails(curActiveClue.shortDesc, curActiveClue.imageName);
				if( i == 0 ) {
					UICamera.currentScheme = UICamera.ControlScheme.Controller;
					UICamera.selectedObject = cluePolaroids[i].gameObject;
					hasSelected = true;
				}
			}
		}
		if( ! hasSelected ) {
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = cluesToOptionsButton.gameObject;
			hasSelected = true;
		}
		if( curSelectedCluePolaroid != -1 ){
			SelectClue(curSelectedCluePolaroid);
		}
		
		int numClues = ClueManager.GetNumActiveClues();
		// There is always at least one page. With 6 polaroids, 0 or 6 clues give 1 page and 7
		// clues give 2 pages.
		int numPages = Mathf.Max(1, (numClues + cluePolaroids.Length - 1) / cluePolaroids.Length);
		curCluePageLabel.text = "" + (curCluePage + 1) + "/" + numPages;
		if( curCluePage > 0 ){
			prevCluePageButton.gameObject.SetActive(true);
		}
		else {
			prevCluePageButton.gameObject.SetActive(false);
		}
		if( curCluePage < (numPages - 1) ){
			nextCluePageButton.gameObject.SetActive(true);
		}
		else {
			nextCluePageButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Puts back the grid polaroid that SelectClue hid and moves focus to it, then hides the whole
	/// detail panel. The index check keeps the stale or -1 value from indexing out of range.
	/// </summary>
	private void ClearSelectedClue(){
		if( curSelectedCluePolaroid >= 0 && curSelectedCluePolaroid < cluePolaroids.Length ){
			cluePolaroids[curSelectedCluePolaroid].gameObject.SetActive(true);
			cluePolaroids[curSelectedCluePolaroid].ShowUI();
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = cluePolaroids[curSelectedCluePolaroid].gameObject;
		}
		curSelectedCluePolaroid = -1;
		
		selectedCluePolaroid.gameObject.SetActive(false);
		
		selectedClueDetails.gameObject.SetActive(false);
		
		selectedClueAskButton.gameObject.SetActive(false);
		
		selectedClueCancelButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only selects the clue if the slot on the current page holds one; otherwise the panel is
	/// cleared. The grid copy is hidden while its large copy is shown.
	/// </summary>
	private void SelectClue(int polaroidIndex){
		ClueManager.ClueState curActiveClue = ClueManager.GetActiveClue(polaroidIndex + (curCluePage * cluePolaroids.Length));
		if( curActiveClue != null ){
			curSelectedCluePolaroid = polaroidIndex;
			
			cluePolaroids[curSelectedCluePolaroid].gameObject.SetActive(false);
			
			selectedCluePolaroid.gameObject.SetActive(true);
			
			selectedClueDetails.gameObject.SetActive(true);
			selectedCluePolaroid.SetPolaroidDetails(curActiveClue.shortDesc, curActiveClue.imageName);
			
			selectedClueDetails.text = curActiveClue.longDesc;
			// Each extra description is added only when the global flag at the same index in
			// clueDescFlags is nonzero. The two arrays are read in parallel, and each added
			// description is separated by a blank line.
			if( curActiveClue.clueDescs != null ){
				for(int i = 0; i < curActiveClue.clueDescs.Length; i++){
					if( PersistenceManager.GetGlobalFlag(curActiveClue.clueDescFlags[i]) != 0 ){
						selectedClueDetails.text += "\n\n" + curActiveClue.clueDescs[i];
					}
				}
			}

			ClueDialogSet clueSet = null;
			bool isFrankyQuestioning = true;
			if( curClueQuestionTarget == null ){
				isFrankyQuestioning = true;
				FrankySoul frankySoul = GameObject.FindObjectOfType<FrankySoul>();
				if( frankySoul != null ) {
					clueSet = frankySoul.gameObject.GetComponent<ClueDialogSet>();
				}
			}
			else {
				isFrankyQuestioning = false;
				clueSet = curClueQuestionTarget.GetComponent<ClueDialogSet>();
			}
			
			// The ask button appears only when the person being asked has dialog for this clue.
			// Its label says whether that person is Franky or the current target.
			if( clueSet == null || ! clueSet.HasClueDialog(curActiveClue.clueName) ) {
				selectedClueAskButton.gameObject.SetActive(false);
			}
			else if( isFrankyQuestioning ){
				selectedClueAskButton.gameObject.SetActive(true);
				selectedClueAskLabel.text = AskFrankyString;
			}
			else {
				selectedClueAskButton.gameObject.SetActive(true);
				selectedClueAskLabel.text = AskTargetString;
			}
			
			selectedClueCancelButton.gameObject.SetActive(true);

			// Focus prefers the ask button and falls back to cancel, so a controller always lands
			// on a visible button.
			if( selectedClueAskButton.gameObject.activeSelf ){	
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = selectedClueAskButton.gameObject;	
			}
			else {
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = selectedClueCancelButton.gameObject;	
			}
		}
		else {
			ClearSelectedClue();
		}
	}
	
	/// <summary>
	/// The page count uses the same ceiling formula as UpdateClues, so the last reachable page
	/// index is numPages - 1.
	/// </summary>
	public void NextCluePageClicked(){
		int numClues = ClueManager.GetNumActiveClues();
		int numPages = Mathf.Max(1, (numClues + cluePolaroids.Length - 1) / cluePolaroids.Length);
	
		if( curCluePage >= ( numPages - 1 ) ){
			return;
		}

		curCluePage++;
		UpdateClues();
	}
	
	public void PrevCluePageClicked(){
		if( curCluePage < 0 ){
			return;
		}
	
		curCluePage--;
		UpdateClues();
	}
	
	/// <summary>
	/// Any open selection is closed first. The clicked polaroid is then matched by reference to
	/// find its slot, and if it matches no slot nothing is reopened.
	/// </summary>
	public void ClueClicked(PolaroidUIHandler clueClicked){
		if( cluePolaroids == null ) return;
	
		ClearSelectedClue();
		//find the polaroid clicked
		for( int i = 0; i < cluePolaroids.Length; i++ ) {
			if( cluePolaroids[i] == clueClicked ){
				SelectClue(i);
				return;
			}
		}
	}
	
	/// <summary>
	/// Repeats the lookup from SelectClue and returns quietly at each missing piece. The current
	/// dialog is cancelled and the notebook hidden before the clue dialog starts with the player's
	/// object.
	/// </summary>
	public void AskAboutClueClicked(){
		if( curSelectedCluePolaroid < 0 ) {
			return;
		}
		ClueManager.ClueState curActiveClue = ClueManager.GetActiveClue(curSelectedCluePolaroid + (curCluePage * cluePolaroids.Length));
			
		if( curActiveClue != null ){
			ClueDialogSet clueSet = null;
			if( curClueQuestionTarget == null ){
				FrankySoul frankySoul = GameObject.FindObjectOfType<FrankySoul>();
				if( frankySoul == null ) {
					return;
				}
				clueSet = frankySoul.gameObject.GetComponent<ClueDialogSet>();
				if( clueSet == null ) {
					return;
				}
			}
			else {
				clueSet = curClueQuestionTarget.gameObject.GetComponent<ClueDialogSet>();
				if( clueSet == null ) {
					return;
				}
			}
			
			if( ! clueSet.HasClueDialog(curActiveClue.clueName) ) {
				return;
			}
			
			DialogManager.CancelDialog();
			GUIManager.HideNotebookUI();
			clueSet.ActivateClueDialog(PersistenceManager.PlayerSoul.gameObject, curActiveClue.clueName);
		}
	}

	public void CancelClueClicked(){
		ClearSelectedClue();
	}
	

	#endregion
	#region QUIT

	/// <summary>
	/// Returns controller focus to a known button. The quit and apply confirmations name this
	/// method by string.
	/// </summary>
	public void DoResetGamepadFocus(){
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.selectedObject = cluesToOptionsButton.gameObject;
	}

	/// <summary>
	/// Ignored while a confirmation is already open, so two prompts cannot stack.
	/// </summary>
	public void QuitToDesktop(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		GUIManager.ShowConfirmUI(gameObject, "DoQuitToDesktop", "quit to desktop?", "DoResetGamepadFocus");
	}
	
	public void DoQuitToDesktop(){
		Application.Quit();
	}
	
	public void QuitToTitle(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		GUIManager.ShowConfirmUI(gameObject, "DoQuitToTitleScreen", "quit to title screen?", "DoResetGamepadFocus");
	}
	
	/// <summary>
	/// Loads the scene by its name, so the string must match the title scene's name.
	/// </summary>
	public void DoQuitToTitleScreen(){
		Application.LoadLevel("Title Screen");
	}
	#endregion
	#region GRAPHICS
	
	/// <summary>
	/// These handlers only change the displayed values, clamped to the valid index range. The flags
	/// make UpdateGraphicsSettings refresh the labels and show Apply/Cancel.
	/// </summary>
	public void PrevQualitySetting(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		if( curDisplayedQualityIndex > 0 ){
			curDisplayedQualityIndex--;
		}
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = true;
	}
	
	public void NextQualitySetting(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		if( curDisplayedQualityIndex < QualitySettings.names.Length - 1 ){
			curDisplayedQualityIndex++;
		}
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = true;
	}		
	
	public void PrevResolution(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		if( curDisplayedResolutionIndex > 0 ){
			curDisplayedResolutionIndex--;
		}
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = true;
	}	
	
	public void NextResolution(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		if( curDisplayedResolutionIndex < Screen.resolutions.Length - 1 ){
			curDisplayedResolutionIndex++;
		}
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = true;
	}	
	
	public void ToggleWindowedMode(){
		if( GUIManager.IsConfirmUIActive() ) return;
		
		curDisplayedWindowState = ! curDisplayedWindowState;
		shouldUpdateGraphicsSettings = true;
		graphicsSettingsDirty = true;
	}
	
	/// <summary>
	/// Discards pending changes by reloading the displayed values from the live engine settings.
	/// </summary>
	public void CancelSettings(){
		GetCurGraphicsSettings();
	}
	
	public void ApplySettings() {
		GUIManager.ShowConfirmUI(gameObject, "DoApplySettings", "apply these settings?", "DoResetGamepadFocus");
	}
	
	/// <summary>
	/// The quality level is applied before PerformanceManager updates for it. The resolution call
	/// takes fullscreen as the inverse of the windowed flag. The labels already show these values,
	/// so both flags are cleared without a refresh.
	/// </summary>
	public void DoApplySettings(){
		QualitySettings.SetQualityLevel(curDisplayedQualityIndex);
		PerformanceManager.UpdateForQualitySetting();
		Resolution resolution = Screen.resolutions[curDisplayedResolutionIndex];
		Screen.SetResolution(resolution.width, resolution.height, ! curDisplayedWindowState );
		
		shouldUpdateGraphicsSettings = false;
		graphicsSettingsDirty = false;
	}
	
	#endregion
	#region SOUND
	
	/// <summary>
	/// Volume moves in steps of 0.1 and is clamped to the 0–1 range. The refresh flag is set even
	/// at a limit, which only redraws the labels.
	/// </summary>
	public void PrevSoundVolume(){
		if( SoundManager.SoundsVolume > 0f ){
			SoundManager.SoundsVolume -= 0.1f;
			if( SoundManager.SoundsVolume < 0f ){
				SoundManager.SoundsVolume = 0f;
			}
		}
		otherSettingsDirty = true;
	}
	
	public void NextSoundVolume(){
		if( SoundManager.SoundsVolume < 1f ){
			SoundManager.SoundsVolume += 0.1f;
			if( SoundManager.SoundsVolume > 1f ){
				SoundManager.SoundsVolume = 1f;
			}
		}
		otherSettingsDirty = true;
	}
	
	public void PrevMusicVolume(){
		if( SoundManager.MusicVolume > 0f ){
			SoundManager.MusicVolume -= 0.1f;
			if( SoundManager.MusicVolume < 0f ){
				SoundManager.MusicVolume = 0f;
			}
		}
		otherSettingsDirty = true;
	}
	
	public void NextMusicVolume(){
		if( SoundManager.MusicVolume < 1f ){
			SoundManager.MusicVolume += 0.1f;
			if( SoundManager.MusicVolume > 1f ){
				SoundManager.MusicVolume = 1f;
			}
		}
		otherSettingsDirty = true;
	}
	
	/// <summary>
	/// These toggles take effect at once; the flag only redraws the on/off toggles.
	/// </summary>
	public void ToggleTutorials() {
		InputManager.ToolTipsEnabled = ! InputManager.ToolTipsEnabled;
		otherSettingsDirty = true;
	}
	
	public void ToggleButtonPrompts() {
		InputManager.ButtonPromptsEnabled = ! InputManager.ButtonPromptsEnabled;
		otherSettingsDirty = true;
	}
	#endregion
}
