/*
 * A level-select island that always faces the jukebox camera's orientation and bobs up and down.
 * Its press handling tells the level-select singleton either to centre on this island or to snap
 * to an island. CompareTo orders islands by GameObject name, which is the order the jukebox sorts
 * them in and assigns index from.
 */
using UnityEngine;

[System.Serializable]
public class Island : OptimizedGameObject, System.IComparable {
	
	private const float FLOAT_SPEED = 1.0f;
	private const float FLOAT_AMPLITUDE = 0.05f;
	
	public string nameKey;
	public Texture2D icon;
	public Renderer islandRenderer;
	
	[System.NonSerialized]
	public int index;
	
	private float lastClickTime;
	
	public int CompareTo(object obj) {
    	return this.name.CompareTo((obj as Island).name);
	}
	
	private float startTime;
	
	// Use this for initialization
	void Start () {
		// A random phase of 0–5 seconds, so islands do not bob in step with each other.
		startTime = Random.value * 5f;
	}
	
	void Update(){
		if(JukeboxCamera.current != null){
			cachedTransform.LookAt(cachedTransform.position + (JukeboxCamera.current.cachedTransform.rotation * Vector3.forward),
					   JukeboxCamera.current.cachedTransform.rotation * Vector3.up);
		}
		
		Vector3 lpos = cachedTransform.localPosition;
		// Bobs ±0.05 units around local y 0 with a period of 2π seconds. This overwrites any other
		// local y every frame.
		lpos.y = Mathf.Sin((Time.time + startTime) * FLOAT_SPEED) * FLOAT_AMPLITUDE;
		cachedTransform.localPosition = lpos;
	}
	
	void OnPress(bool isDown){		
		if( isDown == true )
		{
			lastClickTime = Time.time;
		}
		else
		{
			// A press held longer than 0.25 s is treated as a drag release and snaps the wheel. A
			// shorter one centres on this island.
			if( Time.time - lastClickTime > 0.25f )
			{
				// consider it a drag
				MonoSingleton<LevelSelectJukebox>.Instance.CenterOnClosestIsland();
			}
			else
			{
				// consider it a click
				MonoSingleton<LevelSelectJukebox>.Instance.CenterOnIsland( index );
			}	
		}
   	}
	
	public void OnDrag(Vector2 delta)
	{
		MonoSingleton<LevelSelectJukebox>.Instance.OnDrag(delta);
	}

	
	private LevelButton[] GetLevelButtons(){
		return GetComponentsInChildren<LevelButton>();
	}
}
