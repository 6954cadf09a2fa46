/// <summary>
/// 自建兵营类型
/// Named by text in RefBarrackForUGC; an actor not from a barrack has None.
/// </summary>
public enum UGCBarrackType
{
    None,
}
