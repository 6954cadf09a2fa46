/*
 * Backs the battle-record list window. It takes the record ids from the shared war model, sorts
 * them newest first, and handles record lookups and read requests for list rows. It forwards the
 * model's reward-received event as its own event, so rows subscribe to the biz rather than to the
 * model. The subscription to the model is removed both in OnDispose and in the finalizer.
 */
using System.Collections.Generic;
using System;

public class UGCRecordListBiz : CatBizBase{

    private UGCWarModel warModel;

    public List<int> recordList;

    private Action<bool> readRecordCallBack;

    public UGCRecordListBiz()
    {
        warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
        recordList = warModel.GetRecordList();
        SortRecord(recordList);

        // Subscribes to the shared model; OnDispose, run when the window closes, unsubscribes.
        warModel.RecordRewardReceiveEvent += OnRecordRewardReceive;
    }

    ~UGCRecordListBiz()
    {
        warModel.RecordRewardReceiveEvent -= OnRecordRewardReceive;
    }

    protected override void OnDispose()
    {
        warModel.RecordRewardReceiveEvent -= OnRecordRewardReceive;
        base.OnDispose();
    }

    public bool TryGetRecord(int _recordId, out UGCRecord _record)
    {
        return warModel.TryGetRecord(_recordId, out _record);
    }

    public void RequestReadRecord(int _recordId, Action<bool> _callBack)
    {
        // Only the latest callback is kept; overlapping read requests all report to the last one
        // set.
        readRecordCallBack = _callBack;
        warModel.RequestReadRecord(_recordId, ReadRecordCallBack);
    }

    /// <summary>
    /// 读取战报回调函数
    /// </summary>
    /// <param name="_ok"></param>
    private void ReadRecordCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        if (readRecordCallBack != null)
        {
            readRecordCallBack(_ok);
        }
    }

    public delegate void UGCRecordListHandler(int _recordId);
    public event UGCRecordListHandler RecordRewardReceiveEvent;

    private void OnRecordRewardReceive(int _recordId)
    {
        // The null check skips raising the event when no row is subscribed.
        if (RecordRewardReceiveEvent != null)
        {
            RecordRewardReceiveEvent(_recordId);
        }
    }

    /// <summary>
    /// Newest first by timestamp. Equal timestamps compare as equal, and a missing record would
    /// throw.
    /// </summary>
    private void SortRecord(List<int> _recordList)
    {
        _recordList.Sort((int a, int b) =>
        {
            UGCRecord recordA = null;
            UGCRecord recordB = null;
            warModel.TryGetRecord(a, out recordA);
            warModel.TryGetRecord(b, out recordB);
            // For example, timestamps 200 and 100 return -1, so the record stamped 200 comes
            // first.
            if(recordA.ts > recordB.ts)
            {
                return -1;
            }
            else if(recordA.ts < recordB.ts)
            {
                return 1;
            }
            return 0;
        });
    }

}
