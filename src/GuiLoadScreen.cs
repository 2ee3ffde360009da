/*
 * Full-screen load screen. Display switches the component on or off through the static instance,
 * and while it is enabled OnGUI draws a stretched background, the load image fitted to the screen,
 * and a logo centred horizontally.
 */
using UnityEngine;

public class GuiLoadScreen : MonoBehaviour {
	public Texture2D background;
	public Texture2D loadScreen;
	public Texture2D logo;
	public Rect logoRect;
	
	public GUIStyle statusStyle;

	public static GuiLoadScreen instance;

	void Awake() {
		instance = this;
	}

	void Start () {
	}

	/// <summary>
	/// Relies on Awake having set instance; since Unity calls OnGUI only on enabled behaviours,
	/// Display(false) stops all drawing.
	/// </summary>
	public static void Display (bool display = true) {
		instance.enabled = display;
	}

	void OnGUI() {
		GUI.DrawTexture (new Rect(0,0,Screen.width,Screen.height),background);
	
		GUI.DrawTexture (new Rect(0,0,Screen.width,Screen.height),loadScreen,ScaleMode.ScaleToFit);
		
		// Only the y, width and height of logoRect are used, and x is recomputed to centre the
		// logo; a screen 1024 wide with a logo width of 200 gives x 412.
		GUI.DrawTexture (new Rect(Screen.width/2-logoRect.width/2,logoRect.y,logoRect.width,logoRect.height),logo,ScaleMode.ScaleToFit);

	}

	public void SetStatus (string newStatus) {
	}
}
