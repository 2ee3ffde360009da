// The start: builds the scene from data/, runs frames in real time and takes typed input, a line at a time.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game from the command line, where the first argument picks the profile and
/// environment variables may set the prefs file and the asset and table URLs. A background thread
/// queues standard-input lines, so frames keep running while none waits. Each pass runs one queued
/// line or one paced frame, until quit is requested or input ends with the queue empty, then
/// PlayerPrefs are saved.
/// </summary>
public static class Program
{
	public static int Main(string[] args){
		string profile = args.Length > 0 ? args[0] : "player";
		PlayerPrefs.path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json";
		SceneBuilder.assetsURL = Environment.GetEnvironmentVariable("GAME_ASSETS_URL") ?? SceneBuilder.assetsURL;
		SceneBuilder.tablesURL = Environment.GetEnvironmentVariable("GAME_TABLES_URL");
		Driver.realTime = true;
		var lines = new BlockingCollection<string>();
		var reader = new Thread(() => {
			string line;
			while ((line = System.Console.In.ReadLine()) != null){
				lines.Add(line);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		Driver.Start(SceneBuilder.FindData(), profile);
		while (!Engine.quitRequested && !lines.IsCompleted){
			string line;
			if (lines.TryTake(out line)){
				Driver.Exec(line);
			}else{
				Driver.Frame();
			}
		}
		PlayerPrefs.Save();
		return 0;
	}
}
