/// <summary>
/// The kind of a glyph slot control, set on its prefab: an inlay slot reacts to clicks and upgrades.
/// </summary>
public enum GlyphsSlotType
{
    Inlay,  //镶嵌
}
