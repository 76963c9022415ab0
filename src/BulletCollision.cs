using UnityEngine;

/// <summary>
/// Class used to store important information of a bullet collision.
/// The point is the RaycastHits point and both BulletHandling scripts can use it 
/// to change their transform accordingly.
/// </summary>
public class BulletCollision 
{
  /// <summary>
  /// The bullet that produced this hit.
  /// </summary>
  public Bullet bullet;
  /// <summary>
  /// World position of the raycast hit.
  /// </summary>
  public Vector3 point;

  public BulletCollision(Bullet bullet, Vector3 point)
  {
    this.bullet = bullet;
    this.point = point;
  }
}
