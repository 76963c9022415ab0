/*
 * Wanders a butterfly around its spawn point. On entry it grows from zero scale and heads for a
 * first target. About every half second it picks a fresh nearby point whose line is clear and
 * eases toward it through the position interpolator. Once the inherited time value passes 20, a
 * coroutine stops the particles, shrinks the butterfly over about a second, waits one more second
 * and returns it to the pool.
 */
using UnityEngine;
using System;
using System.Collections;

public class ButterflyStatePatrol : ButterflyStatebase
{
    private Vector3SDInterpolator positionInterpolator = new Vector3SDInterpolator(0.5f);

    private float direction;
    private float t;
    private bool disappearing;
    private Vector3 prevPosition;

    public ButterflyStatePatrol(Butterfly butterfly)
    {
        this.butterfly = butterfly;
    }

    public override void OnEnter()
    {
        direction = 0.0f;
        positionInterpolator.value = butterfly.cachedTransform.position;
        positionInterpolator.targetValue = butterfly.cachedTransform.position + DorveroTools.SphericalOffset(new Vector3(7.5f, 0.0f, 0.0f));
        butterfly.cachedTransform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

        t = 0.0f;
        butterfly.cachedTransform.localScale = Vector3.zero;
        disappearing = false;
    }

    public override void OnUpdate()
    {
        positionInterpolator.Update();

        if (!disappearing)
        {
            // Growth stops once disappearing is set, so it does not fight the shrink coroutine.
            butterfly.cachedTransform.localScale = Vector3.one * Mathf.SmoothStep(0.0f, 1.0f, time);
        }

        butterfly.cachedTransform.position = positionInterpolator.value;
        // Faces the direction moved since the last frame, easing with factor deltaTime * 5.
        butterfly.cachedTransform.rotation = Quaternion.Lerp(butterfly.cachedTransform.rotation, Quaternion.LookRotation(butterfly.cachedTransform.position - prevPosition, Vector3.up), Time.deltaTime * 5);

        // t rises 2 per second, so a new target is picked about every 0.5 s.
        t += Time.deltaTime * 2;
        if (t > 1) GetNewPosition();
        prevPosition = butterfly.cachedTransform.position;

        if (time > 20.0f && !disappearing)
        {
            disappearing = true;
            butterfly.StartCoroutine(Disappear());
        }
    }

    private void GetNewPosition()
    {
        RaycastHit hit;
        // Retries until the line to the point hits nothing, ten times at most; in a fully enclosed
        // spot the butterfly stays where it is and tries again on the next pick.
        int tries = 0;
        do
        {
            tries++;
            // Integer Range excludes its max, so the heading changes by a whole number from -90 to
            // 89 and adds up across picks.
            direction += UnityEngine.Random.Range(-90, 90);
            positionInterpolator.targetValue = butterfly.cachedTransform.position + DorveroTools.SphericalOffset(new Vector3(UnityEngine.Random.Range(2.0f, 5.0f), 0.0f, direction));
            // The check runs one unit up, so only colliders reaching that height block a target.
            Physics.Linecast(butterfly.cachedTransform.position + Vector3.up, positionInterpolator.targetValue + Vector3.up, out hit);
        } while (hit.collider != null && tries < 10);
        if (hit.collider != null)
            positionInterpolator.targetValue = butterfly.cachedTransform.position;

        t = 0.0f;
    }

    private IEnumerator Disappear()
    {
        butterfly.particleSystem.enableEmission = false;

        float t = 0.0f;

        while (t <= 1.0f)
        {
            butterfly.cachedTransform.localScale = Vector3.one * Mathf.SmoothStep(1.0f, 0.0f, t);

            yield return null;

            t += Time.deltaTime;
        }

        yield return new WaitForSeconds(1.0f);

        butterfly.cachedPoolManaged.Despawn();
    }
}
