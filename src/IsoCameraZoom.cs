using UnityEngine;

/// <summary>
/// Sits on the main camera. zoom (the distance IsoCameraFollow moves the camera back by) eases
/// toward lerpZoom every frame.
/// </summary>
public class IsoCameraZoom : MonoBehaviour {

	public static IsoCameraZoom instance;

	public float zoom = 150;
	public float lerpZoom = 150;
	public float lerpSpeed = 5;

	void Awake() {
		instance = this;
	}

	void Update() {
		zoom = Mathf.Lerp(zoom, lerpZoom, Time.deltaTime * lerpSpeed);

		// The lerp alone never quite arrives, so the last bit is snapped.
		if (Mathf.Abs(zoom - lerpZoom) < 0.01f)
			zoom = lerpZoom;
	}
}
