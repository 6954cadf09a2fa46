
/// <summary>
/// Holds a GuideInfo given at construction in a public field that callers can reassign.
/// </summary>
public class GameGuideBiz : CatBizBase {
    public GuideInfo GuideInfo;

    public GameGuideBiz(GuideInfo _info)
    {
        this.GuideInfo = _info;
    }
}
