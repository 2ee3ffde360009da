/*
 * Draws the player's level and an experience bar. The bar's width is recalculated only when Player
 * raises ExperienceChangeEvent.
 */
using UnityEngine;

public class GuiExperience : MonoBehaviour
{
	public Rect backgroundRect;
	public Texture2D backgroundTexture;
	
	public Rect playerNameRect;
	public GUIStyle playerNameStyle;
	
	public Rect playerLevelRect;
	public GUIStyle playerLevelStyle;
	
	public Rect playerExperienceRect;
	public GUIStyle playerExperienceStyle;
	
	public static GuiExperience instance;
	public bool display = true;
	private float playerExperienceWidth;
	
	void Awake ()
	{
		instance = this;
		// Keeps the inspector width as the full bar width before any scaling.
		playerExperienceWidth = playerExperienceRect.width;
		Player.ExperienceChangeEvent += OnExperienceChange;
	}
	
	void OnResize ()
	{

	}
	
	void OnGUI ()
	{
		if (!display || !Gui.display) return;
		GUI.DrawTexture(backgroundRect, backgroundTexture);
		// The label is empty; its style draws the bar fill.
		GUI.Label(playerExperienceRect, string.Empty, playerExperienceStyle);
		GUI.Label(playerLevelRect, Player.instance.level.ToString(), playerLevelStyle);
	}
	
	void OnExperienceChange ()
	{
		// For example, a full width of 200 and progress of 0.25 give 50. Any result under 10
		// pixels is raised to 10, so progress of 0.02 gives 4 and then 10.
		playerExperienceRect.width = playerExperienceWidth * PlayerExperience.GetProgress(Player.instance.experience);
		if (playerExperienceRect.width < 10) playerExperienceRect.width = 10;
	}
}
