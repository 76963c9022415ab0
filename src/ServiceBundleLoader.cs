using UnityEngine;
using CodeStage.AdvancedFPSCounter;

public class ServiceBundleLoader : MonoBehaviour
{
    //serviceBundle references to prefab
    public GameObject serviceBundleInstance;
    //Getting the Reference to the prefab

    void Awake()
    {
        // Only spawn when no object tagged ServiceBundle exists, so a loader in a later scene
        // reuses the bundle instead of adding a second one.
        GameObject serviceBundle = GameObject.FindGameObjectWithTag("ServiceBundle");
        //check to see if there is a service Bundle already there

        if (serviceBundle == null) //if there is not a service bundle found
        {
            GameObject scriptInstance = Instantiate(serviceBundleInstance, Vector3.zero, Quaternion.identity) as GameObject; //spawn the service bundle
            scriptInstance.transform.parent = transform; //use this to link it to the scene
        }
    }

    void Start()
    {
        // Runs in Start, after every Awake in the scene has finished.
        AFPSCounter.Instance.keepAlive = true;
    }
}
