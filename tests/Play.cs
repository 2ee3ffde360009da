// Test helper: starts the game the way the host does, on the data in data/, with PlayerPrefs in a temporary file,
// and plays typed input. Static state of the scripts is put back as it was before the first game of the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	static List<KeyValuePair<FieldInfo, object>> initialStatics;
	public readonly StringWriter output = new StringWriter();
	public readonly string prefsPath;

	Play(string prefsPath){
		this.prefsPath = prefsPath;
	}

	/// <summary>A new game with no profile, or one over the PlayerPrefs file of an earlier game.</summary>
	public static Play Start(string prefsPath = null){
		RestoreStatics();
		var play = new Play(prefsPath ?? Path.GetTempFileName());
		if (prefsPath == null){
			File.Delete(play.prefsPath);
		}
		PlayerPrefs.path = play.prefsPath;
		PlayerPrefs.Load();
		Driver.output = play.output;
		Driver.realTime = false;
		Driver.Start(SceneBuilder.FindData());
		return play;
	}

	/// <summary>Plays typed lines, as the host reads them.</summary>
	public Play Do(params string[] lines){
		foreach (var line in lines){
			Driver.Exec(line);
		}
		return this;
	}

	public string Screen(){
		return GUI.Describe();
	}

	public string Log(){
		return Console.GetLog();
	}

	public static int Count(string item){
		var playerItem = PlayerItems.GetItem(item);
		return playerItem == null ? 0 : playerItem.count;
	}

	public static GameObject Find(string name, int n = 1){
		return Driver.FindObject(name, n);
	}

	static void RestoreStatics(){
		var types = typeof(Game).Assembly.GetTypes();
		if (initialStatics == null){
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (var type in types){
				if (type.IsGenericTypeDefinition){
					continue;
				}
				foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)){
					if (!field.IsLiteral && !field.IsInitOnly){
						initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
					}
				}
			}
		}
		foreach (var pair in initialStatics){
			pair.Key.SetValue(null, pair.Value);
		}
		Input.Reset();
	}
}
