/*
 * Floating score label taken from a pool. On spawn it records the start time and schedules its own
 * despawn at two seconds. Each frame it rises 100 screen units over those two seconds from the
 * world point set in SetInfo, fading by alphaCurve.
 */
using UnityEngine;

public class PointsLabel : OptimizedGameObject 
{
	private UILabel label;
	private Vector3 worldPosition;
	private float startTime = 0.0f;
	
	/// <summary>
	/// The curve fades in over the first 0.25 s, holds full until 1.75 s and fades out by 2 s,
	/// matching the despawn delay.
	/// </summary>
	private static AnimationCurve alphaCurve = new AnimationCurve( new Keyframe[] { new Keyframe(0.0f, 0.0f), 
																					new Keyframe(0.25f, 1.0f),
																					new Keyframe(1.75f, 1.0f),
																					new Keyframe(2.0f, 0.0f) });
	void Awake()
	{
		label = GetComponent<UILabel>();
		
		cachedPoolManaged.spawnDelegate += SpawnDelegate;
		cachedPoolManaged.despawnDelegate += DespawnDelegate;
	}
	
	void SpawnDelegate()
	{
		startTime = Time.time;
		GetComponent<PoolManaged>().Invoke("Despawn", 2.0f);
	}
	
	void DespawnDelegate()
	{
		label.panel = null;
	}
	
	public void SetInfo ( Vector3 worldPosition, int value )
	{
		this.worldPosition = worldPosition;
		label.text = value.ToString();
	}

	void LateUpdate()
	{
		float liveTime = Time.time - startTime;
		
		Vector2 screenPosition = (Vector2) GameManager.gameCamera.cachedCamera.WorldToScreenPoint(worldPosition) - new Vector2(Screen.width, Screen.height) * 0.5f;
		
		// Halfway, at 1 s, the label sits 50 units above its start.
		cachedTransform.localPosition = Vector2.Scale(Vector2.Lerp(screenPosition, screenPosition + new Vector2(0, 100), liveTime / 2.0f), DorveroTools.NGUIScreenSizeAdjustment);
	
		label.alpha = alphaCurve.Evaluate(liveTime);
	}
}
