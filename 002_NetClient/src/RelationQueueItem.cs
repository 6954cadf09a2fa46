using System.Collections.Generic;

/// <summary>
/// Remark:关系封装数据
/// </summary>
public class RelationQueueItem
{
    /// <summary>
    /// 父节点
    /// </summary>
    public RelationQueueItem parent = null;

    /// <summary>
    /// ID
    /// </summary>
    public int id = -1;

    /// <summary>
    /// 子节点
    /// </summary>
    public List<RelationQueueItem> children = new List<RelationQueueItem>();

}
