/*
 * Maps experience to a level through the ascending experience thresholds in types. Example: with
 * thresholds [100, 300, 600], 50 xp is level 0, 150 xp is level 1 and 700 xp is level 3.
 * GetProgress gives the fraction of the way between the bounds of the current level: 150 xp is
 * (150-100)/(300-100) = 0.25.
 */
using UnityEngine;

[System.Serializable]
public class ExperienceType
{
	public int experience = 100;
}

public class PlayerExperience : MonoBehaviour
{
	public ExperienceType[] types;
	public static PlayerExperience instance;
	
	void Awake()
	{
		instance = this;
	}
	
	public static int GetLevel(int experience)
	{
		int level = instance.types.Length;
		for (int i = 0; i < instance.types.Length; i++) {
			if (instance.types[i].experience > experience) {
				level = i;
				break;
			}
		}
		
		if (level > instance.types.Length) {
			level = instance.types.Length + 1;
		}
		
		return level;
	}
	
	public static float GetProgress(int experience)
	{
		int level = GetLevel(experience);
		int prevExperience = 0;
		if (level > 0) {
			prevExperience = instance.types[level-1].experience;
		}
		
		// Past the last threshold, the upper bound falls back to the last entry.
		int nextExperience = instance.types[ instance.types.Length - 1 ].experience;
		if (level < instance.types.Length) {
			nextExperience = instance.types[level].experience;
		}
			
		float range = nextExperience - prevExperience;
		float experienceValue = experience - prevExperience;
		
		return experienceValue / range;
	}
}
