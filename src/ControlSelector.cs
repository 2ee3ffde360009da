/*
 * Draws the selection mark and floating labels for the entity that Control picked, using static
 * state shared through the single instance. SelectEntity sizes the mark from selectorScale, places
 * it and stacks the labels above the entity's height, and ShowLabels fills in their text through
 * Language. Update rebuilds the selection whenever the entity's state or timer flag changes,
 * refreshes the countdown and follows the entity when it moves. CheckCollisions flags overlap with
 * other loaded entities, which ControlMoveTarget uses to block confirm, and Hide clears
 * everything.
 */
using UnityEngine;

public class ControlSelector : MonoBehaviour {
	public GameObject mark;
	public Material markDefaultMaterial;
	public Material markWrongMaterial;
	public TextMesh labelName;
	public TextMesh labelHint;
	public TextMesh labelTime;
	public GameObject labelIcon;

	public static Entity currentEntity;
	public static GameObject currentTarget = null;
	public static Vector3 currentEntityDefaultPosition;
	/// <summary>
	/// Half the mark's scale; for example, a selectorScale of 2 gives a radius of 1.
	/// </summary>
	public static float currentEntityRadius;

	public static ControlSelector instance;

	public static bool collided;

	/// <summary>
	/// The state and timer flag seen last frame; a difference from these triggers a reselect.
	/// </summary>
	public EntityStateType currentEntityState;
	public bool currentEntityTimer;
	private Vector3 lastTargetPosition;

	void Awake() {
		instance = this;
	}
	
	void Update() {
		if (!currentEntity) {
			Hide();
			return;
		}
		
		// Редкий баг хрен знает откуда
		if (currentEntity.state) {
			// Обновить выделитель объекта
			if (currentEntity.state.currentState != currentEntityState || currentEntity.state.timerOn != currentEntityTimer) {
				// Reselecting rebuilds the labels so they match the new state.
				SelectEntity(currentEntity.gameObject);

				// Скрыть отключенные объекты
				if (currentEntity.state && currentEntity.state.currentState.name == "disable") {
					Hide();
					return;
				}
			}
		
			// Recorded after the reselect so the same change does not trigger it again on the next
			// frame.
			currentEntityState = currentEntity.state.currentState;
			currentEntityTimer = currentEntity.state.timerOn;

			if (currentEntity.state.timerOn)
				labelTime.text = Clocks.ConvertTime(currentEntity.state.currentTimer);
		}

		// Объект сменил локацию
		if (lastTargetPosition != currentEntity.transform.position) {
			// currentTarget is the object SelectEntity took currentEntity from, so both refer to
			// the same entity.
			SetPosition(currentTarget.transform.position);
			lastTargetPosition = currentEntity.transform.position;
		}
	}

	public static void CheckCollisions()
	{
		collided = false;
		if (currentTarget)
		{
			for (int i = 0; i < Entities.loadedEntities.Count; i++) {
				GameObject obstacle = Entities.loadedEntities[i] as GameObject;
			
				if (obstacle != currentTarget) {
					// Distance is measured from the selector's own position, which includes
					// selectorShift, not from the entity. For example, with radius 1 an obstacle
					// 0.8 away sets collided.
					float distance = Vector3.Distance(obstacle.transform.position, instance.transform.position);
					if (distance < currentEntityRadius)
						collided = true;
				}
			}
		}
		
		if (collided)
			instance.mark.renderer.material = instance.markWrongMaterial;
		else
			instance.mark.renderer.material = instance.markDefaultMaterial;
	}
	
	public static void SelectEntity(GameObject entity) {
		if (!entity) {
			Hide();
			return;
		}

		currentTarget = entity;
		currentEntity = entity.GetComponent<Entity>();
		
		// Задать размер выделителя
		float scale = currentEntity.control.selectorScale;
		instance.mark.transform.localScale = new Vector3(scale, scale, scale);
		// Leaves collided unchanged; only CheckCollisions sets it.
		currentEntityRadius = scale / 2;

		SetPosition(currentTarget.transform.position);
		currentEntityDefaultPosition = currentEntity.transform.position;

		float shifter = 0;
		
		// Сдвинуть лейблы
		instance.labelName.transform.localPosition = new Vector3(0, currentEntity.control.height + 0.5f + shifter, 0);
		// Раздвинуть лейблы в разные строки (если они по центру)
		if (shifter == 0)
		{
			instance.labelHint.transform.localPosition = new Vector3(0, currentEntity.control.height + 0.3f + shifter, 0);
			instance.labelTime.transform.localPosition = new Vector3(0, currentEntity.control.height + 0.3f + shifter, 0);
		}
			
		// Отображение лабейлов
		ShowLabels();
		
		// Активировать целектор
		instance.mark.renderer.enabled = true;
		instance.lastTargetPosition = currentEntity.transform.position;
	}

	public static void SetPosition(Vector3 point) {
		// The mark always sits at y 0, offset by selectorShift in both x and z.
		instance.transform.position = new Vector3(point.x + currentEntity.control.selectorShift, 0, point.z + currentEntity.control.selectorShift);
	}

	public static void ShowLabels() {
		// Everything is cleared first, so only the labels chosen below end up visible.
		HideLabels();
		instance.labelName.text = Language.GetValue(currentEntity.type.name);
		instance.labelName.renderer.enabled = true;

		// Вывод основного лейбла
		if (ControlMoveTarget.enable) {
			instance.labelHint.text = Language.GetValue("MOVE_TARGET");
			instance.labelHint.renderer.enabled = true;
		}
		else {
			if (currentEntity.state && currentEntity.state.currentState.name != "none")
			{
				if (currentEntity.state.timerOn)
				{
					// While a timer runs, the time label is shown and Update fills in its text
					// each frame.
					instance.labelHint.text = Language.GetValue("SELECTOR_ACTION") + Language.GetValue("SPEED_UP");
					instance.labelTime.renderer.enabled = true;
				}
				else
				{
					// A key built from the entity name and state name is preferred; otherwise the
					// generic action prefix is joined with the state name's text.
					if (Language.ValueExists(currentEntity.name + "_" + currentEntity.state.currentState.name))
						instance.labelHint.text = Language.GetValue(currentEntity.name + "_" + currentEntity.state.currentState.name);
					else
						instance.labelHint.text = Language.GetValue("SELECTOR_ACTION") + Language.GetValue(currentEntity.state.currentState.name);
					instance.labelHint.renderer.enabled = true;
				}

			}
		}
	}

	public static void HideLabels() {
		instance.labelName.text = string.Empty;
		instance.labelName.renderer.enabled = false;

		instance.labelHint.text = string.Empty;
		instance.labelHint.renderer.enabled = false;

		instance.labelTime.text = string.Empty;
		instance.labelTime.renderer.enabled = false;
		
		if (instance.labelIcon != null)
		{
			// The icon label is optional and is only cleared when it is assigned.
			instance.labelIcon.renderer.material.mainTexture = null;
			instance.labelIcon.renderer.enabled = false;
		}
	}

	public static void Hide() {
		HideLabels();

		currentTarget = null;
		currentEntity = null;
		collided = false;
		// Resets the mark colour so the collision colour does not carry over to the next
		// selection.
		instance.mark.renderer.material = instance.markDefaultMaterial;
		instance.mark.renderer.enabled = false;
	}
}
