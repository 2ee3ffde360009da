/*
 * Holds GUI styles taken from the skin, plus static flags that other scripts read. isActive is
 * cleared in every LateUpdate, so it only keeps what was set after that point and before Control's
 * next Update reads it.
 */
using UnityEngine;

public class Gui : MonoBehaviour {
	public GUISkin skin;
	public Texture2D agreeButtonTexture;
	public Texture2D cancelButtonTexture;
	
	public static GUIStyle boxStyle = null;
	public static GUIStyle wndTitleStyle;
	public static GUIStyle modalBackgroundStyle;
	private Vector2 lastScreenSize;
	
	public static bool isActive;
	
	public static Gui instance;

	public static bool display = false;

	void Awake() {
		instance = this;
		
		boxStyle = skin.GetStyle("Box");
		wndTitleStyle = skin.GetStyle("Window Title");
		modalBackgroundStyle = skin.GetStyle("Modal Background");
	}

	public static void Display(bool newDisplay = true) {
		display = newDisplay;
	}
	
	void LateUpdate () {
		CheckScreenResized();

		isActive = false;
	}

	void CheckScreenResized() {
		if (lastScreenSize.x != Screen.width || lastScreenSize.y != Screen.height) {
			// lastScreenSize starts at zero, so OnResize is also sent on the first frame; the
			// message goes to this object and its children.
			BroadcastMessage("OnResize");
		}
		
		lastScreenSize.x = Screen.width;
		lastScreenSize.y = Screen.height;
	}	
}
