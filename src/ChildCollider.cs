using UnityEngine;

/// <summary>
/// On a collider below a character (enemies' colliders, tagged "Enemy"): root is the character's
/// own transform, where its scripts are.
/// </summary>
public class ChildCollider : MonoBehaviour
{
	public Transform root;

	/// <summary>
	/// BulletManager tells the object whose collider was hit; the hit belongs to the root.
	/// </summary>
	void OnBulletHit(Bullet bullet)
	{
		if(root != transform)
		{
			root.SendMessage("OnBulletHit", bullet, SendMessageOptions.DontRequireReceiver);
		}
	}
}
