/*
 * Sends the player to another scene and spawn point when the entity is clicked, optionally only
 * while it is in one named state.
 */
using UnityEngine;

public class EntityTeleport : MonoBehaviour {
    public string requiredStateName;
    public string targetScene = "main";
    public string targetSpawnPoint = "SpawnPoint";
    public float minClickDistance = 1;

    public void OnClick() {
        // check if teleporting now
        if (Scenes.loadNow || !Control.enableControl) {
            return;
        }

        // check required state
        EntityState entityState = GetComponent<EntityState>();
        if (entityState && requiredStateName != string.Empty && entityState.currentState.name != requiredStateName) {
            return;
        }

        // teleport
        Console.Log("Teleport to " + targetScene);
        // The scene change runs as a console command whose argument is "scene,spawnpoint".
        Console.Exec("ChangeScene " + targetScene + "," + targetSpawnPoint);
    }
}
