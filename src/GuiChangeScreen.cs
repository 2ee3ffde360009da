/*
 * Shows a screen-covering texture and plays its "switch" animation forward in Show or backward in
 * Hide, then Update disables the texture once playback ends.
 */
using UnityEngine;

public class GuiChangeScreen : MonoBehaviour
{
	public static GuiChangeScreen instance = null;
	public static bool play;
	
	void Awake ()
	{
		instance = this;
	}
	
	void Update ()
	{
		// The play flag limits Update to turning the texture off after a Show or Hide started
		// playback.
		if (!play) return;
		
		if (!animation.isPlaying)
		{
			instance.guiTexture.enabled = false;
			play = false;
		}
	}
	
	public static void Show ()
	{
		instance.guiTexture.enabled = true;
		instance.animation["switch"].time = 0;
		instance.animation["switch"].speed = 1;
		instance.animation.Play("switch");
		play = true;
	}
	
	public static void Hide ()
	{
		instance.guiTexture.enabled = true;
		// Starting at the clip's end with speed -1 plays it in reverse.
		instance.animation["switch"].time = instance.animation["switch"].length;
		instance.animation["switch"].speed = -1;
		instance.animation.Play("switch");
		play = true;

        // Hide also sets the main camera's zoom target, so that camera needs an IsoCameraZoom
        // component.
        Camera.main.GetComponent<IsoCameraZoom>().lerpZoom = 150;
	}
}
