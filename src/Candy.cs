/*
 * A collectable whose only addition is an integer value field.
 */
using UnityEngine;

public class Candy : Collectable
{
    public int value;
}
