/*
 * Keeps an in-memory text log and sends typed commands as messages to scene objects.
 */
using UnityEngine;

public class Console : MonoBehaviour {

	// current instance
	public static Console instance;
	
	// console log
	static string log = string.Empty;
	
	public void Awake () {
		instance = this;
	}
	
	/// <summary>
	/// Unless hidetime is set, Time.time is prefixed, cut to six characters; entries are separated
	/// by newlines.
	/// </summary>
	public static void Log (string msg, bool hidetime = false) {
		if (!hidetime) {
			string t = Time.time.ToString ();
			if (t.Length > 6)
				t = t.Substring (0, 6);
			msg = t + " " + msg;
		}
		
		if (log != string.Empty)
			log += "\n";	
		// add message to log
		log += msg;
	}
	
	public static string GetLog () {
		return log;
	}
	
	public static void Error (string msg, bool fatal = false) {
		msg = "Error: " + msg;
		// Errors go both to the in-memory log and to the Unity console.
		Log (msg); // add to log	
		Debug.Log (msg); // print error
	}
	
	public static void Exec (string msg) {				
		Log ("> " + msg);
		
		// Example: "Give sword,3" sends "ConsoleGive" with ["sword","3"]. With no argument the
		// array is null, and any word after the second is ignored.
		string[] args = msg.Split (' ');
		string func = "Console" + args[0];
		string[] argsList = null;
		if (args.Length > 1) {
			argsList = args[1].Split (',');
		}
		BroadcastToAll (func, argsList);
	}
	
	public static void BroadcastToAll (string functionName, object ArgsList) {
		var gameObjets = FindObjectsOfType (typeof (GameObject)) as GameObject[];
		foreach (GameObject go in gameObjets) {
			// Only root objects are messaged because BroadcastMessage already reaches their
			// children, so each object gets the call once.
			if (go && go.transform.parent == null) {
				go.BroadcastMessage (functionName, ArgsList, SendMessageOptions.DontRequireReceiver);
				
			}
		}
	}
}
