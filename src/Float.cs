/*
 * Bobs the object up and down around its starting local height, along a sine wave set by speed and
 * magnitude.
 */
using UnityEngine;

public class Float : OptimizedGameObject {
	private float initialPosY;
	public float speed = 1f;
	public float magnitude = 1f;

	private void Start()
	{
		// Local height, as Update writes it to localPosition.
		initialPosY = transform.localPosition.y;
	}

	private void Update()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.y = Mathf.Sin(Time.time * speed) * magnitude;
		pos.y += initialPosY;
		cachedTransform.localPosition = pos;
	}
}
