/*
 * A HeroHall that has not reached its conditional stage shows a tip naming the
 * LuckdrawUnLockStageCondition challenge and stops, while other building types skip this check.
 * Otherwise it builds a LuckDrawBiz from stored luck-draw data. After the city looks at the
 * building, it opens LuckDrawWin and sets shadow strength to 0.
 */
using UnityEngine;

/// <summary>
/// action
/// 事件判断都在这里处理
/// 界面的显隐有界面自己处理
/// 转发场景
/// </summary>
public class LuckDrawSubject : IBuildingHandle, ILuckDraw
{
    #region implement absbuilding
    public void Execute(BuildingBase _building)
    {
        if (_building is HeroHall && !((HeroHall)_building).isConditionalStageReached)
        {
            RefChallenge _itemRef = RefChallenge.GetRefdata(Singleton<GeneralDefine>.Instance.LuckdrawUnLockStageCondition);
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondFlashCard_Tips", GameMessage.GetLang(_itemRef.name)), 200f, 1f);
            return;
        }

        ILuckDrawData einter = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
        LuckDrawBiz luckDrawBiz = new LuckDrawBiz(einter.GetLuckDrawData());
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // Nothing opens when the current stage is not a MainStage.
        if (stage != null)
        {
            stage.MainCityPresent.LookAtBuilding((BuildingType)_building.buildingData.buildingId, () =>
            {
                Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawWin", luckDrawBiz, null);
                SingletonMonoBehaviour<CityWeatherManager>.Instance.SetShadowStrength(0);
            });
        }
    }
    #endregion
}
