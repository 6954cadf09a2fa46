/// <summary>
/// Which UGC items BoUGCItem lists: all, only the activated ones or only the not yet activated.
/// </summary>
public enum UGCItemSelectType
{
    All,
    OnlyActive,
    OnlyInActive,
}
