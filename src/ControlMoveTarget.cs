/*
 * Lets the player drag the selected movable entity across the ground, snapped to a 0.1 grid, until
 * they confirm or cancel. Enable takes Control's current target if its EntityControl is movable,
 * turns off Control input, saves the old position and subscribes to the GuiActions confirm and
 * cancel buttons. LateUpdate moves the target under the held mouse, re-runs the collision check
 * and disables confirm while the target collides. Confirm keeps the new spot and cancel restores
 * the saved one; both end in Disable, which unsubscribes and gives input back to Control.
 */
using UnityEngine;

public class ControlMoveTarget : MonoBehaviour {
	public GameObject grid;
	public static bool move;
	public static bool isDrag;
	public static bool enable = false;

	public static GameObject target;
	private static Vector3 oldPosition;
	
	public static ControlMoveTarget instance;

	void Awake() {
		instance = this;
	}
	
	// Включить перемещения объекта
	public static bool Enable() {
		// Cleared first so the method returns false when there is no target or it is not movable.
		enable = false;

		if (Control.currentTarget) {
			EntityControl ec = Control.currentTarget.GetComponent<EntityControl>();
			if (ec && ec.movable) {
				target = Control.currentTarget;
				Control.enableControl = false;

				// Sets the collided flag and the mark colour for the starting spot before any drag
				// happens.
				ControlSelector.CheckCollisions();
				oldPosition = target.transform.position;

				GuiActions.confirmButtons = true;
				// Handlers are added here and removed in Disable, so each successful Enable must
				// be paired with one Disable.
				GuiActions.ConfirmButtonHandler += OnConfirmButton;
				GuiActions.CancelButtonHandler += OnCancelButton;

				enable = true;

				// Runs after enable is set, so the hint shows the move text instead of the state
				// text.
				ControlSelector.ShowLabels();

				instance.grid.renderer.enabled = true;
			}
		}

		return enable;
	}

	public static void Disable() {
		Control.instance.ChangeCurrentTarget(null);
		target = null;
		enable = false;
		Control.enableControl = true;

		GuiActions.ConfirmButtonHandler -= OnConfirmButton;
		GuiActions.CancelButtonHandler -= OnCancelButton;

		instance.grid.renderer.enabled = false;
	}

	private static void OnConfirmButton()
	{
		Sound.PlaySound("put", 0f);
		Disable();
	}
	
	private static void OnCancelButton()
	{
		target.transform.position = oldPosition;
		// Raising the update event makes Control snap the restored position to the MagePath grid
		// again.
		Entities.OnEtitiesUpdateEvent();
		Disable();
		Sound.PlaySound("reject", 0f);
	}

	void LateUpdate() {
		if (!target)
			enable = false;

		if (!enable)
			return;

		// The press frame only resets the drag flag; movement starts on the following frames while
		// the button is held.
		if (Input.GetMouseButtonDown(0)) {
			isDrag = false;
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100f, Control.instance.groundMask) && Input.GetMouseButton(0) && GUIUtility.hotControl == 0)
		{
			isDrag = true;
			Vector3 raycastPoint = hit.point;
			
			// For example, 3.14159 becomes 3.1, which puts the target on a 0.1 grid in x and z.
			raycastPoint.x = Round(raycastPoint.x, 1);
			raycastPoint.z = Round(raycastPoint.z, 1);
			target.transform.position = raycastPoint;
			Entities.OnEtitiesUpdateEvent();

			ControlSelector.SetPosition(target.transform.position);
			ControlSelector.CheckCollisions();
		}
		
		if (Input.GetMouseButtonUp(0)) {
			isDrag = false;
		}

		// Confirm stays unavailable for as long as the selector overlaps another entity.
		GuiActions.disableConfirmButton = ControlSelector.collided;
	}
	
	public static bool IsClickAble(Vector3 v3) {
		Ray ray = Camera.main.ScreenPointToRay(v3);
		RaycastHit hit;
		// Увидел
		if (Physics.Raycast(ray, out hit, 100f, Control.instance.clickableMask)) {
			if (hit.collider.gameObject == target)
				return true;
		}
		
		return false;
	}

	public static float Round(float value, int digits) {
		float mult = Mathf.Pow(10.0f, digits);
		// For example, Round(2.46, 1) gives mult 10, then 24.6 rounds to 25, and the result is
		// 2.5.
		return Mathf.Round(value * mult) / mult;
	}
}
