// Replacement for the DebugConsole script: log lines written to standard output with their level, and typed command lines run through the registered commands.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DebugConsole
{
	/// <summary>A console command: args[0] is the command word as typed, the rest its arguments; the returned object is the answer.</summary>
	public delegate object DebugCommand(params string[] args);

	static Dictionary<string, DebugCommand> commands = new Dictionary<string, DebugCommand>();

	static DebugConsole() { Engine.resetHooks += () => commands.Clear(); }

	public static void Log(object message) { Write("", message); }
	public static void LogWarning(object message) { Write("warning: ", message); }
	public static void LogError(object message) { Write("error: ", message); }

	static void Write(string level, object message)
	{
		Console.WriteLine(level + (message == null ? "Null" : message.ToString()));
	}

	/// <summary>Registers (or replaces) a command; command words are matched without regard to case.</summary>
	public static void RegisterCommand(string name, DebugCommand handler)
	{
		commands[name.ToLowerInvariant()] = handler;
	}

	/// <summary>The host's part: runs a typed line (split on spaces, args[0] the command word), prints the answer and returns it (null for an empty line or a null answer).</summary>
	public static string Execute(string line)
	{
		string[] args = (line ?? "").Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (args.Length == 0) return null;
		DebugCommand command;
		string answer;
		if (!commands.TryGetValue(args[0].ToLowerInvariant(), out command))
			answer = "Command '" + args[0] + "' not found.";
		else
		{
			try
			{
				object result = command(args);
				answer = result == null ? null : result.ToString();
			}
			catch (Exception e)
			{
				Engine.exceptions.Add(e);
				answer = "error: command '" + args[0] + "' failed: " + e.Message;
			}
		}
		if (answer != null) Console.WriteLine(answer);
		return answer;
	}
}
