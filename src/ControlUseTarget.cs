/*
 * Walks the character to an entity the player clicked a second time and sends it OnClick once the
 * character is within the entity's minClickDistance and has stopped. Enable records the target and
 * orders the move; Update checks the distance each frame and drops the task if Control loses its
 * current target.
 */
using UnityEngine;

public class ControlUseTarget : MonoBehaviour {
	public static GameObject target;
	public static float minDistance;
	public static bool enable = false;
	
	public static void Enable() {
		target = Control.currentTarget;
		minDistance = target.GetComponent<EntityControl>().minClickDistance;
		
		Control.characterManager.SetTargetPoint(target.transform.position);

		enable = true;
	}

	void Update()
	{
		// Цель уничтожена
		if (!Control.currentTarget)
		{
			target = null;
			enable = false;
		}
		
		// Контрол отключен
		if (!enable)
			return;

		// Не выбран объект
		if (target == null)
			return;
		
		float distance = Vector3.Distance(Control.character.transform.position, target.transform.position);
		if (distance < minDistance) {
			// Without a path, the character is stopped as soon as it is in range; with a path, it
			// keeps walking until Move stops it.
			if (!Control.characterManager.pathFinding)
				Control.characterManager.StopMovement();
			
			if (!Control.characterManager.move) {
				Control.characterManager.StopMovement();
				Control.characterManager.LookAtPoint(target.transform.position);
				
				// DO!
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				// Cleared so OnClick is sent only once for each Enable.
				target = null;
				enable = false;
			}
		}
	}
}
