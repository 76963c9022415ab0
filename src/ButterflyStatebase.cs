using UnityEngine;

/// <summary>
/// Base for butterfly states, holding the butterfly that each constructor assigns.
/// </summary>
public class ButterflyStatebase : StateBase
{
    protected Butterfly butterfly;
}
