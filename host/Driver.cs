// The host's input: plays Unity's part for the typed commands (press, tap, drag, key, wait, screen, console lines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Driver
{
	/// <summary>Where command output and the game's log lines go.</summary>
	public static TextWriter output = System.Console.Out;
	/// <summary>When true, frames are paced at 50 a second of real time.</summary>
	public static bool realTime;
	static int printedLog;
	static DateTime nextFrame = DateTime.UtcNow;

	/// <summary>Builds the scene from the data folder and runs frames until the game has started.</summary>
	public static void Start(string dataDir, string profileName = "player"){
		Engine.Reset();
		printedLog = Console.GetLog().Length;
		SceneBuilder.dataDir = dataDir;
		SceneBuilder.profileName = profileName;
		Engine.sceneBuilder = SceneBuilder.Build;
		SceneBuilder.Build();
		WaitUntilStarted();
	}

	/// <summary>Runs frames until the GUI shows and control is on (or ten seconds have passed).</summary>
	public static void WaitUntilStarted(){
		for (int i = 0; i < 500 && !(Gui.display && Control.enableControl); i++){
			Frame();
		}
	}

	public static void Frame(){
		if (realTime){
			var wait = nextFrame - DateTime.UtcNow;
			if (wait > TimeSpan.Zero){
				System.Threading.Thread.Sleep(wait);
			}
			nextFrame = DateTime.UtcNow.AddSeconds(Time.deltaTime);
		}
		Engine.Frame();
		string log = Console.GetLog();
		if (log.Length < printedLog){
			printedLog = 0;
		}
		if (log.Length > printedLog){
			string fresh = log.Substring(printedLog).TrimStart('\n');
			if (fresh != string.Empty){
				output.WriteLine(fresh);
			}
			printedLog = log.Length;
		}
	}

	public static void Wait(float seconds){
		int frames = Mathf.CeilToInt(seconds / Time.deltaTime);
		for (int i = 0; i < frames && !Engine.quitRequested; i++){
			Frame();
		}
	}

	/// <summary>Runs one typed line.</summary>
	public static void Exec(string line){
		line = line.Trim();
		if (line == string.Empty){
			return;
		}
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0]){
			case "press":
				int n = SplitCount(ref rest);
				GUI.QueuePress(rest, n);
				Frame();
				break;
			case "tap":
				Vector3 point;
				if (Ground(words, out point)){
					Tap(point);
				}else{
					int nth = SplitCount(ref rest);
					var target = FindObject(rest, nth);
					if (target == null){
						output.WriteLine("tap: no active object " + rest);
					}else{
						Tap(Centre(target));
					}
				}
				break;
			case "drag":
				Vector3 to;
				if (Ground(words, out to)){
					Drag(to);
				}else{
					output.WriteLine("drag: give X Z");
				}
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key)){
					Input.PressKey(key);
					Frame();
				}else{
					output.WriteLine("key: unknown key " + rest);
				}
				break;
			case "wait":
				float seconds;
				if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)){
					Wait(seconds);
				}
				break;
			case "screen":
				output.WriteLine(GUI.Describe());
				break;
			default:
				Console.Exec(line);
				Frame();
				break;
		}
	}

	static int SplitCount(ref string rest){
		int space = rest.LastIndexOf(' ');
		int n;
		if (space > 0 && int.TryParse(rest.Substring(space + 1), out n)){
			rest = rest.Substring(0, space);
			return n;
		}
		return 1;
	}

	static bool Ground(string[] words, out Vector3 point){
		float x, z;
		point = Vector3.zero;
		if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z)){
			point = new Vector3(x, 0, z);
			return true;
		}
		return false;
	}

	/// <summary>The Nth (from 1) active scene object of that name, in creation order.</summary>
	public static GameObject FindObject(string name, int n = 1){
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))){
			if (go.name == name && --n == 0){
				return go;
			}
		}
		return null;
	}

	static Vector3 Centre(GameObject target){
		var box = target.GetComponent<BoxCollider>();
		if (box != null){
			return target.transform.position + Vector3.Scale(box.center, target.transform.lossyScale);
		}
		return target.transform.position;
	}

	/// <summary>Mouse down for a frame at the world point's place on the screen, then up.</summary>
	public static void Tap(Vector3 world){
		var screen = Camera.main.WorldToScreenPoint(world);
		Input.SetMouse(screen, true);
		Frame();
		Input.SetMouse(screen, false);
		Frame();
	}

	/// <summary>Holds the mouse from where it is and moves it to the ground point over ten frames, then lets go.</summary>
	public static void Drag(Vector3 world){
		var from = Input.mousePosition;
		for (int i = 0; i <= 10; i++){
			Input.SetMouse(Vector3.Lerp(from, Camera.main.WorldToScreenPoint(world), i / 10f), true);
			Frame();
		}
		Input.SetMouse(Camera.main.WorldToScreenPoint(world), false);
		Frame();
	}
}
