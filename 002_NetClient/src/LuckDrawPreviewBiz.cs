/// <summary>
/// 预览数据
/// </summary>
public class LuckDrawPreviewBiz : ItemSuppliesPreviewBiz
{
    public enum PreviewType
    {
        Gold = 1,		//gold
        Diamond = 2,		// diamond
    }

    private PreviewType m_PreviewType = PreviewType.Diamond;

    /// <summary>
    /// Passes null to the base, then loads the item list for the given type.
    /// </summary>
    public LuckDrawPreviewBiz(PreviewType _type):base(null)
    {
        SwitchPreviewContent(_type);
    }

    private PreviewType m_previewType;
    public PreviewType previewType
    {
        get { return m_previewType; }
        private set { m_previewType = value; }
    }

    public void SwitchPreviewContent(PreviewType _type)
    {
        previewType = _type;
        // Enum values 1 and 2 are passed as the shop type. The group index resets to 0, and the
        // new list is sorted in place through ref.
        var _temp = RefMaterialsPreview.GetItemsByShopType((int)_type);
        currentGroup = 0;
        itemList = _temp;
        Sort(ref itemList);
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }
}
