// Game code that Dialoguer generates from the game's dialogue data (Resources/Dialogues.txt): one member per dialogue; None and Undefined are negative so no dialogue has them.
public enum DialoguerDialogues
{
	None = -1,
	Undefined = -2,
	Jones_FrankyIsGone = 0
}
