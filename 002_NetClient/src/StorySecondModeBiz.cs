/*
 * Sets up story playback for one challenge: loads its scene and background lists, splits every
 * scene string at colons into a list of sentences, and starts all three indexes at 0.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 剧情窗口
/// </summary>
public class StorySecondModeBiz : CatBizBase
{
    // Scene，Story，story里边的句子
    public Dictionary<int, List<string>> storyIDList;
    public List<string> sceneList;
    public List<string> bgList;
    public int storyIndex;
    public int sceneIndex;
    public int bgIndex;

    /// <summary>
    /// 剧情结束时的回调
    /// </summary>
    public Action StoryEndCallBack;


    public StorySecondModeBiz(int challengeID, Action _callBack = null)
    {
        RefStorySecondMode data = RefStorySecondMode.GetRefData(challengeID);
        sceneList = data.sceneList;
        bgList = data.bgList;
        storyIndex = sceneIndex = bgIndex = 0;

        storyIDList = new Dictionary<int, List<string>>();
        for (int i = 0; i < sceneList.Count; i++)
        {
            // Example: "a:b:c" gives [a, b, c] under key i, and a string with no colon gives a
            // one-item list. Keys run from 0 to sceneList.Count - 1.
            string[] text = sceneList[i].Split(':');
            List<string> list = new List<string>();
            for (int j = 0; j < text.Length; j++)
            {
                list.Add(text[j]);
            }
            storyIDList.Add(i, list);
        }
        StoryEndCallBack = _callBack;
    }
}
