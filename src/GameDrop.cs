/*
 * Spawns loot for an entity's current state. After an optional action animation and its delay,
 * each drop entry rolls its chance and count, and items are created through GameItemDrop.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameDrop : MonoBehaviour {
	public static GameDrop instance;
	public static int dropedItems = 0;

	int maxIdentityDrop = 5;

	void Awake() {
		instance = this;
	}

	public void OnEntityDrop(object entity) {
		StartCoroutine(StartDrop(entity as GameObject));
	}

	IEnumerator StartDrop(GameObject entityObject) {
		Entity entity = entityObject.GetComponent<Entity>();
		EntityStateType state = entity.state.currentState;
		
		if (state.actionDelay != 0) {
			StartCoroutine(PlayerCharacterControl.Action(state.action, state.actionDelay));
			yield return new WaitForSeconds(state.actionDelay);
		}
				
		foreach (EntityDropItem drop in state.dropItems) {
			// The integer Range gives 0 to 99, so a chance of 30 succeeds on 30 of the 100 values.
			if (UnityEngine.Random.Range(0, 100) < drop.chance) {
				// The integer Range leaves out the maximum, so minCount 1 and maxCount 3 give 1 or
				// 2.
				int dropCount = UnityEngine.Random.Range(drop.minCount, drop.maxCount);
				// Up to 5 items are spawned one by one; a larger count becomes a single item
				// carrying that count.
				if (dropCount <= maxIdentityDrop) {
					for (int i = 0; i < dropCount; i++)
						DropItem(entity, Items.GetItemType(drop.itemType), 1);
				}
				else {
					DropItem(entity, Items.GetItemType(drop.itemType), dropCount);
				}
				
				// Waits one frame after each successful entry.
				yield return new WaitForEndOfFrame();
			}
		}

		// Drop once - remove all from drop items
		if (entity.state.currentState.dropOnce) {
			// Emptying the array means any later drop from this state produces nothing.
			entity.state.currentState.dropItems = new EntityDropItem[0];
		}
	}

	public static void DropItem(Entity entity, ItemType itemType, int dropCount = 1) {
		GameObject item = itemType.InstantiateItem();
		item.GetComponent<GameItemDrop>().Drop(entity, dropCount);
	}
}
