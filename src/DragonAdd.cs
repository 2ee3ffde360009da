/*
 * Adds a dragon entity at dragonSpawn and selects it, the first time this object's state changes
 * to "upgrade" while the player owns no entity named "dragon".
 */
using UnityEngine;

public class DragonAdd : MonoBehaviour
{
	public Transform dragonSpawn;
	/// <summary>
	/// Static, so a single add is allowed across all instances and scene reloads for the rest of
	/// the session.
	/// </summary>
	private static bool dragonAdded = false;

	private void OnStateChange(EntityState sender)
	{
		if( ! dragonAdded && sender.currentState.name == "upgrade" &&
		   PlayerEntities.GetEntityByName("dragon") == null)
		{
			dragonAdded = true;

			JSONObject dragonJSON = new JSONObject();
			dragonJSON.AddField("asset", "dragon");
			dragonJSON.AddField("positionX", dragonSpawn.position.x);
			dragonJSON.AddField("positionY", dragonSpawn.position.y);
			dragonJSON.AddField("positionZ", dragonSpawn.position.z);
			
			GameObject entity = PlayerEntities.AddEntity(this, dragonJSON);

			ControlSelector.SelectEntity(entity);
		}
	}
}
