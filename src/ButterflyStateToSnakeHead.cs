/*
 * Flies a butterfly toward the snake head. Each update retargets the interpolator to the head's
 * current position, moves there and turns to face its motion.
 */
using UnityEngine;

public class ButterflyStateToSnakeHead : ButterflyStatebase
{
	private Vector3SDInterpolator positionInterpolator = new Vector3SDInterpolator(0.5f);
	
    private float direction;
    private float t;
    private Vector3 prevPosition;

    public ButterflyStateToSnakeHead(Butterfly butterfly)
	{
        this.butterfly = butterfly;
    }

	public override void OnEnter()
    {
        // Sets full scale, since Patrol may have left the butterfly partly grown or shrunk.
        butterfly.cachedTransform.localScale = Vector3.one;
        // Seeding prevPosition here gives the first LookRotation a real movement delta.
        positionInterpolator.value = prevPosition = butterfly.cachedTransform.position;
    }

    public override void OnUpdate()
    {
        positionInterpolator.targetValue = GameManager.snake.head.cachedTransform.position;

        positionInterpolator.Update();

        butterfly.cachedTransform.position = positionInterpolator.value;
        butterfly.cachedTransform.rotation = Quaternion.Lerp(butterfly.cachedTransform.rotation, Quaternion.LookRotation(butterfly.cachedTransform.position - prevPosition, Vector3.up), Time.deltaTime * 5);
        prevPosition = butterfly.cachedTransform.position;
    }
}
