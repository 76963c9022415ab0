using UnityEngine;

/// <summary>
/// MonoBehaviour with cached lookups of the components its subclasses use most. Each one is looked
/// up on first use and again for as long as it is still null. It has no Unity messages of its own,
/// so subclasses keep their private Awake, Start and LateUpdate.
/// </summary>
public class OptimizedGameObject : MonoBehaviour
{
	private Transform _cachedTransform;
	private FiniteStateMachine _cachedFSM;
	private PoolManaged _cachedPoolManaged;
	private Collider _cachedCollider;
	private Animation _cachedAnimation;
	private BlobShadow _cachedBlobShadow;
	private Camera _cachedCamera;
	private AudioSource _cachedAudio;

	public Transform cachedTransform
	{
		get
		{
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	/// <summary>
	/// The state machine on this object, added when missing: characters add their states in Awake.
	/// </summary>
	public FiniteStateMachine cachedFSM
	{
		get
		{
			if(_cachedFSM == null)
			{
				_cachedFSM = GetComponent<FiniteStateMachine>();
				if(_cachedFSM == null)
				{
					_cachedFSM = gameObject.AddComponent<FiniteStateMachine>();
				}
			}
			return _cachedFSM;
		}
	}

	public PoolManaged cachedPoolManaged
	{
		get
		{
			if(_cachedPoolManaged == null)
			{
				_cachedPoolManaged = GetComponent<PoolManaged>();
			}
			return _cachedPoolManaged;
		}
	}

	/// <summary>
	/// First collider on this object or below it.
	/// </summary>
	public Collider cachedCollider
	{
		get
		{
			if(_cachedCollider == null)
			{
				_cachedCollider = GetComponentInChildren<Collider>();
			}
			return _cachedCollider;
		}
	}

	/// <summary>
	/// First animation on this object or below it; null when there is none.
	/// </summary>
	public Animation cachedAnimation
	{
		get
		{
			if(_cachedAnimation == null)
			{
				_cachedAnimation = GetComponentInChildren<Animation>();
			}
			return _cachedAnimation;
		}
	}

	public BlobShadow cachedBlobShadow
	{
		get
		{
			if(_cachedBlobShadow == null)
			{
				_cachedBlobShadow = GetComponent<BlobShadow>();
			}
			return _cachedBlobShadow;
		}
	}

	public Camera cachedCamera
	{
		get
		{
			if(_cachedCamera == null)
			{
				_cachedCamera = GetComponent<Camera>();
			}
			return _cachedCamera;
		}
	}

	/// <summary>
	/// The audio source on this object, added when missing. AudioManager.PlaySFX plays on the same
	/// source, so a looping effect started there is stopped through this one.
	/// </summary>
	public AudioSource cachedAudio
	{
		get
		{
			if(_cachedAudio == null)
			{
				_cachedAudio = GetComponent<AudioSource>();
				if(_cachedAudio == null)
				{
					_cachedAudio = gameObject.AddComponent<AudioSource>();
				}
			}
			return _cachedAudio;
		}
	}
}
