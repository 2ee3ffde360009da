/*
 * Animates one decorative bubble: it grows to a random size, drifts in a random upward direction
 * at a speed that scales with its size, spins slowly and destroys itself after 15 seconds.
 * randomColors must not be empty, because Awake indexes into it.
 */
using UnityEngine;

public class BubbleFly : MonoBehaviour
{
	public Color[] randomColors;
	private float scaleSpeed = 0.1f;
	private float maxScale = 0.5f;
	private float flySpeed = 0.2f;
	private Vector3 flyDirection = new Vector3(0, 1, 1);
	private float timer = 15;

	private void Awake()
	{
		maxScale = Random.Range(0.4f, 0.6f);
		// Integer Random.Range excludes its upper bound, so X and Z are each -2, -1, 0 or 1, while
		// Y is always 3.
		flyDirection = new Vector3(Random.Range(-2, 2), 3, Random.Range(-2, 2));
		renderer.material.SetColor("_TintColor", randomColors[Random.Range(0, randomColors.Length)]);
	}

	private void Update()
	{
		float tmpScale = maxScale;
		if(transform.localScale.x < maxScale)
		{
			tmpScale = transform.localScale.x + Time.deltaTime * scaleSpeed;
			transform.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
		}

		// Bigger bubbles move faster: at scale 0.5 the distance per second is 0.1 times
		// flyDirection.
		float speed = Time.deltaTime * flySpeed * tmpScale;
		transform.Translate(flyDirection * speed);

		transform.Rotate(0, Time.deltaTime, 0);

		timer -= Time.deltaTime;
		if(timer < 0) Destroy(gameObject);
	}
}
