using UnityEngine;

/// <summary>
/// Turns mouse clicks into actions. A click on an entity selects it, a second click on it starts
/// use, and a click on the world moves the character.
/// </summary>
public class Control : MonoBehaviour {
	// World's mouse interactive masks
	public LayerMask clickableMask;
	public LayerMask groundMask;
	public LayerMask moveMask;

	// Character
	public static GameObject character;
	public static CharacterControl characterManager;

	public static bool enableControl;
	public static bool enableCharacterMove;

	// Current mouse target variables
	public static GameObject currentTarget;
	public static Entity currentTargetEntity;
	public static bool enableTargetChange = true;
	
	public static Control instance;

	// Click delay
	private float clickDelay;
	private Vector3 lastClickPos;

	void Awake() {
		instance = this;

		Entities.OnEtitiesUpdateEvent += OnEntitiesUpdate;
	}

	void OnDestroy() {
		Entities.OnEtitiesUpdateEvent -= OnEntitiesUpdate;
	}

	public static void Enable(bool isEnabled) {
		enableControl = isEnabled;
	}

	/// <summary>
	/// While something is selected, only that object is re-snapped to the grid; otherwise every
	/// object is.
	/// </summary>
	private void OnEntitiesUpdate()
	{
		if (null != currentTarget)
			MagePath.SnapToGridOneObject(currentTarget.transform);
		else
			MagePath.SnapToGridAll();

		MagePath.ChangeGridState();
	}
	
	public static void Enable() {
		enableControl = true;
		enableCharacterMove = true;
	}
	
	public static void Disable() {
		enableControl = false;
		enableCharacterMove = false;

		ControlSelector.Hide();
	}
	
	void Update () {
		// Checkiing control state
		if (!enableControl)
			return;

		// Get player character
		if (!character)
		{
			// The character is fetched lazily, so control stays idle until the player character
			// exists.
			character = PlayerCharacterControl.instance.character;
			
			if (character)
				characterManager = character.GetComponent<CharacterControl>();
			else
				return;
		}
		
		// If mosue on guie
		if (Gui.isActive || GUIUtility.hotControl != 0)
			return;

		// Click delay (drag detect)
		if (DragTimeout())
			return;

		// The character is moved only when the click did not land on an entity.
		if (!GetCurrentTarget())
			GetCharacterTargetPoint();
	}
	
	bool GetCurrentTarget()
	{
		if (enableTargetChange)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 200f, clickableMask))
			{
				// Belong to Entity
				GameObject newTarget = hit.collider.gameObject;
				if (newTarget.GetComponent<Entity>())
				{
					// Nothing to do
					if (newTarget.GetComponent<EntityState>() && newTarget.GetComponent<EntityState>().currentState.name == "disable")
					{
						ChangeCurrentTarget(null);
					}
					else
					{
						// Another click on item
						if (currentTarget == newTarget)
						{
							ControlUseTarget.Enable();
							IsoCameraFollow.Follow();
						}
						else
						{
							// New item click
							ChangeCurrentTarget(newTarget);
						}
					
						// GUI Actions
						GuiActions.Display(true, false);
						
						// Break magePath!
						return true;
					}
				}
				else// CLICK ON WORLD!
				{
					ChangeCurrentTarget(null);
				}
			}
		}

		return false;
	}

	public void ChangeCurrentTarget(GameObject newTarget)
	{
		// Disabled target change
		if (!enableTargetChange)
			return;

		// Set new target
		currentTarget = newTarget;

		// New target
		if (currentTarget)
		{
			// Get current entity
			currentTargetEntity = currentTarget.GetComponent<Entity>();

			// Select new entity
			ControlSelector.SelectEntity(currentTarget);
		}
		else
		{
			// Hide selector
			ControlSelector.Hide();
		}
	}
	
	void GetCharacterTargetPoint()
	{
		// Character control disabled
		if (!enableCharacterMove)
			return;
		
		// Target exist?
		if (enableTargetChange && currentTarget)
			return;

		// Cast the world
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 200f, moveMask))
		{
			// Set target point for character
			characterManager.SetTargetPoint(hit.point);
		}

		// Camera set to character
		IsoCameraFollow.Follow();
	}

	/// <summary>
	/// Returns false only on the release frame of a press shorter than 0.3 s that moved less than
	/// 10 pixels. Every other frame returns true, so Update does nothing. A 0.5 s hold counts as a
	/// drag and is ignored.
	/// </summary>
	bool DragTimeout()
	{
		// Detect user click
		if (Input.GetMouseButton(0)) {
			// Firs click save object
			if (clickDelay == 0)
				lastClickPos = Input.mousePosition;

			// Inc delay
			clickDelay += Time.deltaTime;

			return true;
		}
		else {
			// Click delay
			if (clickDelay > 0) {
				// Dtect Click
				if (clickDelay < 0.3f && Vector2.Distance(lastClickPos, Input.mousePosition) < 10) {
					clickDelay = 0;	// Clear timeout
					return false;	// Its a click
				}

				// Timeout
				clickDelay = 0;
			}
			
			// Not delayed
			return true;
		}
	}
}
