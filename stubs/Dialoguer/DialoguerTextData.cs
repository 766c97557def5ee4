// Replacement for the Dialoguer runtime's text phase data: what onTextPhase hands DialogManager.
public class DialoguerTextData
{
	public readonly string text; // the line, or a marker: "SILENT START", "SILENT BRANCH", "RANDOM BRANCH"
	public readonly string name; // speaker (respondent); empty for the default
	public readonly string questionerName; // questioner; empty for the default
	public readonly string metadata; // never null
	public readonly string[] choices; // null when the phase has no choices

	internal DialoguerTextData(string text, string name, string questionerName, string metadata, string[] choices)
	{
		this.text = text;
		this.name = name;
		this.questionerName = questionerName;
		this.metadata = metadata;
		this.choices = choices;
	}
}
