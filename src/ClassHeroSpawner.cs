/*
 * Holds four groups of hero prefabs. On Awake it prepares a pool for every prefab in each group,
 * then builds one UniqueRandomSequence per group, sized to that group's length. spawnMessages is
 * not filled here and is kept out of serialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClassHeroSpawner : OptimizedGameObject {

    public PoolManaged[] defenders;
    public PoolManaged[] attackers;
    public PoolManaged[] collectors;
    public PoolManaged[] scorers;

    public UniqueRandomSequence defendersIndex;
    public UniqueRandomSequence attackersIndex;
    public UniqueRandomSequence collectorsIndex;
    public UniqueRandomSequence scorersIndex;

    [NonSerialized]
    public List<GameplayData.SpawnMessage> spawnMessages;

    void Awake()
    {
        // Pools are initialized here, before any instance can be requested. An empty array skips
        // its loop and gets a sequence of length zero.
        for (int i = 0; i < defenders.Length; ++i)
        {
            PoolManager.InitializePoolAndIntancesForPrefab(defenders[i]);
        }
        for (int i = 0; i < attackers.Length; ++i)
        {
            PoolManager.InitializePoolAndIntancesForPrefab(attackers[i]);
        }
        for (int i = 0; i < collectors.Length; ++i)
        {
            PoolManager.InitializePoolAndIntancesForPrefab(collectors[i]);
        }
        for (int i = 0; i < scorers.Length; ++i)
        {
            PoolManager.InitializePoolAndIntancesForPrefab(scorers[i]);
        }

        defendersIndex = new UniqueRandomSequence(defenders.Length, false);
        attackersIndex = new UniqueRandomSequence(attackers.Length, false);
        collectorsIndex = new UniqueRandomSequence(collectors.Length, false);
        scorersIndex = new UniqueRandomSequence(scorers.Length, false);
    }
}
