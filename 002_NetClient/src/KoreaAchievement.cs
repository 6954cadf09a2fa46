/*
 * Passes achievement ids reported by the server to the platform SDK's unlock call. Init registers
 * a handler for the server's achievement notification, and UnInit removes it.
 * QueryGoogleAchievement sends a request, and its reply is handled the same way as the
 * notification. Both paths log each id, cast it to AchievementsType and unlock only those ids that
 * pass CheckCompleted against the whole id list.
 */
using UnityEngine;
using NetClient;
using System;

/// <summary>
/// 单例--用于处理韩国相关谷歌成就逻辑
/// </summary>
public class KoreaAchievement : Singleton<KoreaAchievement>
{
    public void Init()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.GoogleAchievementsNotify, OnCompleteAchievementNotify);
    }
    public void UnInit()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.GoogleAchievementsNotify, OnCompleteAchievementNotify);
    }

    public void QueryGoogleAchievement()
    {
        GoogleQueryAchievements _proto = new GoogleQueryAchievements();
        ProtoSend _send = new ProtoSend(OutCodes.GoogleQueryAchievements, MessageType.Request, 122, _proto, true);
        LogicSession.Instance.Send(_send, OnQueryGoogleAchievementCallBack, false);
    }

    private void OnQueryGoogleAchievementCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            // On a successful reply, unpack the id list, log every id, then unlock each id whose
            // place in the chain is satisfied.
            case InCodes.GoogleQueryAchievementsOk:
                GoogleQueryAchievementsOk _proto = new GoogleQueryAchievementsOk();
                _callBack.UnPack<GoogleQueryAchievementsOk>(_proto);
                for (int i = 0; i < _proto._ids.Count; i++)
                {
                    CatDebugger.Log(string.Format("韩国谷歌成就查询服务端已完成成就Id：{0}", _proto._ids[i]));
                }
                for (int i = 0; i < _proto._ids.Count; i++)
                {
                    AchievementsType _tmpType = (AchievementsType)_proto._ids[i];
                    if (CheckCompleted(_tmpType, _proto._ids))
                    {
                        CompleteAchievement(_tmpType);
                    }
                }
                break;
            // A failed query is ignored, so nothing is unlocked.
            case InCodes.OpNg:
                break;
        }
    }

    private void OnCompleteAchievementNotify(ProtoRecv _callBack)
    {
        GoogleAchievementsNotify _proto = new GoogleAchievementsNotify();
        _callBack.UnPack<GoogleAchievementsNotify>(_proto);

        for (int i = 0; i < _proto._ids.Count; i++)
        {
            CatDebugger.Log(string.Format("韩国谷歌成就服务端下发已完成成就Id：{0}", _proto._ids[i]));
        }

        for (int i = 0; i < _proto._ids.Count; i++)
        {
            // Each byte id is cast straight to the enum. An id that CheckCompleted does not match
            // falls to its default case and is skipped.
            AchievementsType _tmpType = (AchievementsType)_proto._ids[i];
            if (CheckCompleted(_tmpType, _proto._ids))
            {
                CompleteAchievement(_tmpType);
            }
        }
    }

    /// <summary>
    /// Logs the type and asks the third-party platform singleton to unlock it. Nothing here records
    /// earlier unlocks, so a repeated id is sent again.
    /// </summary>
    private void CompleteAchievement(AchievementsType _type)
    {
        CatDebugger.Log(string.Format("韩国谷歌成就向SDK请求完成类型：{0}",_type));
        Singleton<ThirdPlatformManager>.Instance.UnlockAchievementsID(_type);
    }

    /// <summary>
    /// The achievements form a chain: HeroNum, BattleNum, HomeLevel, WeaponsLevel, UGCNum. Each one
    /// after the first counts as complete only when it and the one before it both appear in the
    /// list. Example: ids {HeroNum, HomeLevel} unlock only HeroNum, because HomeLevel also needs
    /// BattleNum.
    /// </summary>
    private bool CheckCompleted(AchievementsType _type,System.Collections.Generic.List<byte> _list)
    {
        switch (_type)
        {
            case AchievementsType.GoogleAchievementsType_HeroNum:
                return _list.Contains((byte)AchievementsType.GoogleAchievementsType_HeroNum);
            case AchievementsType.GoogleAchievementsType_BattleNum:
                return _list.Contains((byte)AchievementsType.GoogleAchievementsType_HeroNum)
                    && _list.Contains((byte)AchievementsType.GoogleAchievementsType_BattleNum);
            case AchievementsType.GoogleAchievementsType_HomeLevel:
                return _list.Contains((byte)AchievementsType.GoogleAchievementsType_BattleNum)
                    && _list.Contains((byte)AchievementsType.GoogleAchievementsType_HomeLevel);
            case AchievementsType.GoogleAchievementsType_WeaponsLevel:
                return _list.Contains((byte)AchievementsType.GoogleAchievementsType_HomeLevel)
                    && _list.Contains((byte)AchievementsType.GoogleAchievementsType_WeaponsLevel);
            case AchievementsType.GoogleAchievementsType_UGCNum:
                return _list.Contains((byte)AchievementsType.GoogleAchievementsType_WeaponsLevel)
                && _list.Contains((byte)AchievementsType.GoogleAchievementsType_UGCNum);
            default:
                return false;
        }
    }
}
