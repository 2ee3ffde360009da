/*
 * A single shared dialog window showing a title, a picture and localised text, with either an OK
 * button or yes and no buttons. Message and YesNoDialog both call Reset before filling the fields,
 * so one call's buttons and callback never carry into the next.
 */
using UnityEngine;

public class GuiDialog : GuiWindow
{
	public string title;
	public string text;
	
	public Texture2D picture;
	public bool okButton;
	
	public bool yesNoButtons;
	
	/// <summary>
	/// Only the yes and no buttons invoke this here, and they call it directly, so YesNoDialog
	/// needs a non-null callback.
	/// </summary>
	public CallbackBool callback;
	
	public static GuiDialog instance;
	
	void Awake ()
	{
		instance = this;
	}
	
	public static void Message (string title, string text, Texture2D picture = null, CallbackBool callback = null)
	{
		Reset();
		instance.title = title;
		instance.text = text;
		instance.picture = picture;
		instance.callback = callback;
		instance.okButton = true;
		instance.Display();
	}
	
	public static void YesNoDialog (string title, string text, Texture2D picture = null, CallbackBool callback = null)
	{
		Reset();
		instance.title = title;
		instance.text = text;
		instance.picture = picture;
		instance.callback = callback;
		instance.yesNoButtons = true;
		instance.Display();
	}
	
	/// <summary>
	/// Title and text are not cleared, because both public entry points overwrite them.
	/// </summary>
	public static void Reset ()
	{
		instance.picture = null;
		instance.okButton = false;
		instance.yesNoButtons = false;
		instance.callback = null;
	}
	
	void OnGUI ()
	{
		Wnd(OnWnd);
	}
	
	void OnWnd (int windowID)
	{
		WndTitle(title);
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(picture);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// The text field is a key that is looked up through Language.
		GUILayout.Label(Language.GetValue(text));
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		if (okButton)
		{
			CloseButton("OK");
		}
		
		if (yesNoButtons)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Gui.instance.agreeButtonTexture, GUILayout.Width(180)))
			{
				// The window closes and a sound plays before the callback runs, so the callback
				// can open another dialog.
				display = false;
				Sound.PlaySound("success");
				callback(true);
			}
			if (GUILayout.Button(Gui.instance.cancelButtonTexture, GUILayout.Width(180)))
			{
				display = false;
				Sound.PlaySound("click");
				callback(false);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
}
