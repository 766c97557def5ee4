using System;
using UnityEngine;

// The host: runs the loop at 60 frames a second and hands each typed line to the debug console.
public static class Program
{
	public static void Main()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Engine.Frame(1f / 60f);
			DebugConsole.Execute(line);
		}
	}
}
