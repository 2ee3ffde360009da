/*
 * Base class for modal IMGUI windows. A subclass calls Wnd from OnGUI with its window function;
 * Wnd draws a full-screen modal background, plays the window sound on the first frame shown and
 * lays out the window under its own id. OnResize recomputes position and size from the rect stored
 * at Start, and the animated show and hide slide the window in from above and out below. A delayed
 * display waits until CanDisplay reports no other window, character action or item drop.
 */
using UnityEngine;
using System.Collections;

/**
 * GUI Window control.
 */
public class GuiWindow : MonoBehaviour
{
	public bool display = false;
	public Texture2D wndIcon;
	public Rect wndRect;
	public bool centerizeX = true;  // Horizontal position of window
	public bool centerizeY = true;  // Vertical position of window
	public bool maximizeWidth = false;
	public bool maximizeHeight = false;
	public int screenBorder = 20;  // Only for maximized window
	public int verticalShift = 0;  // Sub-vertical position of window

	[System.NonSerialized] public bool animatedShow = false;
	[System.NonSerialized] public Rect defaultWndRect;
	/// <summary>
	/// Assigned from a shared static counter starting at 10000, so each window started gets its own
	/// GUILayout.Window id.
	/// </summary>
	[System.NonSerialized] public int wndId;

	/// <summary>
	/// Stays true while the window is hidden, so the first frame it is drawn again plays the sound
	/// once.
	/// </summary>
	private bool displayEvent = true;

	public static int nextWndId = 10000;

	private void Start()
	{
		defaultWndRect = wndRect;
		wndId = nextWndId;
		nextWndId ++;
	}

	public void OnResize()
	{
		// Starts from the stored rect each time, so repeated resizes do not compound.
		wndRect = defaultWndRect;

		if(centerizeX)
		{
			// Centered horizontally: an 800 px screen and a 400 px window give x 200.
			wndRect.x = Screen.width / 2 - wndRect.width / 2;
		}
		if(centerizeY)
		{
			wndRect.y = Screen.height / 2 - wndRect.height / 2 + verticalShift;
		}
		if(maximizeWidth)
		{
			// Maximizing overrides centering: with a border of 20 on a 1280 px screen, the window
			// is 1240 wide at x 20.
			wndRect.width = Screen.width - screenBorder * 2;
			wndRect.x = screenBorder;
		}
		if(maximizeHeight)
		{
			wndRect.height = Screen.height - screenBorder * 2;
			wndRect.y = screenBorder;
		}
	}

	public IEnumerator AnimatedShow(float timer = .1f)
	{
		animatedShow = true;

		// Displayed on next tick
		yield return new WaitForSeconds(timer);

		OnResize();
		display = true;
		// The window starts two heights above the top and slides down at 2000 px per second,
		// clamped so it stops exactly at its resized position.
		float y = -wndRect.height * 2;
		float targetY = wndRect.y;
		while(y < targetY)
		{
			y += Time.deltaTime * 2000;
			if(y > targetY) y = targetY;
			wndRect = new Rect(wndRect.x, y, wndRect.width, wndRect.height);
			yield return new WaitForEndOfFrame();
		}

		animatedShow = false;
	}

	public IEnumerator AnimatedHide()
	{
		float y = wndRect.y;
		// Slides down at 5000 px per second until it is past the bottom edge, then hides; the
		// moved rect stays until the next OnResize.
		while(y < Screen.height)
		{
			y += Time.deltaTime * 5000;
			wndRect = new Rect(wndRect.x, y, wndRect.width, wndRect.height);
			yield return new WaitForEndOfFrame();
		}

		display = false;
	}

	public void Display(bool show = true, float delay = 0)
	{
		if(! show)
		{
			display = false;
			return;
		}

		// A zero delay shows the window at once without checking CanDisplay; any other delay waits
		// and then also waits for CanDisplay.
		if(delay == 0)
		{
			display = true;
		}
		else
		{
			StartCoroutine(DelayedDisplay(delay));
		}
	}

	public IEnumerator DelayedDisplay(float delay = 1)
	{
		yield return new WaitForSeconds(delay);
		while( ! CanDisplay())
		{
			yield return new WaitForEndOfFrame();
		}

		display = true;
	}

	public static bool CanDisplay()
	{
		// Gui.isActive is set by WndTitle whenever a window draws its title, so another open
		// window blocks delayed displays and autosaves.
		if(Gui.isActive || PlayerCharacterControl.instance.currentAction != "" || GameDrop.dropedItems > 0)
		{
			return false;
		}
		return true;
	}

	public void OnDisplay()
	{
		Sound.PlaySound("window");
	}

	public void Wnd(GUI.WindowFunction wndFunction, bool modalClose = true, bool changeSkin = true)
	{
		if( ! display)
		{
			displayEvent = true;
			return;
		}

		if(displayEvent)
		{
			OnDisplay();
			displayEvent = false;
		}

		if(changeSkin) GUI.skin = Gui.instance.skin;

		ModalBackground(modalClose);
		// GUILayout.Window returns the rect after layout and dragging, so it is stored back for
		// the next frame.
		wndRect = GUILayout.Window(wndId, wndRect, wndFunction, "");
	}

	public void WndTitle(string languageTitleId)
	{
		GUILayout.Label(new GUIContent(Language.GetValue(languageTitleId), wndIcon), Gui.wndTitleStyle);
		Gui.isActive = true;
	}

	public void ModalBackground(bool close = false)
	{
		// The full-screen button sits under the window and takes clicks that would reach the
		// scene; with close set, a click on it hides the window.
		if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height), "", Gui.modalBackgroundStyle))
		{
			// Disable window
			if(close)
			{
				display = false;
			}
		}
	}

	public void CloseButton(string languageTextId = "OK")
	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		if(GUILayout.Button(Language.GetValue(languageTextId), GUILayout.Width(200), GUILayout.Height(50)))
		{
			Sound.PlaySound("click");
			display = false;
		}

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
}
