/*
 * Executing this building only shows the CoomingSoon localized tip; no window opens and no data is
 * read.
 */
using UnityEngine;

/// <summary>
/// action
/// 事件判断都在这里处理
/// 界面的显隐有界面自己处理
/// 转发场景
/// </summary>
public class PVPStudySubject : IBuildingHandle, IWarCollege
{
    #region implement absbuilding
    public void Execute(BuildingBase _building)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200f, 1f);
    }
    #endregion
}
