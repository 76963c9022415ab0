/*
 * Holds two separate string-keyed tables of GameplayData on a singleton: one for current data and
 * one for "next" data. The add methods insert a new key or overwrite an existing one, and the
 * getters return null for unknown keys. Init must run before any other call, because it creates
 * both dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayDataManager : MonoSingleton<GameplayDataManager>
{
    private Dictionary<string, GameplayData> gameplayDataDict;
    /// <summary>
    /// A key here is independent of the same key in gameplayDataDict, so each table can hold a
    /// different value for it.
    /// </summary>
    private Dictionary<string, GameplayData> nextGameplayDataDict;

    public override void Init()
    {
        base.Init();

        // Calling Init again replaces both tables with empty ones, discarding every stored entry.
        gameplayDataDict = new Dictionary<string, GameplayData>();
        nextGameplayDataDict = new Dictionary<string, GameplayData>();
    }

    /// <summary>
    /// Last write wins: adding "a" with X and then "a" with Y leaves Y stored.
    /// </summary>
    public void AddDataDict(string gameplayDataStr, GameplayData gameplayData)
    {
        if (gameplayDataDict.ContainsKey(gameplayDataStr) == false)
        {
            gameplayDataDict.Add(gameplayDataStr, gameplayData);
        }
        else
        {
            gameplayDataDict[gameplayDataStr] = gameplayData;
        }
    }

    public void AddNextDataDict(string gameplayDataStr, GameplayData nextGameplayData)
    {
        if (nextGameplayDataDict.ContainsKey(gameplayDataStr) == false)
        {
            nextGameplayDataDict.Add(gameplayDataStr, nextGameplayData);
        }
        else
        {
            nextGameplayDataDict[gameplayDataStr] = nextGameplayData;
        }
    }

    public GameplayData GetGameplayData(string gameplayDataStr)
    {
        // A missing key gives null rather than an exception, but a null key still throws from
        // ContainsKey.
        if(gameplayDataDict.ContainsKey(gameplayDataStr) == false)
        {
            return null;
        }

        return gameplayDataDict[gameplayDataStr];
    }

    public GameplayData GetNextGameplayData(string gameplayDataStr)
    {
        if(nextGameplayDataDict.ContainsKey(gameplayDataStr) == false)
        {
            return null;
        }

        return nextGameplayDataDict[gameplayDataStr];
    }
}
