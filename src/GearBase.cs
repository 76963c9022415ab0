/*
 * Component carrying a gear-type enum numbered from 1: MELEE, RANGE, MAGIC.
 */
using UnityEngine;

public class GearBase : MonoBehaviour
{
    public enum EGearType {
        MELEE = 1,
        RANGE,
        MAGIC
    }

}
