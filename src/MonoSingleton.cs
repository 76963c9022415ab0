using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour
	where T : MonoSingleton<T>
{
	private static T instance;
	
	protected MonoSingleton() { }
	
	public static T Instance
	{
		get
		{
			if ( instance == null )
			{
				// Prefer an object already in the scene; only if none exists is a temporary
				// GameObject carrying T created, whose Awake already calls Init. Init runs once per
				// new assignment.
				instance = ( T )FindObjectOfType(typeof( T ));
				
				if ( instance == null )
				{
					instance = new GameObject("Temp Instance of "+typeof(T).ToString(),typeof(T)).GetComponent<T>();
				}
				else
				{
					instance.Init();
				}
			}
			return instance;
		}
	}
	
	private void Awake()
	{
		// An object waking after Instance is set keeps running but is not the singleton, and Init
		// is not called on it.
		if( instance == null )
		{
			instance = this as T;
			instance.Init();
		}
	}

	public virtual void Init(){
	}
	
	protected virtual void OnApplicationQuit()
	{
		if( gameObject != null ){
			Destroy(gameObject);
		}
		
		instance = null;
	}
}
