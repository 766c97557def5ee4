using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host: registers the starting scene and loads it, runs the loop at a fixed 60 frames a
/// second, hands each line of standard input to the debug console and ends at end of input.
/// What the game logs goes to standard output.
/// </summary>
public static class Program
{
	const float FrameTime = 1f / 60f;

	public static void Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = System.Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		StartingScene.Register();
		Application.LoadLevel(ConstantsManager.StartingSceneName);
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; !Application.quitRequested && !lines.IsCompleted; frame++)
		{
			Engine.Frame(FrameTime);
			string typed;
			if (lines.TryTake(out typed)) DebugConsole.Execute(typed);
			int wait = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		Engine.Frame(FrameTime);
		Engine.Quit();
	}
}
