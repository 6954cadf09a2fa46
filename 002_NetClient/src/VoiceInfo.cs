/*
 * Plain data holders for a recorded voice message's duration and texts and for a world boss's ID,
 * level, team and name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

#region 录音语音消息信息
public class VoiceInfo
{
    public float time;//语音时长
    public string contentInfo;//录音文本内容
    public string interpretTxt;//翻译文本
}
#endregion

#region 世界Boss信息
public class BossInfo
{
    public int bossID;//boss World表的ID
    public int bossLevel; //Boss等级
    public int teamID;
    public string bossName;//boss名字
}
#endregion
