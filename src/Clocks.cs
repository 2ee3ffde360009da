/*
 * Keeps a wall clock in whole seconds, refreshed every frame, and formats the time left until a
 * target second as localized text.
 */
using UnityEngine;
using System;

public class Clocks : MonoBehaviour {

	// current time (seconds)
	public static long time;
	
	void Update () {
		time = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
	}
	
	public static string ConvertTime (long timer) {
		// Measured against the clock from the last Update. Example: 3725 seconds gives 62 minutes
		// and 5 seconds, then 1 hour and 2 minutes, shown as hours and minutes only.
		float seconds = timer - time;
		float minutes = Mathf.Floor(seconds/60);
		seconds = Mathf.RoundToInt(seconds%60);
		float houres = Mathf.Floor (minutes/60);
		if (houres>0) {
			minutes = Mathf.RoundToInt(minutes%60);
		}
		
		string houresString = Language.GetValue("HOURES", houres.ToString());
		string minutesString = Language.GetValue("MINUTES", minutes.ToString());
		string secondsString = Language.GetValue("SECONDS", seconds.ToString());		
				
		string t = secondsString;
		if (houres > 0)
			t = houresString + " " + minutesString;
		else if (minutes > 0)
			t = minutesString + " " + secondsString;
		return t;
	}
}
