/*
 * A reusable text row in the rob record list. When the infinite scroll moves a row from one end to
 * the other, the override asks RobRecordSrollView for the record now due at that end. It shows
 * that record's text, or hides the row when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobRecordItem : InfiniteItem
{
    Text textRecord;
    float recorderHeight;
    protected RobRecordSrollView guildApplyScrollView;

    protected override void Awake()
    {
        base.Awake();
        recorderHeight = mRect.rect.height;
        this.guildApplyScrollView = (RobRecordSrollView)this.scrollRect;
        textRecord = transform.Find("Txt_Record").GetComponent<Text>();
    }

    public void InitRecord(string str)
    {
        textRecord.text = str;
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // GetNextItem also shifts the view's page lists, so it must be called exactly once per
        // move.
        RobRecordModel nextItem = guildApplyScrollView.GetNextItem();
        if (nextItem == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            InitRecord(nextItem.GetDesc);
        }
    }
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        RobRecordModel lastItem = guildApplyScrollView.GetLastItem();
        if (lastItem == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            InitRecord(lastItem.GetDesc);
        }
    }
}
