/*
 * Ties a spawned entity object to its table type and to its optional EntityControl and EntityState
 * components, places it, and saves or restores its transform and state as a JSON object. Awake
 * must run before LoadParameters, which uses the control and state found there. Serialize writes
 * the same field names that LoadParameters reads back.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
    public string spawnPointName;
    [System.NonSerialized]
    public EntityType type;
    [System.NonSerialized]
    public EntityControl control;
    [System.NonSerialized]
    public EntityState state;

    /// <summary>
    /// Instantiate appends "(Clone)" to the name. Removing it lets the name match the table type,
    /// the item added by Pack and the "asset" field written by Serialize.
    /// </summary>
    public void Awake() {
        // cut (clone) name
        gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);

        // get type
        type = Entities.GetEntityType(gameObject.name);

        // viarables
        control = GetComponent<EntityControl>();
        state = GetComponent<EntityState>();
    }

    public void Start() {
        SetToSpawnPoint();
    }

    public void SetToSpawnPoint() {
        // The entity does not move when no object has that name.
        GameObject spawnPoint = GameObject.Find(spawnPointName);

        if (spawnPoint) {
            transform.position = spawnPoint.transform.position;
            transform.eulerAngles = spawnPoint.transform.eulerAngles;
        }
    }

    public void Pack() {
        // Gives the player one item named after the entity, which Items.GetItemType resolves to
        // the entity's wrapper item type, and then removes the object.
        PlayerItems.AddItem(gameObject.name, 1);

        Destroy();
    }

    public void Destroy() {
        Entities.DestroyEntity(gameObject, true);
    }

    public void LoadParameters(JSONObject data) {
        // transform
        if (data.HasField("positionX")) {
            // Only positionX is checked, so saved data must carry all three coordinates.
            transform.position = new Vector3(
                data.GetField("positionX").n,
                data.GetField("positionY").n,
                data.GetField("positionZ").n
            );
        }

        if (data.HasField("rotationX")) {
            transform.eulerAngles = new Vector3(
                data.GetField("rotationX").n,
                data.GetField("rotationY").n,
                data.GetField("rotationZ").n
            );
        }

        // control
        if (data.HasField("rotationId") && control) {
            control.rotationId = (int)data.GetField("rotationId").n;
            // The message reaches EntityControl.OnRotation, which applies the angles and colliders
            // for the restored rotationId.
            transform.SendMessage("OnRotation", SendMessageOptions.DontRequireReceiver);
        }

        // state
        if (state) {
            if (data.HasField("state")) {
                state.currentState = state.GetStateByName(data.GetField("state").str);
            }
            if (data.HasField("timer")) {
                // The timer is stored as text and read back with long.Parse, so the absolute clock
                // value returns exactly rather than through the JSON number field.
                state.currentTimer = long.Parse(data.GetField("timer").str);
            }
            if (data.HasField("drops")) {
                state.currentDrops = (int)data.GetField("drops").n;
            }
            if(data.HasField("frozen")) {
                state.frozen = data.GetField("frozen").b;
            }

            // reset timer if wrong scene
            if (!Scenes.loadedSceneType.playerLocation) {
                // -1 marks the timer as finished, so a countdown does not resume outside a player
                // location.
                state.currentTimer = -1;
            }

            // Reevaluates the restored state so that timers, drops and views match the loaded
            // values.
            state.UpdateState();
        }
    }

    public JSONObject Serialize(string sceneName, bool runtime = true) {
        JSONObject serializeData = new JSONObject(JSONObject.Type.OBJECT);

        serializeData.AddField("scene", sceneName);
        serializeData.AddField("asset", gameObject.name);
        serializeData.AddField("positionX", transform.position.x);
        serializeData.AddField("positionY", transform.position.y);
        serializeData.AddField("positionZ", transform.position.z);
        serializeData.AddField("rotationX", transform.eulerAngles.x);
        serializeData.AddField("rotationY", transform.eulerAngles.y);
        serializeData.AddField("rotationZ", transform.eulerAngles.z);

        if (control) {
            serializeData.AddField("rotationId", control.rotationId);
        }
        if (state) {
            // currentState must be set here, as EntityState.Awake does.
            serializeData.AddField("state", state.currentState.name);
            serializeData.AddField("timer", state.currentTimer.ToString());
            serializeData.AddField("drops", state.currentDrops);
            serializeData.AddField("frozen", state.frozen);
        }

        return serializeData;
    }
}
