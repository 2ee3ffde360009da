/*
 * Runs the dragon take-off: it hides the controls, plays the fly animation and seats the
 * character. It then spirals the dragon upward for 2.5 seconds and runs the scene change command
 * with the given scene name.
 */
using UnityEngine;
using System.Collections;

public class DragonFly : MonoBehaviour
{
	public Camera cam;

	// Required player entity state
	public string requiredStateName;
	public Material skyStorm;

	// Fly process
	public void OnFly(string sceneName)
	{
		StartCoroutine(StartFly(sceneName));
	}

	// Speed up forwards
	public IEnumerator StartFly(string sceneName)
	{
		ControlSelector.Hide();
		yield return new WaitForFixedUpdate();

		animation.Play("fly");
		StartCoroutine(PlayerCharacterControl.Sit("DragonSit", "fly"));

		float timer = 2.5f;
		while(timer > 0)
		{
			// Fly Up
			transform.Rotate(-Time.deltaTime * timer, -Time.deltaTime * 40, Time.deltaTime * 8);
			// Forward speed grows as the timer runs down, from 7.5 units per second at the start
			// to nearly 10 at the end, while the upward pitch rate shrinks toward zero.
			transform.Translate(0, 0, Time.deltaTime * (10 - timer));
			timer -= Time.deltaTime;

			yield return new WaitForFixedUpdate();
		}

		// Go to next scene
		Console.Exec("ChangeScene " + sceneName);
	}
}
