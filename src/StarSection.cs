/*
 * Holds a public array of LevelCompleteStar objects and nothing else.
 */
using UnityEngine;

public class StarSection : MonoBehaviour
{
    public LevelCompleteStar[] starArr;

}
