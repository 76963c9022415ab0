/*
 * Starts the ILoader found on each listed object, in list order, from a coroutine begun at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoaderManager : MonoBehaviour {

    public bool ordered;

    public List<GameObject> loadableElements;

    void Start(){
        StartCoroutine(StartLoadingCoroutine());
    }

    IEnumerator StartLoadingCoroutine(){
        foreach(GameObject loadableElement in loadableElements){
            ILoader loader = (ILoader)loadableElement.GetComponent(typeof(ILoader));
            loader.StartLoad();
            // When ordered is set, the next loader starts only after this one reports ready,
            // checked once per frame; otherwise all loaders start in the same frame.
            if(ordered){
                while(!loader.IsReady()){
                    yield return null;
                }
            }
        }
    }
}
