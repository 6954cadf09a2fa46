/// <summary>
/// Holds the common fields of a battle record received from the server: its kind, serial number,
/// timestamp and read flag. Each of the five constructors takes one network record type and sets
/// the kind from the overload that was used. Kind, serial and timestamp can be set only during
/// construction, while the read flag stays publicly writable.
/// </summary>
public class UGCRecord
{
    private UGCRecordType m_type;
    public UGCRecordType type
    {
        get { return m_type; }
        private set { m_type = value; }
    }

    private int m_sn;
    public int sn
    {
        get { return m_sn; }
        private set { m_sn = value; }
    }

    private int m_ts;
    public int ts
    {
        get { return m_ts; }
        private set { m_ts = value; }
    }

    /// <summary>
    /// Writable from outside so the read state can change after the record is built.
    /// </summary>
    private bool m_read;
    public bool read
    {
        get { return m_read; }
        set
        {
            m_read = value;
        }
    }

    public UGCRecord(NetClient.UgcCastleLoseRecord _record)
    {
        type = UGCRecordType.BaseIslandLose;
        sn = (int)_record._sn;
        ts = (int)_record._ts;
        read = _record._read;
    }
    public UGCRecord(NetClient.UgcResIslandLoseRecord _record)
    {
        type = UGCRecordType.ResIslandLose;
        sn = (int)_record._sn;
        ts = (int)_record._ts;
        read = _record._read;
    }
    public UGCRecord(NetClient.UgcResIslandExpiredRecord _record)
    {
        type = UGCRecordType.ResIslandExpired;
        sn = (int)_record._sn;
        ts = (int)_record._ts;
        read = _record._read;
    }
    public UGCRecord(NetClient.UgcCastleDefenseWinRecord _record)
    {
        type = UGCRecordType.BaseIslandDefendWin;
        sn = (int)_record._sn;
        ts = (int)_record._ts;
        read = _record._read;
    }
    public UGCRecord(NetClient.UgcResIslandDefenseWinRecord _record)
    {
        type = UGCRecordType.ResIslandDefendWin;
        sn = (int)_record._sn;
        ts = (int)_record._ts;
        read = _record._read;
    }

}
