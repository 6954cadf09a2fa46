/*
 * Backs the record detail window: the constructor looks up one record by id in the shared war
 * model, and RequestGetReward asks the model to hand out that record's resources and passes the
 * outcome to the caller's callback.
 */
using System;

/// <summary>
/// 属性改造据点战报详情逻辑类
/// </summary>
public class UGCRecordDetailBiz : CatBizBase
{
    private Action<bool> getRewardCallBack = null;

    private UGCWarModel warModel;

    public int recordId { get; private set; }

    UGCRecord m_Record;
    public UGCRecord record
    {
        get { return m_Record; }
    }

    public UGCRecordDetailBiz(int _recordId)
    {
        recordId = _recordId;
        warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
        warModel.TryGetRecord(recordId, out m_Record);
    }

    public void RequestGetReward(Action<bool> _callBack)
    {
        // Only the latest callback is kept; a second request made before the first reply replaces
        // it.
        getRewardCallBack = _callBack;
        // Needs the record found by the constructor; the request is keyed by its serial number,
        // not by recordId.
        warModel.RequestGetRecordResource(record.sn, GetRecordResourceCallBack);
    }

    /// <summary>
    /// 领取战报资源回调函数
    /// </summary>
    /// <param name="_ok"></param>
    private void GetRecordResourceCallBack(bool _ok)
    {
        if (_ok)
        {

        }

        if (getRewardCallBack != null)
        {
            getRewardCallBack(_ok);
        }
    }
}
