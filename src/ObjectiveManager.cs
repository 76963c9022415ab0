using UnityEngine;

//---------------------------------attackingpal/(objectiveManager)
public class ObjectiveManager : MonoBehaviour {
}
