using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 剧情窗口By副本
/// </summary>
public class StoryModeBiz : CatBizBase
{

    public List<int> storyIDList;
    public bool isInchapter;

    /// <summary>
    /// 剧情开启
    /// </summary>
    /// <param name="_storyIDList">开启的剧情列表（ID）</param>
    /// <param name="_isInchapter">是否第一次到这个关卡开启</param>
    public StoryModeBiz(List<int> _storyIDList, bool _isInchapter = true)
    {
        // The caller's list is stored by reference, not copied.
        storyIDList = _storyIDList;
        isInchapter = _isInchapter;
    }
}
