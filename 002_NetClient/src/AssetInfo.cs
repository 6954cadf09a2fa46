/// <summary>
/// One asset an actor needs in battle: an animator controller or an effect, by name.
/// </summary>
public class AssetInfo
{
    public string Name;
    public bool IsEffect;

    public AssetInfo(string _name, bool _isEffect)
    {
        Name = _name;
        IsEffect = _isEffect;
    }
}
