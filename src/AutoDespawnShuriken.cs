/*
 * Plays every child particle system when the inherited pool wrapper spawns this object and stops
 * them when it despawns; Awake sets these delegates, so they exist before any spawn. Each time the
 * object is enabled, a coroutine checks every half second and, once no child system is alive,
 * despawns the object through that wrapper.
 */
using UnityEngine;
using System.Collections;

public class AutoDespawnShuriken : OptimizedGameObject {

    ParticleSystem[] particleSystems;

    void Awake(){
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        cachedPoolManaged.spawnDelegate = SpawnDelegate;
        cachedPoolManaged.despawnDelegate = DespawnDelegate;
    }

    void SpawnDelegate(){
        foreach(ParticleSystem particleSystem in particleSystems){
            particleSystem.Play();
        }
    }

    void DespawnDelegate(){
        foreach(ParticleSystem particleSystem in particleSystems){
            particleSystem.Stop();
        }
    }
    
    void OnEnable(){
        StartCoroutine("CheckIfAlive");
    }
    
    IEnumerator CheckIfAlive(){
        while(true){
            yield return new WaitForSeconds(0.5f);
            int aliveSystems = 0;
            
            foreach (ParticleSystem particleSystem in particleSystems){
                // A system destroyed since Awake compares equal to null and counts as dead; with
                // no child systems at all, the object despawns after the first half-second wait.
                if (particleSystem != null && particleSystem.IsAlive()){
                    ++aliveSystems;
                }
            }
            
            if (aliveSystems == 0){
                break;
            }
        }

        cachedPoolManaged.Despawn();
    }
}
