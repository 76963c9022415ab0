/*
 * Holds one store section value that is set on this object in the Unity inspector.
 */
using UnityEngine;

public class DefaultStoreView : MonoBehaviour
{
    public StorePanel.EStoreSection defaultStoreView;
}
