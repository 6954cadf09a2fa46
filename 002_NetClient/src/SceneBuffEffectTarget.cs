/// <summary>
/// Buff target scope: 0 is self, 1 is allies.
/// </summary>
public enum SceneBuffEffectTarget
{
    self = 0,
    allies,
}
