// Replacement for the Dialoguer runtime: loads the game's dialogue data (Resources/Dialogues.txt, format in its first line) and runs its dialogues phase by phase, raising Dialoguer.events.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Dialoguer
{
	const string DataName = "Dialogues"; // Resources/Dialogues.txt

	class Phase
	{
		public string id, kind; // kind: text, message or end
		public string name, questionerName, text, metadata, message;
		public string next; // null ends the dialogue
		public string[] choices, nexts; // text phase with choices: where each choice leads
	}

	class Dialogue
	{
		public string first;
		public Dictionary<string, Phase> phases = new Dictionary<string, Phase>();
	}

	class Session
	{
		public Dialogue dialogue;
		public Phase waiting; // the text phase waiting for ContinueDialogue
	}

	static readonly Dictionary<string, Dialogue> dialogues = new Dictionary<string, Dialogue>();
	static bool shippedLoaded;
	static Session current;

	public static DialoguerEvents events { get; private set; }

	static Dialoguer()
	{
		events = new DialoguerEvents();
		Engine.resetHooks += Reset;
	}

	// A clean engine: no handlers, no running dialogue, dialogues loaded again on the next Initialize.
	static void Reset()
	{
		events = new DialoguerEvents();
		dialogues.Clear();
		shippedLoaded = false;
		current = null;
	}

	/// <summary>Loads the game's dialogue data once; dialogues loaded by LoadDialogues keep precedence.</summary>
	public static void Initialize()
	{
		if(shippedLoaded)
			return;
		shippedLoaded = true;
		TextAsset data = Resources.Load(DataName) as TextAsset;
		if(data == null)
		{
			Debug.LogError("Dialoguer: dialogue data Resources/" + DataName + ".txt not found");
			return;
		}
		Parse(data.text, false);
	}

	/// <summary>Adds dialogues written in the data file's format, replacing any of the same name or number.</summary>
	public static void LoadDialogues(string text)
	{
		Parse(text, true);
	}

	/// <summary>Starts a dialogue found by enum name, else by number; raises onStarted, then runs its phases.</summary>
	public static void StartDialogue(Enum dialogue)
	{
		Dialogue d;
		if(!dialogues.TryGetValue(dialogue.ToString(), out d) && !dialogues.TryGetValue(Convert.ToInt64(dialogue).ToString(), out d))
		{
			Debug.LogWarning("Dialoguer: no dialogue '" + dialogue + "' (" + Convert.ToInt64(dialogue) + ") in the dialogue data");
			return;
		}
		Session s = new Session();
		s.dialogue = d;
		current = s; // a dialogue still running is dropped without events
		events.RaiseStarted();
		Run(s, d.first);
	}

	/// <summary>Leaves the waiting text phase (by its first choice if it has choices).</summary>
	public static void ContinueDialogue()
	{
		ContinueDialogue(0);
	}

	/// <summary>Leaves the waiting text phase by the given choice; a phase without choices ignores it.</summary>
	public static void ContinueDialogue(int choice)
	{
		Session s = current;
		if(s == null || s.waiting == null)
			return;
		Phase p = s.waiting;
		string next = p.next;
		if(p.nexts != null)
		{
			if(choice < 0 || choice >= p.nexts.Length)
			{
				Debug.LogWarning("Dialoguer: choice " + choice + " out of range in phase '" + p.id + "'");
				return;
			}
			next = p.nexts[choice];
		}
		s.waiting = null;
		Run(s, next);
	}

	/// <summary>Ends the running dialogue at once: onInstantlyEnded, then onEnded.</summary>
	public static void EndDialogue()
	{
		if(current == null)
			return;
		current = null;
		events.RaiseInstantlyEnded();
		events.RaiseEnded();
	}

	// Runs phases until a text phase waits or the end; stops if a handler ended or replaced the dialogue.
	static void Run(Session s, string id)
	{
		while(current == s)
		{
			Phase p = id == null ? null : s.dialogue.phases[id];
			if(p == null || p.kind == "end")
			{
				current = null;
				events.RaiseWindowClose();
				events.RaiseEnded();
				return;
			}
			if(p.kind == "text")
			{
				s.waiting = p;
				events.RaiseTextPhase(new DialoguerTextData(p.text, p.name, p.questionerName, p.metadata, p.choices == null ? null : (string[])p.choices.Clone()));
				return;
			}
			events.RaiseMessageEvent(p.message, p.metadata);
			id = p.next;
		}
	}

	static void Parse(string text, bool replace)
	{
		Dictionary<string, Dialogue> read = new Dictionary<string, Dialogue>();
		Dialogue d = null;
		string[] lines = text.Split('\n');
		for(int n = 0; n < lines.Length; n++)
		{
			string line = lines[n].Trim();
			if(line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] f = line.Split('|');
			for(int i = 0; i < f.Length; i++)
				f[i] = f[i].Trim();

			if(f[0] == "dialogue")
			{
				if(f.Length != 2 || f[1].Length == 0)
					throw Bad(n, "expected dialogue|<name or number>");
				long number;
				string key = long.TryParse(f[1], out number) ? number.ToString() : f[1];
				d = new Dialogue();
				read[key] = d;
				continue;
			}
			if(d == null)
				throw Bad(n, "phase before the first dialogue line");
			if(f.Length < 2 || f[0].Length == 0 || f[0] == "end" || d.phases.ContainsKey(f[0]))
				throw Bad(n, "missing, reserved or repeated phase id");

			Phase p = new Phase();
			p.id = f[0];
			p.kind = f[1];
			if(p.kind == "text" && f.Length >= 6)
			{
				p.name = f[2];
				p.questionerName = f[3];
				p.text = f[4];
				p.metadata = f[5];
				if(f.Length > 6 && f[6].Contains("->"))
				{
					p.choices = new string[f.Length - 6];
					p.nexts = new string[f.Length - 6];
					for(int i = 6; i < f.Length; i++)
					{
						int arrow = f[i].LastIndexOf("->");
						if(arrow < 0)
							throw Bad(n, "expected <choice>-><next id>");
						p.choices[i - 6] = f[i].Substring(0, arrow).Trim();
						p.nexts[i - 6] = f[i].Substring(arrow + 2).Trim();
					}
				}
				else if(f.Length == 7)
					p.next = f[6];
				else if(f.Length > 7)
					throw Bad(n, "too many fields");
			}
			else if(p.kind == "message" && (f.Length == 4 || f.Length == 5))
			{
				p.message = f[2];
				p.metadata = f[3];
				if(f.Length == 5)
					p.next = f[4];
			}
			else if(p.kind != "end" || f.Length != 2)
				throw Bad(n, "expected a text, message or end phase");

			if(d.first == null)
				d.first = p.id;
			d.phases.Add(p.id, p);
		}

		foreach(KeyValuePair<string, Dialogue> entry in read)
		{
			foreach(Phase p in entry.Value.phases.Values)
			{
				p.next = Target(entry, p.next);
				if(p.nexts != null)
					for(int i = 0; i < p.nexts.Length; i++)
						p.nexts[i] = Target(entry, p.nexts[i]);
			}
			if(replace || !dialogues.ContainsKey(entry.Key))
				dialogues[entry.Key] = entry.Value;
		}
	}

	// A next id: empty or "end" ends the dialogue (null); any other must name a phase of the dialogue.
	static string Target(KeyValuePair<string, Dialogue> entry, string id)
	{
		if(string.IsNullOrEmpty(id) || id == "end")
			return null;
		if(!entry.Value.phases.ContainsKey(id))
			throw new FormatException("Dialoguer data: dialogue '" + entry.Key + "' has no phase '" + id + "'");
		return id;
	}

	static FormatException Bad(int lineIndex, string what)
	{
		return new FormatException("Dialoguer data line " + (lineIndex + 1) + ": " + what);
	}
}
