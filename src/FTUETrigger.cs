using UnityEngine;

/// <summary>
/// Holds a tutorial message and finds a nearby tagged scene object for it to point at.
/// </summary>
public class FTUETrigger : OptimizedGameObject {

    public FTUEMessage ftueMessage;
    // The tag used to find the closest scene object to grab
    public string sceneObjectToGrabTag;

    /// <summary>
    /// Scans the tags in the scene and returns the closest GameObject, other than the snake's head, that we may want to focus our GUI objects around
    /// </summary>
    /// <returns>
    /// The scene object.
    /// </returns>
    public GameObject GrabSceneObject() {
        // Returns null when no object has the tag or the only match is the snake's head.
        GameObject[] allObjs = GameObject.FindGameObjectsWithTag(sceneObjectToGrabTag);
        float distance = float.MaxValue;
        GameObject closestObject = null;

        foreach (GameObject go in allObjs) {
            float d = Vector3.Distance(cachedTransform.position, go.transform.position);
            // The snake's head is skipped so the arrow never points at the player.
            if (d < distance && go != GameManager.snake.head.gameObject) {
                distance = d;
                closestObject = go;
            }
        }

        return closestObject;
    }
}
