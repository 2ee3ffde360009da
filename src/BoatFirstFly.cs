/*
 * Plays a boat departure cutscene when the object is clicked and the entity's state allows it. Two
 * coroutines run side by side: one moves the boat forward every physics step, and one runs the
 * storm timeline with the camera swap, lightning strikes and sinking. The forward and sinking
 * loops have no exit condition of their own. The timeline ends by running the scene change console
 * command and giving control back to the main camera. cam is the cutscene camera and must be
 * assigned, because both the timeline and the fall toggle or move it.
 */
using UnityEngine;
using System.Collections;

public class BoatFirstFly : MonoBehaviour
{
	public Camera cam;

	// Required player entity state
	public string requiredStateName;
	public Material skyStorm;

	// Fly process
	public void OnClick()
	{
		EntityState entityState = GetComponent<EntityState>();
		// The click is ignored only when an EntityState exists, a state name is set and the
		// current state differs from it. With no EntityState, or with an empty name, the flight
		// always starts.
		if(entityState && requiredStateName != "" && entityState.currentState.name != requiredStateName) return;

		StartCoroutine(StartFly());
		StartCoroutine(SkyFall());
	}

	// Speed up forwards
	public IEnumerator StartFly()
	{
		ControlSelector.Hide();
		StartCoroutine(PlayerCharacterControl.Sit("BoatSit", "sit"));

		while(true)
		{
			// Moves the boat along its local forward axis at about 2 units per second, once per
			// physics step.
			transform.Translate(0, 0, Time.deltaTime * 2);
			yield return new WaitForFixedUpdate();
		}
	}

	// Sky falls down
	public IEnumerator SkyFall()
	{
		yield return new WaitForSeconds(5);

		// The storm is parented to the loaded scene's root so it sits in that scene's hierarchy,
		// and it is destroyed explicitly at the end.
		GameObject storm = Effects.Spawn("storm", new Vector3(4, -15, 60), 0);
		storm.transform.parent = Scenes.loadedScene.transform;

		yield return new WaitForSeconds(2f);

		GameObject clouds = GameObject.Find("clouds");
		Destroy(clouds);
		
		RenderSettings.skybox = skyStorm;

		// The main camera is kept in a local so it can be re-enabled after the swap; once
		// deactivated, it could no longer be found through the main-camera lookup.
		Camera mainCamera = Camera.mainCamera;
		mainCamera.gameObject.SetActive(false);
		cam.gameObject.SetActive(true);

		yield return new WaitForSeconds(2);

		// Each strike is placed relative to the boat's current, still-moving position and is
		// passed the same autoDestruct value of 3.
		float autoDestruct = 3f;
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 20), autoDestruct);
		yield return new WaitForSeconds(0.8f);
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 10), autoDestruct);
		yield return new WaitForSeconds(3);
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 20), autoDestruct);
		yield return new WaitForSeconds(0.4f);
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 5), autoDestruct);
		yield return new WaitForSeconds(0.4f);
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 5), autoDestruct);
		yield return new WaitForSeconds(0.2f);
		Effects.Spawn("lightning", transform.position + new Vector3(0, 2, 5), autoDestruct);

		// Drop boat
		StartCoroutine(Fall());

		yield return new WaitForSeconds(1);
		// The scene change is issued one second after the fall starts, and the cutscene camera is
		// switched off right away without waiting for the load to finish.
		Console.Exec("ChangeScene main,SpawnPointStart");
		cam.gameObject.SetActive(false);
		mainCamera.gameObject.SetActive(true);
		Destroy(storm);

		// Character stand up
		PlayerCharacterControl.StandUp();
	}

	public IEnumerator Fall()
	{
		while(true)
		{
			transform.Translate(0, -Time.deltaTime * 2, 0);
			// While the boat sinks at 2 units per second, the camera rises at 1 and backs off at 3
			// in its own local space, so the boat drops out of view.
			cam.transform.Translate(0, Time.deltaTime, -Time.deltaTime * 3);
			yield return new WaitForFixedUpdate();
		}
	}
}
