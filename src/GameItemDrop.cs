/*
 * Animates one dropped item out of its source entity to a random spot nearby, then flies it to the
 * player and adds it to the inventory. Drop stores the count and starts StartDrop. Once the item
 * has landed, Update picks it up when the player comes within takeDistance or when autoTakeTimer
 * runs out. Take moves it onto the character, updates the shared counter, adds the item under its
 * object name and destroys it. dropedItems counts items from Start until Take finishes.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameItemDrop : MonoBehaviour {
	public TextMesh label;
	
	bool dropped = false;
	int dropCount = 1;
	float dropSpeed = 10f;
	float takeDistance = 1f;
	float takeSpeed = 25f;
	
	/// <summary>
	/// Starts true so Update does nothing until Drop resets it.
	/// </summary>
	bool taked = true;
	float autoTakeTimer = 0.5f;

	// Use this for initialization
	void Awake () {
		renderer.enabled = false;
	}

	void Start()
	{
		GameDrop.dropedItems++;
	}

	void Update() {
		if (!taked && dropped) {
			autoTakeTimer -= Time.deltaTime;
			
			// After landing, the item is taken automatically within 0.5 seconds even if the player
			// never comes close.
			if (autoTakeTimer < 0 || Vector3.Distance(transform.position, PlayerCharacterControl.instance.character.transform.position) < takeDistance) {
				StartCoroutine(Take());
				taked = true;
			}
		}
	}
	
	public void Drop(Entity entity, int count = 1) {
		dropCount = count;
		StartCoroutine(StartDrop(entity));
	}
	
	IEnumerator StartDrop(Entity entity) {
		taked = false;
		dropped = false;
		transform.position = entity.transform.position;
		// The offset is in the item's local space: x is random across the selector width, and y
		// goes down by between selectorShift/1.5 and selectorShift/2 plus 0.5. A selectorScale of
		// 2 gives an x between -1 and 1.
		transform.Translate(
			UnityEngine.Random.Range(-entity.control.selectorScale / 2, entity.control.selectorScale / 2),
			-UnityEngine.Random.Range(entity.control.selectorShift / 1.5f, entity.control.selectorShift / 2 + 0.5f),
			0,
			Space.Self
			);
		Vector3 startPosition = entity.transform.position;
		Vector3 endPosition = transform.position;

		// Dop count
		if (dropCount > 1) {
			label.text = dropCount.ToString();
			label.renderer.enabled = true;
		}

		// The landing spot is worked out first, then the item jumps back to the source so it can
		// animate outward.
		transform.position = startPosition;
		renderer.enabled = true;
		
		// Each step covers deltaTime times 10 of the remaining gap; the loop ends when Unity's
		// Vector3 equality, which allows a tiny tolerance, holds.
		while (transform.position != endPosition) {
			transform.position = Vector3.Lerp(transform.position, endPosition, Time.deltaTime * dropSpeed);
			yield return new WaitForFixedUpdate();
		}
		
		dropped = true;
	}
	
	public IEnumerator Take() {
		Sound.PlaySound("take", 0);
		
		// The item follows the moving character until it is within 0.15 units.
		while (Vector3.Distance(transform.position, PlayerCharacterControl.instance.character.transform.position) > 0.15f) {
			transform.position = Vector3.Lerp(transform.position, PlayerCharacterControl.instance.character.transform.position, Time.deltaTime * takeSpeed);
			yield return new WaitForFixedUpdate();
		}
		
		renderer.enabled = false;
		
		GameDrop.dropedItems--;	

		PlayerItems.AddItem(this.gameObject.name, dropCount);
		
		Destroy(this.gameObject);
	}
}
