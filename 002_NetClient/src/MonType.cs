/// <summary>
/// Monster role categories, with zero meaning None.
/// </summary>
public enum MonType
{
    None    = 0,
    Atk     = 1,
    Def     = 2,
    Sup     = 3, 
    Break   = 4, //破甲怪    
}
