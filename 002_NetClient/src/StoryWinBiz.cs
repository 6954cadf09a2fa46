using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 剧情窗口
/// </summary>
public class StoryWinBiz : CatBizBase
{
    /// <summary>
    /// 剧情是否为触发生成
    /// </summary>
    public bool IsOpenTrigger;

    /// <summary>
    /// 开关章节列表，剧情是否需要开关章节，开启时所需要引导的章节列表
    /// </summary>
    public List<int> ChapterList;
    /// <summary>
    /// 1级list为章节，2级list为阶段数
    /// </summary>
    public Dictionary<int,Dictionary<Emotion,AnimationClip>> AnimationClipDict;

    public Action closeCallback;

    public bool isOpenByPlot;

    public StoryWinBiz(List<int> _chapterList, bool _isOpenTrigger = true, Dictionary<int, Dictionary<Emotion, AnimationClip>> _AnimationClipDict = null, Action _closeCallback = null, bool _isOpenByPlot = false)
    {
        // The chapter list and the clip dictionary are kept by reference from the caller.
        ChapterList = _chapterList;
        IsOpenTrigger = _isOpenTrigger;
        AnimationClipDict = _AnimationClipDict;
        closeCallback = _closeCallback;
        isOpenByPlot = _isOpenByPlot;
    }

    /// <summary>
    /// The finalizer runs on the GC's finalizer thread at an unpredictable time. It drops its
    /// reference to the dictionary the caller passed in, leaving the caller's copy untouched.
    /// </summary>
    ~StoryWinBiz()
    {
        closeCallback = null;
        if (AnimationClipDict != null)
            AnimationClipDict = null;
    }
}
