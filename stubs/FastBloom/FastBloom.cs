// Stand-in for the FastBloom camera image effect: nothing is rendered here, only its enabled flag is kept.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
}
