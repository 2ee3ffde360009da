/*
 * Keeps a single dragon: the first instance to start becomes the static one and later ones are
 * destroyed. Outside the "main" scene type, the dragon is switched straight into its "fly" state
 * with the state timer ended.
 */
using UnityEngine;

public class DragonState : MonoBehaviour
{
	public static DragonState dragonState;

	private void Start()
	{
		if(dragonState == null)
		{
			dragonState = this;
		}
		else
		{
			Destroy(gameObject);
		}

		// Change state
		EntityState entityState = GetComponent<EntityState>();

		if(Scenes.loadedSceneType.name != "main")
		{
			entityState.ChangeState("fly");
			entityState.TimerEnd();
		}
	}
}
