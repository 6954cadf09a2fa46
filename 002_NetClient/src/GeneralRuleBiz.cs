/// <summary>
/// Rule window presenter: the id of the RefRule row whose lines the window shows.
/// </summary>
public class GeneralRuleBiz : CatBizBase
{
    public int ruleId { get; private set; }

    public GeneralRuleBiz(int _ruleId)
    {
        ruleId = _ruleId;
    }
}
