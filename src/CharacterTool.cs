/*
 * Shows this renderer only while the character's current animation matches visibleAnimation,
 * reacting to the OnAnimationChange broadcast; it starts hidden.
 */
using UnityEngine;

public class CharacterTool : MonoBehaviour {
	public string visibleAnimation = string.Empty;

	void Awake() {
		renderer.enabled = false;
	}

	public void OnAnimationChange(string animationName)
	{
		if (animationName == visibleAnimation)
			renderer.enabled = true;
		else
			renderer.enabled = false;
	}
}
