/*
 * Drives one hero garrison slot of a building. Init records the owning BuildingStationBiz, the
 * slot index and the lock state, and hides every state panel. StationHero then shows either the
 * add-hero button or the stationed hero's portrait. A click reports the interaction through
 * UIRootTwoD, then reacts to the building's station state. It opens the candidate list only when
 * the slot is unlocked, the building is vacant and at least one candidate remains. Otherwise it
 * shows a localized tip and, in some cases, plays a refusal sound.
 */
using UnityEngine;
using Debugger = UnityEngine.Debug;
using UnityEngine.UI;
using static HeroModule;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HeroStationController : MonoBehaviour, IPointerClickHandler {
    const float TALKINFO_SUSTAIN_TIME = 2f;
    public GameObject goUnlock;
    public GameObject goAddHero;
    public GameObject goHeroInfo;
    public HeroPortraitCtrl heroProtrait;
    private int blk;

    int index {
        get {
            return blk;
        }
        set {
            blk = value;
        }
    }
    private bool isUnLock;

    private BuildingStationBiz biz;

    /// <summary>
    /// Must be called before StationHero or a click, since both read biz, index and isUnLock.
    /// </summary>
    public void Init(BuildingStationBiz _biz, int _index, bool _isUnLock) {
        biz = _biz;
        index = _index;
        isUnLock = _isUnLock;
        goUnlock.SetActive(!_isUnLock);
        goAddHero.SetActive(false);
        goHeroInfo.SetActive(false);
    }

    /// <summary>
    /// An id of 0 means an empty slot: the add button is shown and the portrait is left as it was.
    /// </summary>
    public void StationHero(int _actorId) {
        if (isUnLock) {
            goAddHero.SetActive(_actorId == 0);
            goHeroInfo.SetActive(_actorId == 0 ? false : true);
            HeroModule.BoHeroInfoStruct bh = HeroModule.BizHero.GetBoHeroData (_actorId);
            if (_actorId > 0) {
                heroProtrait.SetContent(bh.id,bh.rankLevel,bh.level,bh.starLevel);
            }
        }
        else {
            // A locked slot changes no panel; it only logs.
            CatDebugger.Log(string.Format("{0} 号驻扎位置没有解锁，不能驻扎英雄！", index));
        }
    }

    public void OnPointerClick (PointerEventData eventData) {
        // Sent on every click, before the lock and state checks.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp (this.gameObject);
        if (isUnLock) {
            // States not listed here do nothing beyond the report above.
            switch (biz.buildingData.stationState) {
                case BuildingStationState.Stationing:
                    GameMessage.TipsMessage(GameMessage.GetLang("GarrisoningTip"),200,1);
                    break;
                case BuildingStationState.Award:
                    GameMessage.TipsMessage(GameMessage.GetLang("GarrisonAwardTip"),200,1);
                    break;
                case BuildingStationState.Vacant:
                    // Sorting runs before the pool is read for emptiness and passed to the window.
                    biz.SortStationCandidate();
                    if (biz.SortedCandidatePool != null && biz.SortedCandidatePool.Count > 0) {
                        Singleton<UIWindowController>.Instance.OpenWindow("StationCandidateListWin",biz,null);
                        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", this.transform.position);
                    }
                    else {
                        GameMessage.TipsMessage(GameMessage.GetLang("AllHeroStationingTip"),200,1);
                        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_UI_nop", this.transform.position);
                    }
                    break;
            }
        }
        else {
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_UI_nop", this.transform.position);
            // The tip gets the localized building name and the unlock level that
            // QueryStationSlotUnLockLevel returns for this slot's index.
            GameMessage.TipsMessage(GameMessage.GetLang("StationSlotUnLockTip",GameMessage.GetLang(biz.buildingInfo.Name),biz.QueryStationSlotUnLockLevel(index)),200,1);
        }
    }
}
