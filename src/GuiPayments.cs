/*
 * A component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class GuiPayments : MonoBehaviour {
	void Start () {
	}

	void Update() {
	}
}
