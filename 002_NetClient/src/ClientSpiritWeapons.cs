using UniRx;

/// <summary>
/// 神器
/// A spirit weapon as the client holds it: its RefCraftEssence row, its name and whether it is
/// activated, and its level.
/// </summary>
public class ClientSpiritWeapons
{
    public RefCraftEssence RefCraftEssence { get; private set; }
    public ReactiveProperty<string> Name { get; private set; }
    public ReactiveProperty<bool> IsActive { get; private set; }
    /// <summary>
    /// 神器等级
    /// 0 until the weapon is activated.
    /// </summary>
    public int Level;

    public ClientSpiritWeapons(RefCraftEssence _refData)
    {
        RefCraftEssence = _refData;
        Name = new ReactiveProperty<string>(GameMessage.GetLang(_refData.Name));
        IsActive = new ReactiveProperty<bool>(false);
        Level = 0;
    }
}
