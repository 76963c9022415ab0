/// <summary>
/// Parameterless callback: pool spawn/despawn hooks, button and dialog handlers.
/// </summary>
public delegate void SimpleDelegate();
