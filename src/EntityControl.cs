/*
 * Holds per-entity click and placement settings and cycles the entity through preset rotations,
 * each with its own collider centres. A click advances the entity's state as a player action and
 * opens crafting when the entity's type has recipes.
 */
using UnityEngine;

[System.Serializable]
public class EntityControlRotation {
    public Vector3 angles;
    public EntityControlCollider[] colliders;
}

[System.Serializable]
public class EntityControlCollider {
    public Collider colliderObject;
    public Vector3 center;
}

public class EntityControl : MonoBehaviour {
    public float minClickDistance = 1;
    public float selectorScale = 1;
    public float selectorShift = 0;
    public float height = 1;
    public bool movable = true;
    public bool packable = false;
	
    public int rotationId = 0;
    public EntityControlRotation[] rotations;

    public void OnClick() {
        EntityState state = GetComponent<EntityState>();

        if (state) {
            // A dragon in its "fly" state opens the map instead of advancing its state.
            if (gameObject.name == "dragon" && state.currentState.name == "fly") {
                GuiMap.Display();
            }
            else {
                state.UpdateState(true);
            }
        }

        Entity entity = GetComponent<Entity>();

        // entity.type must be set, as Entity.Awake does.
        if (entity.type.recipes.Length > 0) {
            GuiCraft.Display(entity);
        }
    }

    public void Rotate() {
        if (rotations.Length == 0) {
            return;
        }

        // Cycles the index: with three rotations it goes 0, 1, 2 and then back to 0.
        if (rotations.Length - 1 > rotationId) {
            rotationId++;
        }
        else {
            rotationId = 0;
        }

        UpdateRotation();
    }

    public void OnRotation() {
        UpdateRotation();
    }

    public void UpdateRotation() {
        // A rotationId of -1 leaves the transform as it is.
        if (rotationId == -1 || rotations.Length == 0) {
            return;
        }

        transform.eulerAngles = rotations[rotationId].angles;

        UpdateColliders();
    }

    public void UpdateColliders() {
        foreach (EntityControlCollider colliderInfo in rotations[rotationId].colliders) {
            System.Type colliderType = colliderInfo.colliderObject.GetType();

            // Only capsule colliders get a new centre. Any other collider type in the list is
            // passed over.
            if (colliderType.ToString() == "UnityEngine.CapsuleCollider") {
                CapsuleCollider colliderObject = colliderInfo.colliderObject as CapsuleCollider;

                colliderObject.center = colliderInfo.center;
            }
        }
    }
}
