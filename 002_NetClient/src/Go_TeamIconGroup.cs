/// <summary>
/// Fills one row of up to five hero icon slots in a recycled scrolling list. When the base class
/// moves the row to the other end, the row takes the neighbouring group data from the scroll rect.
/// If that data has no icon array, the row hides; otherwise it shows and refills its slots, reusing
/// the parent window saved by an earlier Init.
/// </summary>
public class Go_TeamIconGroup : TeamIconGroupInfiniteItem
{
    private TeamIconChangeWin parent;
    private TeamIconItemControl[] Go_TeamIconItemArray = new TeamIconItemControl[5];

    protected override void Awake()
    {
        base.Awake();
        // Child i of this transform becomes slot i, so five children are expected.
        for (int i = 0; i < Go_TeamIconItemArray.Length; i++)
        {
            Go_TeamIconItemArray[i] = UGUITool.AddMissingComponent<TeamIconItemControl>(transform.GetChild(i).gameObject);
        }
    }

    public void Init(TeamIconGroupData _data, TeamIconChangeWin _parent)
    {
        parent = _parent;
        // With fewer than five IDs, the later slots keep whatever they showed before.
        for (int i = 0; i < _data.heroIconIdArray.Length; i++)
        {
            Go_TeamIconItemArray[i].Init(_data.heroIconIdArray[i], _parent);
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        TeamIconGroupData _data = teamIconChangeScrollRect.GetNextItem();
        // A null icon array means there is no more data beyond this end.
        if (_data.heroIconIdArray == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            // The saved parent is reused here, so Init must have run once before scrolling.
            Init(_data, parent);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        TeamIconGroupData _data = teamIconChangeScrollRect.GetLastItem();
        if (_data.heroIconIdArray == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(_data, parent);
        }
    }
}
