/*
 * Draws a row of action buttons near the bottom of the screen for the entity that Control
 * currently targets. Display works out which buttons apply from the target's control and state
 * flags and the loaded scene. It stores the result in static fields that OnGUI reads every frame.
 * In confirm mode the row shows agree and cancel buttons that raise ConfirmButtonHandler or
 * CancelButtonHandler. Otherwise it offers a speed-up or the state's action icon, plus move,
 * rotate and pack. Both events need a subscriber before confirm mode is shown, because OnGUI
 * invokes them directly.
 */
using UnityEngine;

public class GuiActions : MonoBehaviour
{
	public static event CallbackVoid ConfirmButtonHandler;
	public static event CallbackVoid CancelButtonHandler;
	public static bool confirmButtons = true;
	public static bool display;
	
	public Rect panelRect;
	
	public GUIStyle buttonStyle;
	
	public Texture2D moveButtonTexture;
	public Texture2D rotateButtonTexture;
	public Texture2D packButtonTexture;
	public Texture2D speedUpButtonTexture;
	
	public static bool moveButton;
	public static bool rotateButton;
	public static bool packButton;
	public static bool disableConfirmButton;
	
	public static GuiActions instance;
	
	void Awake ()
	{
		instance = this;
	}
	
	void OnResize ()
	{
		// Centres the panel horizontally and puts its top 170 pixels above the screen bottom,
		// keeping its size; for example, a screen width of 1280 and a panel width of 400 give x =
		// 440.
		instance.panelRect= new Rect(Screen.width / 2 - instance.panelRect.width / 2, Screen.height - 170, instance.panelRect.width, instance.panelRect.height);
	}
	
	/// <summary>
	/// Display(false) only hides the panel and leaves the button flags as they were. With no
	/// current target, display is set but the flags keep their last values, and OnGUI then hides
	/// the panel because the target is null.
	/// </summary>
	public static void Display (bool visible = true, bool confirm = false)
	{
		display = visible;
		if (!display) return;
		
		if (Control.currentTarget)
		{
			confirmButtons = confirm;
			// Each button starts from the entity's capability and later checks can only switch it
			// off. Outside a player location, move, rotate and pack never appear. Pack is also off
			// for a frozen state or in confirm mode.
			moveButton = Control.currentTargetEntity.control.movable;
			if (!Scenes.loadedSceneType.playerLocation) moveButton = false;
			rotateButton = false;
			if (Control.currentTargetEntity.control.rotations.Length > 0) rotateButton = true;
			if (!Scenes.loadedSceneType.playerLocation) rotateButton = false;
			packButton = Control.currentTargetEntity.control.packable;
			if (Control.currentTargetEntity.state && Control.currentTargetEntity.state.frozen) packButton = false;
			if (confirm) packButton = false;
			if (!Scenes.loadedSceneType.playerLocation) packButton = false;
			display = true;
		}
	}
	
	void OnGUI ()
	{
		// Checked every frame so the panel closes when the target is cleared elsewhere.
		if (Control.currentTarget == null) display = false;
		if (!display || !GuiWindow.CanDisplay()) return;
		
		GUI.skin = Gui.instance.skin;
		
		GUILayout.BeginArea(panelRect);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (confirmButtons)
		{
			if (!disableConfirmButton && GUILayout.Button(Gui.instance.agreeButtonTexture, buttonStyle))
			{
				// Hiding before the handler runs lets the handler reopen the panel through
				// Display.
				display = false;
				ConfirmButtonHandler();
			}
			
			if (GUILayout.Button(Gui.instance.cancelButtonTexture, buttonStyle))
			{
				display = false;
				CancelButtonHandler();
			}
		}
		
		if (!confirmButtons)
		{
			// The speed-up button takes priority over the action icon. It appears only while the
			// selected entity's timer runs and the price is above 1, which means a timer of at
			// least 600.
			if (ControlSelector.currentEntity != null && ControlSelector.currentEntity.state != null && ControlSelector.currentEntity.state.timerOn && GetSpeedUpPrice() > 1)
			{
				if (GUILayout.Button(new GUIContent(GetSpeedUpPrice().ToString(), speedUpButtonTexture), buttonStyle)) OnSpeedUpButton();
			}
			else if (Control.currentTargetEntity.state != null && Control.currentTargetEntity.state.currentState.actionIcon != null)
			{
				if (GUILayout.Button(Control.currentTargetEntity.state.currentState.actionIcon, buttonStyle)) ControlUseTarget.Enable();
			}
		}
		
		// Move and pack are hidden while move mode is active.
		if (moveButton && !ControlMoveTarget.enable && GUILayout.Button(moveButtonTexture, buttonStyle))
		{
			ControlMoveTarget.Enable();
		}
		
		if (rotateButton && GUILayout.Button(rotateButtonTexture, buttonStyle))
		{
			Control.currentTarget.SendMessage("Rotate", SendMessageOptions.DontRequireReceiver);
		}
		
		if (!ControlMoveTarget.enable && packButton && GUILayout.Button(packButtonTexture, buttonStyle))
		{
			Control.currentTarget.SendMessage("Pack", SendMessageOptions.DontRequireReceiver);
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Price is the timer divided by 300 with integer division. For example, a timer of 1000 gives
	/// 3, and any timer under 300 gives 0, which is raised to the minimum of 1.
	/// </summary>
	public static int GetSpeedUpPrice ()
	{
		int price = ControlSelector.instance.currentEntityState.timer / 300;
		if (price == 0) price = 1;
		return price;
	}
	
	public static void OnSpeedUpButton ()
	{
		GuiRequiredItems.instance.OnEntitySpeedUp(GetSpeedUpPrice());
		// Reopens the panel in action mode so the button set is worked out again after the
		// speed-up.
		Display(true, false);
	}
}
