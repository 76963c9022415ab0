/*
 * Drives a pooled butterfly. The pool's spawn and despawn callbacks start and stop its state
 * machine, which holds a Patrol state and a ToSnakeHead state. The all-waves-done event switches
 * the machine to ToSnakeHead. LateUpdate flaps the wings according to how far the butterfly has
 * moved.
 */
using UnityEngine;
using System;

public class Butterfly : OptimizedGameObject
{
    public int scoreValue;
    public PoolManaged spawnEffect;
    public Transform leftWing;
    public Transform rightWing;
    public Transform modelTransform;
    public ParticleSystem particleSystem;

    [NonSerialized]
    public Vector3 prevPosition;

    private float startTime;
    private float traveledDistance;

    /// <summary>
    /// Seconds since the last spawn, because SpawnDelegate stamps startTime.
    /// </summary>
    public float lifeTime { get { return Time.time - startTime; } }

    void Awake()
    {
        cachedFSM.AddState("Patrol", new ButterflyStatePatrol(this));
        cachedFSM.AddState("ToSnakeHead", new ButterflyStateToSnakeHead(this));
        cachedPoolManaged.spawnDelegate += SpawnDelegate;
        cachedPoolManaged.despawnDelegate += DespawnDelegate;
    }

    void OnEnable()
    {
        // The listener exists only while the butterfly is enabled, so inactive pooled butterflies
        // ignore the event.
        EventManager.AddListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
    }

    void OnDisable()
    {
        EventManager.RemoveListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
    }

    void LateUpdate()
    {
        traveledDistance += Vector3.Distance(cachedTransform.position, prevPosition);
        // Wing angle follows distance moved, not time, and swings between -60 and 60 degrees.
        // After about 0.26 units sin is 1, which gives 60 degrees and puts the model at height
        // 1.88.
        float leftWingRotation = Mathf.Sin(traveledDistance * 6) * 60.0f;
        leftWing.localEulerAngles = new Vector3(0, leftWingRotation, 0);
        rightWing.localEulerAngles = -leftWing.localEulerAngles;
        modelTransform.localPosition = new Vector3(0, 2.0f - leftWingRotation * 0.002f, 0);
        prevPosition = cachedTransform.position;
    }

    void SpawnDelegate()
    {
        traveledDistance = 0.0f;
        startTime = Time.time;
        cachedFSM.SetState("Patrol", true);
        particleSystem.enableEmission = true;
    }

    void DespawnDelegate()
    {
        cachedFSM.SetState(null, true);
    }

    void OnAllWavesDone()
    {
        cachedFSM.SetState("ToSnakeHead", true);
    }
}
