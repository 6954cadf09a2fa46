/// <summary>
/// Stores a condition id passed at construction and exposes it read-only; its reconnect and dispose
/// hooks only call the base class.
/// </summary>
public class HeroArraySuccessBiz : CatBizBase
{
    #region private
    private int _condition;//条件
    #endregion

    public HeroArraySuccessBiz(int _id)
    {
        condtion = _id;
    }

    public int condtion
    {
        get
        {
            return _condition;
        }
        private set
        {
            _condition = value;
        }
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
