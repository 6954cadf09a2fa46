/// <summary>
/// Blend of the after-images a combo trail leaves: added to the scene or multiplied with it.
/// </summary>
public enum GhostShader
{
    Additive,
    Multiply,
}
