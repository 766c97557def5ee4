// Replacement for the Dialoguer runtime's events: the handlers DialogManager hooks, raised by Dialoguer as a dialogue runs.
public class DialoguerEvents
{
	public delegate void StartedHandler();
	public delegate void EndedHandler();
	public delegate void SuddenlyEndedHandler();
	public delegate void TextPhaseHandler(DialoguerTextData data);
	public delegate void WindowCloseHandler();
	public delegate void MessageEventHandler(string message, string metadata);

	public event StartedHandler onStarted;
	public event EndedHandler onEnded;
	public event SuddenlyEndedHandler onInstantlyEnded;
	public event TextPhaseHandler onTextPhase;
	public event WindowCloseHandler onWindowClose;
	public event MessageEventHandler onMessageEvent;

	internal void RaiseStarted() { if(onStarted != null) onStarted(); }
	internal void RaiseEnded() { if(onEnded != null) onEnded(); }
	internal void RaiseInstantlyEnded() { if(onInstantlyEnded != null) onInstantlyEnded(); }
	internal void RaiseTextPhase(DialoguerTextData data) { if(onTextPhase != null) onTextPhase(data); }
	internal void RaiseWindowClose() { if(onWindowClose != null) onWindowClose(); }
	internal void RaiseMessageEvent(string message, string metadata) { if(onMessageEvent != null) onMessageEvent(message, metadata); }
}
