/*
 * Moves a character toward a ground point with a CharacterController, either straight or along
 * waypoints from MagePath, and keeps its walk, run and idle animations in step. SetTargetPoint
 * picks run or walk by distance, fills findedPath and sets move; each Update then calls Move,
 * which advances the waypoint list through MoveByPath, turns toward the current target and steps
 * forward. Move ends the trip on arrival or after the character has stood still too long, and
 * StopMovement resets all trip state. The helper object carries an eased heading that is copied
 * onto the animated model, so the root can turn at once while the model turns smoothly.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterControl : MonoBehaviour {
	public float walkSpeed = 0.7f;
	public float runSpeed = 2;

	public float minMoveDistance = 0.25f;
	public float maxMoveDistance = 20f;
	public float runDistance = 2f;
	public float stopDistance = 0.1f;

	/// <summary>
	/// Distance for the current frame, which is speed times deltaTime; Move recomputes it every
	/// frame.
	/// </summary>
	private float moveSpeed;

	public bool move = false;
	private bool run = false;

	private Vector3 targetPoint;
	private Vector3 lastPosition;
	
	/// <summary>
	/// Waypoints still ahead, consumed from the front by MoveByPath; when empty, Move heads
	/// straight for targetPoint.
	/// </summary>
	public List<Vector3> findedPath = new List<Vector3>();
	public bool pathFinding = false;
	
	CharacterController controller;
	Animation animator;
	Transform helper;

	string currentAnimation = string.Empty;
	/// <summary>
	/// Total time spent on frames where the position did not change since the last StopMovement;
	/// Move ends the trip once it passes antiFreezeDelay.
	/// </summary>
	float antiFreezeTimer;
	float antiFreezeDelay = 0.5f;

	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();
		animator = GetComponentInChildren<Animation>();
		// The helper is a separate, unparented object that exists only to hold the eased heading.
		helper = new GameObject("CharacterHelper").transform;
	}

	void Update(){
		if (Move()) {
			if(run)
				Play("run");
			else	
				Play("walk");
		}
		else {
			// Only walk or run fall back to idle, so animations started through Play, such as
			// actions or sitting, are left playing while the character stands still.
			if (currentAnimation == "walk" || currentAnimation == "run") {
				Play("idle");	
			}
		}
	}

	public void Play(string animationName) {
		// Play is called every frame from Update, so the guard keeps it from restarting the
		// crossfade or repeating the broadcast.
		if (currentAnimation != animationName) {
			animator.CrossFade(animationName);
			currentAnimation = animationName;
			// Оповестить объекты о смене анимации
			gameObject.BroadcastMessage("OnAnimationChange", animationName, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Idle() {
		Play("idle");
	}

	public void Teleport(Transform teleportPoint) {
		StopMovement();
		transform.position = teleportPoint.position;
		transform.eulerAngles = teleportPoint.eulerAngles;
	}
	
	public void SetTargetPoint(Vector3 newPoint) {
		targetPoint = newPoint;
		float distance = Vector3.Distance(transform.position, newPoint);
		// With the defaults, a point 1 unit away is walked to and one 5 units away is run to,
		// because runDistance is 2; a point 0.1 or 25 units away stops the character instead.
		if (distance > minMoveDistance && distance < maxMoveDistance)
		{
			if (Vector3.Distance(transform.position, newPoint) > runDistance)
				run = true;
			else
				run = false;
			
			move = true;
			// pathFinding is true only when MagePath returned waypoints; otherwise the list is
			// empty and the character walks straight toward targetPoint.
			pathFinding = FindPath(transform.position, newPoint);
			
			// Passing false makes the model snap to the new heading as soon as a new order is
			// given.
			LookAtTargetPoint(false);
		}
		else
			StopMovement();
	} 

	public void StopMovement()
	{
		move = false;
		moveSpeed = 0;
		run = false;
		lastPosition = Vector3.zero;
		antiFreezeTimer = 0;
		findedPath.Clear();
	}

	public void LookAtTargetPoint(bool lerp = true)
	{
		// The target's height is replaced with the character's own, so the character only turns
		// around the vertical axis.
		transform.LookAt(new Vector3(targetPoint.x, transform.position.y, targetPoint.z));
		helper.position = transform.position;
		// The root turns at once, but the visible model follows the helper, which eases toward the
		// root's heading the short way round by deltaTime * 8 each frame, or turns at once without
		// lerp.
		helper.eulerAngles = new Vector3(0, Mathf.LerpAngle(helper.eulerAngles.y, transform.eulerAngles.y, lerp ? Time.deltaTime * 8 : 1), 0);
		animator.transform.eulerAngles = helper.eulerAngles;
	}

	public void LookAtPoint(Vector3 lookAtPoint) {
		transform.LookAt(new Vector3(lookAtPoint.x, transform.position.y, lookAtPoint.z));
		// Unlike LookAtTargetPoint, this copies the heading to the helper without easing.
		helper.eulerAngles = transform.eulerAngles;
		animator.transform.eulerAngles = helper.eulerAngles;
	}
	
	private bool Move()
	{
		if (!move)
			return false;
		
		// The waypoint step runs first, so the turn and the forward step below both use the
		// waypoint that was just chosen.
		MoveByPath();
		LookAtTargetPoint();
		
		if (run)
			moveSpeed = Time.deltaTime * runSpeed;
		else
			moveSpeed = Time.deltaTime * walkSpeed;
	
		Vector3 moveDirection = transform.TransformDirection(Vector3.forward);

		// The downward unit vector keeps the controller pressed to the ground. At walkSpeed 0.7
		// and about 60 frames a second, each frame moves roughly 0.0117 forward and the same
		// amount down.
		controller.Move((moveDirection + new Vector3(0, -1, 0)) * moveSpeed);
		
		// Holds the character at a floor height of 0.
		if (transform.position.y < 0)
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);

		if (lastPosition == transform.position)
			antiFreezeTimer += Time.deltaTime;

		float distance = Vector3.Distance(transform.position, targetPoint);
	
		// Arrival counts only once the waypoints are used up and the character is within
		// stopDistance, 0.1 by default; a stall longer than 0.5 seconds also ends the trip.
		if ((findedPath.Count == 0 && distance < stopDistance) || antiFreezeTimer > antiFreezeDelay) {
			StopMovement();
			return false;
		}
		
		lastPosition = transform.position;
		return true;
	}
	
	private bool FindPath(Vector3 start, Vector3 end)
	{
		MagePath.FindPath(start, end, out findedPath);
		// Appends the exact clicked point when the path does not already end there; an empty
		// result stays empty.
		if (findedPath.Count > 0 && !findedPath.Contains(end))
			findedPath.Add(end);
		
		if (findedPath.Count > 0)
			return true;
		
		return false;
	}
	
	private void MoveByPath()
	{
		if (findedPath.Count > 1)
		{
			// Waypoints are flattened to the character's height, so a difference in height cannot
			// keep it from reaching a point.
			Vector3 p0 = new Vector3(findedPath[0].x, transform.position.y, findedPath[0].z);
			Vector3 p1 = new Vector3(findedPath[1].x, transform.position.y, findedPath[1].z);
			
			// For example, at 0.05 from p0 the target moves on to p1 and p0 is dropped, so p1
			// becomes index 0 on the next frame.
			if (Vector3.Distance(p0, transform.position) < stopDistance)
			{
				targetPoint = p1;
				findedPath.RemoveAt(0);
			}
			else
			{
				targetPoint = p0;
			}
		}
		else if (findedPath.Count == 1)
		{
			// The last point becomes the target, and Move stops within stopDistance of it.
			targetPoint = new Vector3(findedPath[0].x, transform.position.y, findedPath[0].z);
			// Emptying the list lets the arrival check in Move take effect.
			findedPath.Clear();
		}
	}
}
