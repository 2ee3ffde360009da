/*
 * Holds the experience, level, payments and last scene of the current profile as a singleton. It
 * also moves them to and from serializedProfile as JSON for Profile. Level is always derived from
 * experience by PlayerExperience.GetLevel, and UpdateLevel raises the change events.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
	public String profile = "player";
	public String serializedProfile = string.Empty;
	
	public int experience;
	public int level;
	public int payments;
	public string lastScene;
	
	public static PlayerHandler ExperienceChangeEvent; 
	public static PlayerHandler LevelUpEvent;

	public static Player instance;

	public void Awake()
	{
		instance = this;
	}
	
	public static int GetLevel()
	{
		return instance.level;
	}
	
	public static void UpdateLevel()
	{
		int prev = instance.level;
		instance.level = PlayerExperience.GetLevel(instance.experience);
		// ExperienceChangeEvent fires on every update. LevelUpEvent fires only when the recomputed
		// level is higher than the level before.
		ExperienceChangeEvent();
		if (prev < instance.level) {
			LevelUpEvent();
		}
	}
	
	public static void AddExperience(int amount)
	{
		instance.experience += amount;
		UpdateLevel();
	}
	
	public static void Unserialize()
	{
		JSONObject serializedPlayer = new JSONObject(instance.serializedProfile);
		// experience, level and scene must be present. When payments is missing, the current value
		// is kept.
		instance.experience = (int)serializedPlayer.GetField("experience").n;
		instance.level = (int)serializedPlayer.GetField("level").n;
		instance.lastScene = serializedPlayer.GetField("scene").str;
		if (serializedPlayer.HasField("payments")) {
			instance.payments = (int)serializedPlayer.GetField("payments").n;
		}
		
		// The stored level is replaced by the level computed from experience. LevelUpEvent fires
		// only if that computed level exceeds the saved one.
		UpdateLevel();
	}
	
	public static string Serialize()
	{
		JSONObject serializedPlayer = new JSONObject(JSONObject.Type.OBJECT);
		serializedPlayer.AddField("experience", instance.experience);
		serializedPlayer.AddField("level", instance.level);
		serializedPlayer.AddField("scene", Scenes.loadedScene.name);
		serializedPlayer.AddField("payments", instance.payments);
		
		instance.serializedProfile = serializedPlayer.print();
		return instance.serializedProfile;
	}
}
