/*
 * Builds the hero skill training window, which has a normal tab (one special-skill panel, two
 * moba-skill panels and one panel for three rage skills) and a UGC tab with four slots, plus a
 * detail popup and cost readouts. Every sub-panel reads levels, states and costs from one shared
 * HeroSkillTrainBiz and subscribes to its view-change events to mark the selected skill and to
 * fill the popup. OnInitGUI binds controls, AddSubscribe takes the biz from windowBiz and
 * initialises each panel with skill ids from the hero's RefActor row, and OnAfterOpen wires
 * buttons and upgrade callbacks that all use that biz. A press on an upgrade button runs the Fake
 * path (check, FakeHeroSkillUp, redraw with effect), and its end sends RequestSkillUpgradeOnekey,
 * whose callback redraws without effect. OnPreClose removes the listeners and disposes every panel
 * with its event handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// OnEscapeClick at the end closes an open detail view first and returns true only when no detail
/// view was open.
/// </summary>
public class HeroSkillTrainWin : UIBaseWindow, IEscapeClickHandler {
    #region class

    /// <summary>
    /// Panel for one upgradable skill, used for the special skill and each moba skill: icon, level,
    /// name, a state tip or two cost slots, and a continuous upgrade button. BindController must
    /// run before Init, and Init before ShowSkillInfo, because ShowSkillInfo reads skillId and biz.
    /// </summary>
    private class SkillUpgradePanelStyle01 {
        private GameObject parent;
        private HeroSkillTrainBiz biz;
        private int skillId; //唯一标识
        private GameObject goSelected;
        private Image imgIcon;
        private Image imgFrame;
        private Button btnViewSkillInfo;
        private Text txtLevel;
        private Text txtName;
        private HeroSkillContinuousButton btnUpgrade;
        private GameObject goLock;
        private Text txtUnLockTip;
        private GameObject levelUpEffectPoint;
        private LevelUpEffect levelEffect;
        //Common
        private GameObject goCost;
        CostItemPanel costPanel01;
        CostItemPanel costPanel02;
        
        private Action fakeSkillUpEndCallBack;
        /// <summary>
        /// 绑定控件
        /// </summary>
        /// <param name="_parent"></param>
        public void BindController(GameObject _parent) {
            parent = _parent;
            goSelected = parent.transform.Find("Go_Selected").gameObject;
            imgIcon = _parent.GetChildControl<Image>("Go_SkillIcon/Img_Icon");
            imgFrame = _parent.GetChildControl<Image>("Go_SkillIcon/Img_Frame");
            btnViewSkillInfo = _parent.GetChildControl<Button>("Btn_Click");
            txtLevel = _parent.GetChildControl<Text>("Go_SkillIcon/Txt_Level");
            txtName = _parent.GetChildControl<Text>("Go_SkillInfo/Txt_SkillName");
            btnUpgrade = _parent.GetChildControl<HeroSkillContinuousButton>("Btn_Upgrade");
            txtUnLockTip = _parent.GetChildControl<Text>("Go_SkillInfo/Txt_Tip");
            goLock = _parent.transform.Find("Go_SkillIcon/Go_Lock").gameObject;
            //Common
            goCost = _parent.transform.Find("Go_SkillInfo/Go_Cost").gameObject;
            levelUpEffectPoint = _parent.transform.Find("Go_LevelUp").gameObject;
            //
            costPanel01 = new CostItemPanel();
            costPanel01.BindController(_parent.transform.Find("Go_SkillInfo/Go_Cost/Go_ItemCost0").gameObject);
            costPanel02 = new CostItemPanel();
            costPanel02.BindController(_parent.transform.Find("Go_SkillInfo/Go_Cost/Go_ItemCost1").gameObject);
        }

        /// <summary>
        /// Runs many times: on AddSubscribe, on hero change and on state switch. Removing the
        /// handler before adding it keeps exactly one ViewSkillChangeEvent subscription per panel.
        /// The direct OnViewSkillChange call syncs the selection mark at once instead of waiting
        /// for the next event.
        /// </summary>
        public void Init(int _skillId, HeroSkillTrainBiz _biz) {
            skillId = _skillId;
            biz = _biz;
            OnViewSkillChange();
            biz.ViewSkillChangeEvent -= OnViewSkillChange;
            biz.ViewSkillChangeEvent += OnViewSkillChange;
        }

        public void SetActive(bool _active) {
            parent.gameObject.SetActive(_active);
        }

        /// <summary>
        /// 绑定对应技能数据
        /// </summary>
        /// <param name="_showEffect"></param>
        public void ShowSkillInfo(bool _showEffect) {
            RefSkill refSkill = RefSkill.GetRefData(skillId);
            RefSkillLevel _levelRef = RefSkillLevel.GetRefData(skillId);//对应技能表
            RefIcon.SetSprite(imgIcon, refSkill.Icon);
            txtLevel.text = biz.QuerySkillLevel(skillId).ToString();
            txtName.text = GameMessage.GetLang(_levelRef.NameKey);
            // The next level, used only for the LevelLimit tip; for example, at current level 4 it
            // asks the hero-level requirement of level 5.
            int _targetLevel = biz.QuerySkillLevel(skillId) + 1;
            HeroSkillTrainBiz.SkillState state = HeroSkillTrainBiz.QuerySkillState(biz.ActorId,skillId,biz.QuerySkillLevel(skillId));
            
            ///check1: 等级是否满足要求
            goCost.SetActive(state == HeroSkillTrainBiz.SkillState.Upable);
            // The lock overlay shows only for Lock, so MaxLevel and LevelLimit show a tip without
            // the overlay.
            goLock.SetActive(state == HeroSkillTrainBiz.SkillState.Lock);
            btnUpgrade.gameObject.SetActiveEx(state == HeroSkillTrainBiz.SkillState.Upable);
            txtUnLockTip.gameObject.SetActive(state != HeroSkillTrainBiz.SkillState.Upable);
            switch (state) {
                case HeroSkillTrainBiz.SkillState.MaxLevel:
                    txtUnLockTip.text = GameMessage.GetLang("HeroSkillMaxLevelTip");
                    break;
                case HeroSkillTrainBiz.SkillState.Lock:
                    txtUnLockTip.text = HeroSkillTrainBiz.MaskSkillUnLockDescription(skillId);
                    break;
                case HeroSkillTrainBiz.SkillState.LevelLimit:
                    int _level = HeroSkillTrainBiz.QuerySkillUpgradeLevelRequire(skillId, _targetLevel);
                    txtUnLockTip.text = string.Format(GameMessage.GetLang("HeroSkillUpgradeTip"), _level);
                    break;
                case HeroSkillTrainBiz.SkillState.Upable:
                    // Cost slots are filled only in the Upable state; in every other state goCost
                    // is hidden.
                    RefreshCost();
                    break;
            }

            // The frame effect is stopped and then replayed, so a quick second level-up restarts
            // it. A pooled LevelUpEffect is parented under levelUpEffectPoint at local zero
            // position, identity rotation and unit scale, then triggered.
            if (_showEffect) {
                Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject, "UI_HeroSkillTrain_1");
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgFrame.gameObject, "UI_HeroSkillTrain_1", 1, true, WindowType.Normal);
                levelEffect = LevelUpEffectPool.RequireLevelUpEffect();
                levelEffect.transform.SetParentEx(levelUpEffectPoint.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                levelEffect.Trigger();
            }
            else {
                Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject, "UI_HeroSkillTrain_1");
                if (levelEffect != null) {
                    levelEffect.Stop();
                    levelEffect = null;
                }
            }
        }
        /// <summary>
        /// Reads the requirements of the next level (current + 1) for cost slots 0 and 1 and hides
        /// a slot whose value is 0 or less. The amount needed comes from CalculateItemNeed for the
        /// same skill, level and slot index.
        /// </summary>
        public void RefreshCost() {
            int _need = 0;
            int _costId = 0;
            int _itemQuantity = 0;
            int _currentSkillLevel = biz.QuerySkillLevel(skillId);
            _costId = HeroSkillTrainBiz.QueryCostId(skillId, _currentSkillLevel + 1, 0);
            _itemQuantity = HeroSkillTrainBiz.QueryCostId(skillId, _currentSkillLevel + 1, 1);
            //0号
            if (_costId > 0) {
                costPanel01.SetActive(true);
                _need = HeroSkillTrainBiz.CalculateItemNeed(skillId, _currentSkillLevel + 1, 0);
                costPanel01.SetCost(_costId, _need);
            }
            else {
                costPanel01.SetActive(false);
            }
            //1号
            if (_itemQuantity > 0) {
                // Slot 1 shows when the value read for slot 1 is positive, and that value is
                // passed to SetCost as the item id.
                costPanel02.SetActive(true);
                _need = HeroSkillTrainBiz.CalculateItemNeed(skillId, _currentSkillLevel + 1, 1);
                costPanel02.SetCost(_itemQuantity, _need);
            }
            else {
                costPanel02.SetActive(false);
            }
        }
        /// <summary>
        /// 所有升级触发 统一通过Binding绑定
        /// </summary>
        /// <param name="_skillUpcallBack">实施的升级操作的对应回调,传入一个技能id</param>
        public void AddUpgradeEvent(Action<List<int>> _fakeUpStartCallBack,Action<int> _fakeUpCallBack,Action<int> _skillUpcallBack) {
            btnUpgrade
            .AddListener(() => { if (_fakeUpCallBack != null) _fakeUpCallBack(skillId); })
            .OnBegin(()=>{ if (_fakeUpStartCallBack != null) _fakeUpStartCallBack(new List<int>() { skillId}); })
            .OnEnd(fakeSkillUpEndCallBack = ()=>{ if (_skillUpcallBack != null) _skillUpcallBack(skillId); });
        }

        /// <summary>
        /// The lambda reads the skillId field when clicked, so it follows any later Init with
        /// another id.
        /// </summary>
        public void AddViewSkillInfoEvent(Action<int> _callBack) {
            btnViewSkillInfo.onClick.AddListener(() => { if (_callBack != null) _callBack(skillId); });
        }

        /// <summary>
        /// Releases the cost subscriptions, the selection handler, the frame effect, the button
        /// listeners and any held level-up effect. It uses biz, so Init must have run first.
        /// </summary>
        public void Dispose() {
            costPanel01.Dispose();
            costPanel02.Dispose();
            biz.ViewSkillChangeEvent -= OnViewSkillChange;
            Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject);
            btnUpgrade.RemoveListener();
            btnViewSkillInfo.onClick.RemoveAllListeners();
            if (levelEffect != null) {
                levelEffect.Stop();
                levelEffect = null;
            }
        }

        /// <summary>
        /// Shows the highlight only when the biz's viewed skill id equals this panel's id.
        /// </summary>
        private void OnViewSkillChange() {
            goSelected.SetActive(biz.currentViewSkillId == skillId);
        }
    }
    /// <summary>
    /// Panel for the three rage skills, which are upgraded together by one button and one pair of
    /// cost slots. Each skill's icon, level and lock state are drawn by its own RageSkillBehavior.
    /// </summary>
    private class SkillUpgradePanelStyle02 {
        private GameObject parent;
        private List<int> skillIdList;
        private HeroSkillTrainBiz biz;

        private RageSkillBehavior[] rageSkillArray;
        /// <summary>
        /// Display-only entry for one rage skill: icon, level, lock overlay, unlock tip and
        /// selection mark. It has no upgrade button of its own.
        /// </summary>
        class RageSkillBehavior {
            private HeroSkillTrainBiz biz;

            private GameObject goSelected;
            private Image imgIcon;
            private Image imgFrame;
            private Button btnViewSkillInfo;
            private GameObject goUnLock;
            private Text txtName;
            private Text txtLevel;
            private Text txtUnLockTip;

            private int skillId = 1;
            
            public void BindController(GameObject _parent) {
                goSelected = _parent.transform.Find("Go_Selected").gameObject;
                imgIcon = _parent.GetChildControl<Image>("Go_SkillIcon/Img_Icon");
                imgFrame = _parent.GetChildControl<Image>("Go_SkillIcon/Img_Frame");
                btnViewSkillInfo = _parent.GetChildControl<Button>("Btn_Click");
                txtName = _parent.GetChildControl<Text>("Txt_SkillName");
                goUnLock = _parent.transform.Find("Go_SkillIcon/Go_Lock").gameObject;
                txtLevel = _parent.GetChildControl<Text>("Go_SkillIcon/Txt_Level");
                txtUnLockTip = _parent.GetChildControl<Text>("Txt_UnlockLevel");
            }

            public void Init(int _skillId,HeroSkillTrainBiz _biz) {
                skillId = _skillId;
                biz = _biz;
                OnViewSkillChange();
                biz.ViewSkillChangeEvent -= OnViewSkillChange;
                biz.ViewSkillChangeEvent += OnViewSkillChange;
            }

            /// <summary>
            /// 技能数据初始化
            /// </summary>
            /// <param name="_showEffect"></param>
            public void ShowSkillInfo(bool _showEffect) {
                string icon = RefSkill.GetRefData(skillId).Icon;
                RefIcon.SetSprite(imgIcon, icon);
                int level = biz.QueryCurrentHeroLevel();
                int skillLevel = biz.QuerySkillLevel(skillId);
                txtLevel.text = skillLevel.ToString();//Lv的文字表记
                
                HeroSkillTrainBiz.SkillState state = HeroSkillTrainBiz.QuerySkillState(biz.ActorId,skillId,1);
                bool unLock = state != HeroSkillTrainBiz.SkillState.Lock;
                txtName.gameObject.SetActive(unLock);
                goUnLock.SetActive(!unLock);
                txtUnLockTip.gameObject.SetActive(!unLock);

                if (!unLock) {
                    txtUnLockTip.text = HeroSkillTrainBiz.MaskSkillUnLockDescription(skillId);
                }

                // Only the frame effect is played here; the pooled level-up effect belongs to the
                // parent Style02 panel.
                if (_showEffect) {
                    Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(imgFrame.gameObject, "UI_HeroSkillTrain_1", 1, true, WindowType.Normal);
                }
                else {
                    Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject);
                }
            }

            public void AddClickEvent(Action<int> _callBack) {
                btnViewSkillInfo.onClick.AddListener(()=> { if (_callBack!=null) _callBack(skillId); });
            }

            public void Dispose() {
                biz.ViewSkillChangeEvent -= OnViewSkillChange;
                btnViewSkillInfo.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(imgFrame.gameObject);
            }

            private void OnViewSkillChange() {
                goSelected.SetActive(biz.currentViewSkillId == skillId);
            }
        }

        //Common
        private GameObject goCost;
        CostItemPanel costPanel01;
        CostItemPanel costPanel02;
        private Text txtTip;

        //Fake
        private HeroSkillContinuousButton btnUpgrade;
        private Action fakeSkillUpEndCallBack;

        private GameObject levelUpEffectPoint;
        private LevelUpEffect levelEffect;
        /// <summary>
        /// The array size of 3 fixes how many rage entries exist. BindController binds one child
        /// per index, with the path built from that index, and Init reads the first three ids of
        /// the list.
        /// </summary>
        public SkillUpgradePanelStyle02() {
            rageSkillArray = new RageSkillBehavior[3];
        }

        public void BindController(GameObject _parent) {
            parent = _parent;
            //Fake
            btnUpgrade = _parent.GetChildControl<HeroSkillContinuousButton>("Go_Upgrade/Btn_Upgrade");
            //Common
            goCost = _parent.transform.Find("Go_Upgrade/Go_Cost").gameObject;

            costPanel01 = new CostItemPanel();
            costPanel01.BindController(_parent.transform.Find("Go_Upgrade/Go_Cost/Go_ItemCost0").gameObject);

            costPanel02 = new CostItemPanel();
            costPanel02.BindController(_parent.transform.Find("Go_Upgrade/Go_Cost/Go_ItemCost1").gameObject);

            levelUpEffectPoint = _parent.transform.Find("Go_LevelUp").gameObject;

            txtTip = _parent.GetChildControl<Text>("Go_Upgrade/Txt_UnlockTip");

            for (int i = 0; i < rageSkillArray.Length; i++) {
                rageSkillArray[i] = new RageSkillBehavior();
                rageSkillArray[i].BindController(_parent.transform.Find(StringUtil.StringBuild("Go_RageSkillList/Go_RageSkill", i)).gameObject);
            }
        }

        /// <summary>
        /// _skillIdList needs at least three entries. Entry i goes to rageSkillArray[i], and the
        /// whole list is kept for the shared cost and upgrade calls.
        /// </summary>
        public void Init(List<int> _skillIdList,HeroSkillTrainBiz _biz) {
            skillIdList = _skillIdList;
            biz = _biz;
            for (int i = 0; i < rageSkillArray.Length; i++) {
                rageSkillArray[i].Init(_skillIdList[i], biz);
            }
        }

        public void SetActive(bool _active) {
            parent.gameObject.SetActive(_active);
        }

        /// <summary>
        /// Group upgrade: every phase passes the full skillIdList, so the window's List&lt;int&gt;
        /// overloads of FakeSkillUprade and RequestSkillUpgrade are the ones bound here.
        /// </summary>
        public void AddUpgradeEvent(Action<List<int>> _fakeUpStartCallBack, Action<List<int>> _fakeUpCallBack, Action<List<int>> _skillUpcallBack) {
            btnUpgrade
            .AddListener(() => { if (_fakeUpCallBack != null) _fakeUpCallBack(skillIdList); })
            .OnBegin(() => { if (_fakeUpStartCallBack != null) _fakeUpStartCallBack(skillIdList); })
            .OnEnd(fakeSkillUpEndCallBack = () => { if (_skillUpcallBack != null) _skillUpcallBack(skillIdList); });
        }

        /// <summary>
        /// The same view callback goes to all three entries, and each entry passes its own skill
        /// id.
        /// </summary>
        public void AddViewSkillInfoEvent(Action<int> _callBack) {
            for (int i = 0; i < rageSkillArray.Length; i++) {
                rageSkillArray[i].AddClickEvent(_callBack);
            }
        }

        /// <summary>
        /// Disposes both cost slots, the upgrade button listener, any held level-up effect and each
        /// rage entry's handlers.
        /// </summary>
        public void Dispose() {
            costPanel01.Dispose();
            costPanel02.Dispose();
            btnUpgrade.RemoveListener();
            if (levelEffect != null) {
                levelEffect.Stop();
                levelEffect = null;
            }
            for (int i = 0; i < rageSkillArray.Length; i++) {
                rageSkillArray[i].Dispose();
            }

        }

        /// <summary>
        /// Merges the three states with a fixed priority. max holds only when all three are
        /// MaxLevel; otherwise locked wins if any is Lock, then levelLimit if any is LevelLimit,
        /// and if none applies the cost is shown. For example, MaxLevel, Lock, Upable gives the
        /// unlock tip, and Upable, LevelLimit, Upable gives the level tip.
        /// </summary>
        public void ShowSkillInfo(bool _showEffect) {
            for (int i = 0; i < rageSkillArray.Length; i++) {
                rageSkillArray[i].ShowSkillInfo(_showEffect);
            }
            HeroSkillTrainBiz.SkillState state1 = HeroSkillTrainBiz.QuerySkillState(biz.ActorId,skillIdList[0],biz.QuerySkillLevel(skillIdList[0]));
            HeroSkillTrainBiz.SkillState state2 = HeroSkillTrainBiz.QuerySkillState(biz.ActorId, skillIdList[1], biz.QuerySkillLevel(skillIdList[1]));
            // Both the target level and the hero-level requirement in the tip come from the third
            // skill in the list.
            int _targetLevel = biz.QuerySkillLevel(skillIdList[2]) + 1;
            HeroSkillTrainBiz.SkillState state3 = HeroSkillTrainBiz.QuerySkillState(biz.ActorId, skillIdList[2], biz.QuerySkillLevel(skillIdList[2]));

            bool max = state1 == HeroSkillTrainBiz.SkillState.MaxLevel && state2 == HeroSkillTrainBiz.SkillState.MaxLevel && state3 == HeroSkillTrainBiz.SkillState.MaxLevel;
            bool locked = state1 == HeroSkillTrainBiz.SkillState.Lock || state2 == HeroSkillTrainBiz.SkillState.Lock || state3 == HeroSkillTrainBiz.SkillState.Lock;
            bool levelLimit = state1 == HeroSkillTrainBiz.SkillState.LevelLimit || state2 == HeroSkillTrainBiz.SkillState.LevelLimit || state3 == HeroSkillTrainBiz.SkillState.LevelLimit;

            goCost.SetActive(!max && !locked && !levelLimit);
            btnUpgrade.gameObject.SetActiveEx(!max && !locked && !levelLimit);
            txtTip.gameObject.SetActive(max || locked || levelLimit);
            
            if (max) {
                txtTip.text = GameMessage.GetLang("HeroSkillMaxLevelTip");
            }else
            if (locked) {
                txtTip.text = GameMessage.GetLang("RageSkillUnLockTip");
            }else
            if (levelLimit) {
                int _level = HeroSkillTrainBiz.QuerySkillUpgradeLevelRequire(skillIdList[2], _targetLevel);
                txtTip.text = string.Format(GameMessage.GetLang("HeroSkillUpgradeTip"), _level);
            }else {
                RefreshCost();
            }

            //显示升级特效
            if (_showEffect) {
                // A pooled LevelUpEffect is placed under levelUpEffectPoint and triggered. A
                // redraw without the flag stops it and drops the reference.
                levelEffect = LevelUpEffectPool.RequireLevelUpEffect();
                levelEffect.transform.SetParentEx(levelUpEffectPoint.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                levelEffect.Trigger();
            }
            else {
                if (levelEffect != null) {
                    levelEffect.Stop();
                    levelEffect = null;
                }
            }
        }

        /// <summary>
        /// Uses the first skill's current level for all three skills and takes the cost item id
        /// from the first skill's next level. It then sums each skill's need for that slot; for
        /// example, if each skill needs 200 of the slot-0 item, the slot shows 600.
        /// </summary>
        private void RefreshCost() {
            int _costId = 0;
            int _allNeed = 0;
            int _itemQuantity = 0;
            int _currentSkillLevel = biz.QuerySkillLevel(skillIdList[0]);
            _costId = HeroSkillTrainBiz.QueryCostId(skillIdList[0], _currentSkillLevel + 1, 0);
            if (_costId > 0) {
                costPanel01.SetActive(true);
                for (int i = 0; i < skillIdList.Count; i++) {
                    _allNeed += HeroSkillTrainBiz.CalculateItemNeed(skillIdList[i], _currentSkillLevel + 1, 0);
                }
                costPanel01.SetCost(_costId, _allNeed);
            }
            else {
                costPanel01.SetActive(false);
            }
            
            // Resets the total so slot 1 does not add onto the slot-0 sum.
            _allNeed = 0;
            _costId = HeroSkillTrainBiz.QueryCostId(skillIdList[0], _currentSkillLevel + 1, 1);
            if (_costId > 0) {
                costPanel02.SetActive(true);
                _itemQuantity = HeroSkillTrainBiz.QueryItemQuantity(skillIdList[0], _currentSkillLevel + 1, 1);
                for (int i = 0; i < skillIdList.Count; i++) {
                    _allNeed += HeroSkillTrainBiz.CalculateItemNeed(skillIdList[i], _currentSkillLevel + 1, 1);
                }
                costPanel02.SetCost(_costId, _allNeed);
            }
            else {
                costPanel02.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Detail popup driven by biz events. ViewSkillChangeEvent redraws it for a normal skill and
    /// ViewUGCSkillChangeEvent for a UGC slot, and each hides it when nothing is being viewed.
    /// </summary>
    private class SkillInfoPanel {
        public GameObject parent;
        private Image imgIcon;
        private Image imgFrame;
        private Image imgFrameSpecial;
        private Button btnClose;
        private Text txtName;
        private Text txtLevel;
        private Text txtSkillUseful;
        private Text txtRequirement;
        private Text txtDescriptionNow;
        private Text txtDescriptionNext;
        private int actorId;

        private HeroSkillTrainBiz biz;

        public void BindController(GameObject _parent) {
            parent = _parent;
            imgIcon = _parent.GetChildControl<Image>("Go_SkilInfo/Go_Icon/Img_Skill");
            imgFrame = _parent.GetChildControl<Image>("Go_SkilInfo/Go_Icon/Img_Frame");
            imgFrameSpecial = _parent.GetChildControl<Image>("Go_SkilInfo/Go_Icon/Img_SpecialFrame");
            btnClose = _parent.GetChildControl<Button>("Img_WindowMask");
            txtName = _parent.GetChildControl<Text>("Go_SkilInfo/Go_Name/Txt_Name");
            txtLevel = _parent.GetChildControl<Text>("Go_SkilInfo/Go_Name/Txt_Level");
            txtSkillUseful = _parent.GetChildControl<Text>("Go_SkilInfo/Txt_Type");
            txtRequirement = _parent.GetChildControl<Text>("Go_SkilInfo/Go_Cooldown/Txt_Cooldown");
            txtDescriptionNow = _parent.GetChildControl<Text>("Go_CurrentLevel/Txt_Describe");
            txtDescriptionNext = _parent.GetChildControl<Text>("Go_NextLevel/Txt_Describe");
        }

        /// <summary>
        /// The mask button ends the normal skill view. Both handlers are removed and then re-added,
        /// so repeated Init keeps one subscription each.
        /// </summary>
        public void Init(HeroSkillTrainBiz _biz) {
            biz = _biz;

            btnClose.onClick.AddListener(() => { biz.StopViewSkill(); });
            biz.ViewSkillChangeEvent -= ShowSkillInfo;
            biz.ViewUGCSkillChangeEvent -= ShowUGCSkillInfo;
            biz.ViewSkillChangeEvent += ShowSkillInfo;
            biz.ViewUGCSkillChangeEvent += ShowUGCSkillInfo;
        }

        /// <summary>
        /// biz is cleared after unsubscribing, so the Show methods must not run again until Init
        /// sets it.
        /// </summary>
        public void Dispose() {
            biz.ViewSkillChangeEvent -= ShowSkillInfo;
            biz.ViewUGCSkillChangeEvent -= ShowUGCSkillInfo;
            biz = null;
        }

        /// <summary>
        /// A viewed id of 0 means no normal skill is selected, and the popup is hidden.
        /// </summary>
        public void ShowSkillInfo() {
            int skillId = biz.currentViewSkillId;
            if (skillId == 0) {
                SetActive(false);
            }
            else {
                // Descriptions are built for behaviorActorId. While inSubsidiaryState is set, the
                // overload that also takes biz.ActorId is used.
                int actorId = biz.behaviorActorId;
                int skillLevel = biz.QuerySkillLevel(skillId);
                SetActive(true);
                
                RefSkill _skillRef = RefSkill.GetRefData(skillId);
                RefSkillLevel _levelRef = RefSkillLevel.GetRefData(skillId);//对应技能表
                RefIcon.SetSprite(imgIcon, _skillRef.Icon);
                // Exactly one frame shows: the special frame for the SpecialSkill category and the
                // plain frame otherwise.
                imgFrame.gameObject.SetActive(_levelRef.Category != SkillCategory.SpecialSkill);
                imgFrameSpecial.gameObject.SetActive(_levelRef.Category == SkillCategory.SpecialSkill);
                txtName.text = GameMessage.GetLang(_levelRef.NameKey);
                txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), skillLevel);
                txtSkillUseful.text = HeroSkillTrainBiz.MakeSkillUseDescription(skillId);
                txtRequirement.gameObject.SetActive(true);
                txtRequirement.text = HeroSkillTrainBiz.GetSkillRequirementDescription(_levelRef.Category, skillId);
                txtDescriptionNow.text = !biz.inSubsidiaryState ? HeroSkillTrainBiz.MakeSkillDescription(actorId, skillId, skillLevel) : HeroSkillTrainBiz.MakeSkillDescription(actorId, biz.ActorId, skillId, skillLevel);
                // At max level, the next-level box shows the max tip; otherwise it describes level
                // + 1, so level 3 shows level 4's text.
                bool max = HeroSkillTrainBiz.IsMaxLevel(skillLevel, skillId);
                txtDescriptionNext.text = !max ? (!biz.inSubsidiaryState ? HeroSkillTrainBiz.MakeSkillDescription(actorId, skillId, skillLevel + 1) : HeroSkillTrainBiz.MakeSkillDescription(actorId, biz.ActorId, skillId, skillLevel + 1)) : GameMessage.GetLang("HeroSkillMaxLevelTip");
            }
         }

        /// <summary>
        /// An index of -1 means no UGC slot is viewed. A locked slot is described at level 1. An
        /// unlocked slot uses QueryUGCSkillLevel, which takes only the actor, so every unlocked
        /// slot shows the same level.
        /// </summary>
        public void ShowUGCSkillInfo() {
            //信息计算
            int skillIndex = biz.currentViewUGCSkillIndex;
            if (skillIndex == -1) {
                SetActive(false);
            }
            else {
                int actorId = biz.ActorId;
                HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(actorId);
                bool unLocked = HeroSkillTrainBiz.IsUGCSkillUnLocked(biz.ActorId, skillIndex);
                int skillLevel = !unLocked ? 1 : HeroSkillTrainBiz.QueryUGCSkillLevel(actorId);
                SetActive(true);
                RefIcon.SetSprite(imgIcon, HeroSkillTrainBiz.MakeUGCSkillIcon(actorId, skillIndex));
                imgFrame.gameObject.SetActive(true);
                imgFrameSpecial.gameObject.SetActive(false);
                txtName.text = HeroSkillTrainBiz.MakeUGCSkillName(actorId, skillIndex);
                txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), skillLevel);
                txtSkillUseful.text = HeroSkillTrainBiz.MaskUGCSkillTypeDescription(actorId,biz.currentViewUGCSkillIndex);
                // UGC skills have no requirement line, so it is hidden here; ShowSkillInfo turns
                // it back on.
                txtRequirement.gameObject.SetActive(false);
                txtDescriptionNow.text = HeroSkillTrainBiz.MakeUGCSkillDescription(actorId, skillIndex, skillLevel);
                bool max = HeroSkillTrainBiz.IsMaxUGCLevel(skillLevel);
                txtDescriptionNext.text = !max ? HeroSkillTrainBiz.MakeUGCSkillDescription(actorId, skillIndex, skillLevel + 1) : GameMessage.GetLang("HeroSkillMaxLevelTip");
            }
        }

        public void SetActive(bool _value) {
            parent.SetActive(_value);
        }
    }
    /// <summary>
    /// Tab with four UGC slots and one line describing the next passive boost. The slots are drawn
    /// by UGCSkillInfo and selected through the biz's UGC view index.
    /// </summary>
    private class UGCSkillPanel {
        private class UGCSkillInfo {
            private GameObject parent;
            private GameObject goSelected;
            private Image imgIcon;
            private GameObject goLock;
            private Text txtLevel;
            private Text txtName;
            private Text txtTip;
            private Button button;

            private int index;
            private HeroSkillTrainBiz biz;

            public void BindController(GameObject _parent) {
                parent = _parent;
                goSelected = parent.transform.Find("Go_Selected").gameObject;
                imgIcon = parent.GetChildControl<Image>("Go_SkillIcon/Img_Icon");
                goLock = parent.transform.Find("Go_SkillIcon/Go_Lock").gameObject;
                txtLevel = parent.GetChildControl<Text>("Go_SkillIcon/Txt_Level");
                txtName = parent.GetChildControl<Text>("Go_SkillInfo/Txt_SkillName");
                txtTip = parent.GetChildControl<Text>("Go_SkillInfo/Txt_Tip");
                button = parent.GetChildControl<Button>("Btn_Click") ;
            }

            /// <summary>
            /// Binds and draws in one call. Each redraw clears and re-adds the click listener and
            /// re-syncs the single UGC selection subscription through -= before +=.
            /// </summary>
            public void DisplaySkillInfo(int _index, HeroSkillTrainBiz _biz) {
                biz = _biz;
                index = _index;
                bool unLocked = HeroSkillTrainBiz.IsUGCSkillUnLocked(biz.ActorId, index);
                if (unLocked) {
                    goLock.SetActive(false);
                    txtLevel.text=HeroSkillTrainBiz.QueryUGCSkillLevel(biz.ActorId).ToString();
                    txtTip.text = HeroSkillTrainBiz.MaskUGCSkillTypeDescription(biz.ActorId, index);
                }else {
                    goLock.SetActive(true);
                    txtLevel.text = 1.ToString();
                    // Locked tip texts exist only for indexes 1 to 3; for index 0 the tip keeps
                    // whatever text it already had.
                    switch (index) {
                        case 1: txtTip.text = GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Unlock1");
                            break;
                        case 2: txtTip.text=GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Unlock2");
                            break;
                        case 3:
                            txtTip.text=GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Unlock3");
                            break;
                    }
                }
                txtName.text=HeroSkillTrainBiz.MakeUGCSkillName(biz.ActorId, index);
                RefIcon.SetSprite(imgIcon,HeroSkillTrainBiz.MakeUGCSkillIcon(biz.ActorId, index));
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClick);
                OnViewSkillChange();
                biz.ViewUGCSkillChangeEvent -= OnViewSkillChange;
                biz.ViewUGCSkillChangeEvent += OnViewSkillChange;
            }

            private void OnViewSkillChange() {
                goSelected.SetActive(biz.currentViewUGCSkillIndex == index);
            }
            public void Dispose() {
                button.onClick.RemoveAllListeners();
                if (biz != null)
                    biz.ViewUGCSkillChangeEvent -= OnViewSkillChange;
            }
            /// <summary>
            /// Clicking the slot already being viewed stops the view; clicking any other slot makes
            /// it the viewed one.
            /// </summary>
            private void OnClick() {
                if (biz.currentViewUGCSkillIndex == index)
                    biz.StopViewUGCSkill();
                else
                    biz.TryViewUGCSkill(index);
            }

        }

        private GameObject parent;
        private UGCSkillInfo[] skillPanel; //UGC技能界面的脚本
        private Text txtDescription;
        private HeroSkillTrainBiz biz;


        public void BindController(GameObject _parent) {
            parent = _parent;
            txtDescription = parent.GetChildControl<Text>("Go_Describe/Txt_Des");
            // The count of 4 must match the children Go_UGCSkill0 to Go_UGCSkill3 found below;
            // each slot's array index is also its UGC index in DisplaySkillInfo.
            skillPanel = new UGCSkillInfo[4]; //4个界面
            for (int i = 0; i < skillPanel.Length; i++) {
                skillPanel[i] = new UGCSkillInfo();
                skillPanel[i].BindController(parent.transform.Find(string.Format("Go_UGCSkill{0}", i)).gameObject);
            }
        }

        public void SetActive(bool _active) {
            parent.SetActive(_active);
        }

        public void Init(HeroSkillTrainBiz _biz) {
            biz = _biz;
        }

        public void Dispose() {
            for (int i = 0; i < skillPanel.Length; i++) {
                skillPanel[i].Dispose();
            }
        }
        
        /// <summary>
        /// Redraws all four slots, then the description. At max UGC level it shows the max text;
        /// otherwise it reads ugcPassivitySkillUp at the current level, so that table needs an
        /// entry for every level below max.
        /// </summary>
        public void ShowSkillInfo() {
            //信息绑定
            for (int i = 0; i < skillPanel.Length; i++) {
                skillPanel[i].DisplaySkillInfo(i, biz);
            }

            //信息计算
            int skillLevel = HeroSkillTrainBiz.QueryUGCSkillLevel(biz.ActorId);
            if (HeroSkillTrainBiz.IsMaxUGCLevel(skillLevel)) {
                txtDescription.text = GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Max");
            }else {
                int enhenceNum = Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp[skillLevel];
                txtDescription.text = GameMessage.GetLang("$Win_HeroSkillTrain_UGC_Up", enhenceNum);
            }
        }
    }
    /// <summary>
    /// One cost slot: the item icon and the required count, tinted by whether the player holds
    /// enough, and a button that opens ItemAcquiringWayWin for that item.
    /// </summary>
    public class CostItemPanel {
        private GameObject parent;
        private Image imgIcon;
        private Text txtNum;
        private Button btnSource;

        private int costId;
        private int requireNum;
        /// <summary>
        /// Holds the gold and diamond subscriptions made by SetCost, so Dispose can release them
        /// together.
        /// </summary>
        List<IDisposable> subscribe = new List<IDisposable>();

        public void BindController(GameObject _parent) {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_Icon");
            txtNum = parent.GetChildControl<Text>("Txt_Num");
            btnSource = parent.GetComponent<Button>();
        }

        public void SetActive(bool _active) {
            parent.SetActive(_active);
        }

        /// <summary>
        /// Gold and Diamond costs follow CurrencyMgr streams and redraw on each value pushed. Other
        /// items are drawn at once and then redrawn on ItemStackChangeEvent, with -= before += so
        /// repeated calls keep one item handler.
        /// </summary>
        public void SetCost(int _itemId,int _requireNum ) {
            costId = _itemId;
            requireNum = _requireNum;
            RefUniformItem itemRef = RefUniformItem.GetRefdata(costId);
            switch (itemRef.ItemType) {
                case ItemType.Gold:subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGoldCountChange(x)));
                    break;
                case ItemType.Diamond: subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondCountChange(x))); 
                    break;
                default: RefreshCost();
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemCountChange;
                    Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemCountChange;
                    break;
            }

            btnSource.onClick.AddListener(BtnSource_OnClick);
        }
        
        /// <summary>
        /// Drops every source-button listener, every stored currency subscription and the item
        /// handler, so no redraw reaches a closed window.
        /// </summary>
        public void Dispose() {
            btnSource.onClick.RemoveAllListeners();
            UGUITool.DisposeSubscribeList(subscribe);
            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemCountChange;
        }

        /// <summary>
        /// Only changes to the item shown in this slot trigger a redraw.
        /// </summary>
        private void OnItemCountChange(ItemStack _itemStack) {
            if (_itemStack.Item.UniformRefdata.ItemID == costId) {
                RefreshCost();
            }
        }
        private void OnGoldCountChange(int _count) {
            RefreshCost();
        }
        private void OnDiamondCountChange(int _count) {
            RefreshCost();
        }

        
        /// <summary>
        /// The text shows the required count, not the amount held; the amount held only sets the
        /// colour. For example, holding 50 against 80 required gives red, and holding 80 gives
        /// white. Gold and diamond holdings are also read through ItemManager.GetItemNum here.
        /// </summary>
        private void RefreshCost() {
            int _have = Singleton<ItemManager>.Instance.GetItemNum(costId);
            RefUniformItem itemRef = RefUniformItem.GetRefdata(costId);
            RefIcon.SetSprite(imgIcon, itemRef.Icon);
            txtNum.text = requireNum.ToString();
            txtNum.color = _have >= requireNum ? Constant.CatColorWhite : Constant.CatColorRed;
        }

        /// <summary>
        /// The item id is handed over through the static ItemAcquiringWayWin.ItemId, so it must be
        /// set before the window opens.
        /// </summary>
        private void BtnSource_OnClick() {
            ItemAcquiringWayWin.ItemId = costId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
        }
    }
    #endregion

    GameObject goSwitch;
    Button btnSwitch;
    Image imgSwitch;
    HeroSkillTrainBiz biz;  //视图模型

    Button btnNormalSkill;
    Button btnUGCSkill;
    Image imgNormalSkillMask;
    Image imgUGCSkillMask;  //界面的两个状态

    SkillInfoPanel skillInfoPanel;  //技能详情界面

    Transform normalSkillContainer;
    Transform rageSkillContainer;
    SkillUpgradePanelStyle01 specialSkillPanel;    //绝学
    SkillUpgradePanelStyle01 mobaSkillPanel01; //猴子普通攻击1
    SkillUpgradePanelStyle01 mobaSkillPanel02; //猴子普通攻击2
    SkillUpgradePanelStyle02 rageSkillPanel;
    UGCSkillPanel ugcSkillPanel;

    /// <summary>
    /// Only binds controls and creates the panels; biz is not read here because AddSubscribe
    /// assigns it later.
    /// </summary>
    protected override void OnInitGUI() {
        base.OnInitGUI();
        goSwitch = transform.Find("Go_SubsidiaryState").gameObject;
        btnSwitch = gameObject.GetChildControl<Button>("Go_SubsidiaryState/Btn_Switch");
        imgSwitch = gameObject.GetChildControl<Image>("Go_SubsidiaryState/Btn_Switch");
        normalSkillContainer = transform.Find("Go_SkillTrain/Go_BasicSkill");
        rageSkillContainer = transform.Find("Go_SkillTrain/Go_RageSkill");
        btnNormalSkill = gameObject.GetChildControl<Button>("Go_SkillTrain/Go_BtnList/Btn_NormalSkill");
        btnUGCSkill = gameObject.GetChildControl<Button>("Go_SkillTrain/Go_BtnList/Btn_UGCSkill");
        imgNormalSkillMask = gameObject.GetChildControl<Image>("Go_SkillTrain/Go_BtnList/Btn_NormalSkill/Img_Mask");
        imgUGCSkillMask = gameObject.GetChildControl<Image>("Go_SkillTrain/Go_BtnList/Btn_UGCSkill/Img_Mask");

        specialSkillPanel = new SkillUpgradePanelStyle01();
        specialSkillPanel.BindController(transform.Find("Go_SkillTrain/Go_BasicSkill/Go_SpecialSkill").gameObject);

        mobaSkillPanel01 = new SkillUpgradePanelStyle01();
        mobaSkillPanel01.BindController(transform.Find("Go_SkillTrain/Go_BasicSkill/Go_MobaSkill1").gameObject);

        mobaSkillPanel02 = new SkillUpgradePanelStyle01();
        mobaSkillPanel02.BindController(transform.Find("Go_SkillTrain/Go_BasicSkill/Go_MobaSkill2").gameObject);

        rageSkillPanel = new SkillUpgradePanelStyle02();
        rageSkillPanel.BindController(transform.Find("Go_SkillTrain/Go_RageSkill").gameObject);

        skillInfoPanel = new SkillInfoPanel();
        skillInfoPanel.BindController(transform.Find("Go_SkillInfo").gameObject);

        ugcSkillPanel = new UGCSkillPanel();
        ugcSkillPanel.BindController(transform.Find("Go_SkillTrain/Go_UGCSkill").gameObject);
    }

    /// <summary>
    /// Hides the detail popup so it cannot show a stale skill when the window reopens.
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();
        skillInfoPanel.SetActive(false);
        
    }

    /// <summary>
    /// Uses biz, so AddSubscribe must have assigned it first. Each panel's upgrade delegates have
    /// different types, which picks the int overloads for the three single-skill panels and the
    /// List&lt;int&gt; overloads for the rage panel.
    /// </summary>
    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnNormalSkill.onClick.AddListener(BtnNormalSkill_OnClick);
        btnUGCSkill.onClick.AddListener(BtnUGCSkill_OnClick);
        btnSwitch.onClick.AddListener(BtnSwitch_OnClick);

        biz.HeroChangeEvent += OnCurrentHeroChange;
        //下面所有添加委托回调，实际上还是添加了ST界面上所有的操作回调
        //第一个回调是显示技能详细信息
        //其余回调是技能升级
        specialSkillPanel.AddViewSkillInfoEvent(VeiwSkillInfo);
        specialSkillPanel.AddUpgradeEvent(FakeSkillStartCallBack,FakeSkillUprade,RequestSkillUpgrade);
        mobaSkillPanel01.AddViewSkillInfoEvent(VeiwSkillInfo);
        mobaSkillPanel01.AddUpgradeEvent(FakeSkillStartCallBack, FakeSkillUprade, RequestSkillUpgrade);
        mobaSkillPanel02.AddViewSkillInfoEvent(VeiwSkillInfo);
        mobaSkillPanel02.AddUpgradeEvent(FakeSkillStartCallBack, FakeSkillUprade, RequestSkillUpgrade);
        rageSkillPanel.AddViewSkillInfoEvent(VeiwSkillInfo);
        rageSkillPanel.AddUpgradeEvent(FakeSkillStartCallBack, FakeSkillUprade, RequestSkillUpgrade);

        // On a HeroBreakSuccess message, OnHeroBreak redraws the UGC tab; OnPreClose unregisters
        // it.
        MsgSender.RegisterMsg(SendType.HeroBreakSuccess, OnHeroBreak);
    }

    /// <summary>
    /// Undoes OnAfterOpen and disposes every panel, which drops their biz subscriptions and button
    /// listeners.
    /// </summary>
    protected override void OnPreClose() {
        base.OnPreClose();
        btnNormalSkill.onClick.RemoveAllListeners();
        btnUGCSkill.onClick.RemoveAllListeners();
        btnSwitch.onClick.RemoveAllListeners();

        biz.HeroChangeEvent -= OnCurrentHeroChange;
        specialSkillPanel.Dispose();
        mobaSkillPanel01.Dispose();
        mobaSkillPanel02.Dispose();
        rageSkillPanel.Dispose();
        skillInfoPanel.Dispose();
        ugcSkillPanel.Dispose();
        MsgSender.UnregisterMsg(SendType.HeroBreakSuccess, OnHeroBreak);
        // If the window closes while the subsidiary state is on, HeroInfoWin is told to show
        // biz.ActorId.
        if (biz.hasSubsidiaryState&&biz.inSubsidiaryState) {
            HeroInfoWin win = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
            win.ShowActor(biz.ActorId);
        }
    }

    /// <summary>
    /// Takes biz from windowBiz; if windowBiz is another type, the cast gives null and the next
    /// line throws. Panel ids come from the RefActor row of behaviorActorId, and mobaSkillIds needs
    /// at least two entries and RageSkill_1_Ids at least three.
    /// </summary>
    protected override void AddSubscribe() {
        base.AddSubscribe();
        biz= windowBiz as HeroSkillTrainBiz;
        RefActor refActor=RefActor.GetRefData(biz.behaviorActorId);//获取对应英雄的表数据
        // The switch button shows only when the hero has a subsidiary state, with its sprite set
        // and the image resized to it.
        goSwitch.SetActive(biz.hasSubsidiaryState);
        if (biz.hasSubsidiaryState) {
            RefIcon.SetSprite(imgSwitch,biz.GetSwitchIcon());
            imgSwitch.SetNativeSize();
        }

        specialSkillPanel.Init(refActor.OffsettingSkillId, biz);
        mobaSkillPanel01.Init(refActor.mobaSkillIds[0], biz);
        mobaSkillPanel02.Init(refActor.mobaSkillIds[1], biz);
        rageSkillPanel.Init(refActor.RageSkill_1_Ids, biz);
        skillInfoPanel.Init(biz);
        ugcSkillPanel.Init(biz);
        SwitchSkillPanel();
    }

    #region 技能绑定
    /// <summary>
    /// Selecting the skill already being viewed closes the detail; any other id opens it.
    /// </summary>
    private void VeiwSkillInfo(int _skillId) {
        if (biz.currentViewSkillId != _skillId)
            biz.TryViewSkill(_skillId);
        else biz.StopViewSkill();
    }
    private void FakeSkillStartCallBack(List<int> _skillList) {
        biz.StartFakeSkillUp(_skillList);
    }
    /// <summary>
    /// Per-step handler for a single skill. If the biz allows the upgrade, FakeHeroSkillUp runs
    /// with FakeSkillUpgradeCallBack. Otherwise _desCode picks the lacking item: codes 1 and 3 use
    /// cost slot 0 of the next level, code 2 uses slot 1, and any other code does nothing.
    /// </summary>
    private void FakeSkillUprade(int _skillId) {
        int _desCode = 0;
        if (biz.CheckSkillUpgradable(_skillId, out _desCode)) {
            biz.FakeHeroSkillUp(_skillId, FakeSkillUpgradeCallBack);
        }
        else {
            int _itemNeedId = 0;
            switch (_desCode) {
                case 1:
                    _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillId, biz.QuerySkillLevel(_skillId) + 1, 0);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break; //金钱不足
                case 2: _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillId, biz.QuerySkillLevel(_skillId) + 1, 1);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break; //材料不足
                case 3: //绝学被限制和普通绝学被限制使用钻石解锁
                    _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillId, biz.QuerySkillLevel(_skillId) + 1, 0);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break;
            }
        }
    }
    /// <summary>
    /// Group version for the rage skills. The check and the upgrade take the whole list, but the
    /// lacking item is looked up from the first skill's next level only.
    /// </summary>
    private void FakeSkillUprade(List<int> _skillIdList) {
        int _desCode = 0;
        if (biz.CheckSkillUpgradable(_skillIdList, out _desCode)) {
            biz.FakeHeroSkillUp(_skillIdList, FakeSkillUpgradeCallBack);
        }
        else {
            int _itemNeedId = 0;
            switch (_desCode) {
                case 1:
                    _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillIdList[0], biz.QuerySkillLevel(_skillIdList[0]) + 1, 0);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break;//金钱不足
                case 2: _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillIdList[0], biz.QuerySkillLevel(_skillIdList[0]) + 1, 1);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break; //材料不足
                case 3:
                    _itemNeedId = HeroSkillTrainBiz.QueryCostId(_skillIdList[0], biz.QuerySkillLevel(_skillIdList[0]) + 1, 0);
                    Singleton<ItemManager>.Instance.ProcessItemLack(_itemNeedId); break; //绝学被限制和普通绝学被限制使用钻石解锁
            }
        }
    }
    /// <summary>
    /// Reads the level through the static QuerySkillLevel for biz.ActorId and sends it, with the
    /// id, to RequestSkillUpgradeOnekey; TrueSkillUpgradeCallBack then redraws.
    /// </summary>
    private void RequestSkillUpgrade(int _skillId) {
        int skillTempLevel = HeroSkillTrainBiz.QuerySkillLevel(_skillId, biz.ActorId);
        biz.RequestSkillUpgradeOnekey(_skillId, skillTempLevel, TrueSkillUpgradeCallBack);
    }
    /// <summary>
    /// The first skill's level is sent for the whole list.
    /// </summary>
    private void RequestSkillUpgrade(List<int> _skillIdList ) {
        int skillTempLevel = HeroSkillTrainBiz.QuerySkillLevel(_skillIdList[0],biz.ActorId);
        biz.RequestSkillUpgradeOnekey(_skillIdList, skillTempLevel, TrueSkillUpgradeCallBack);
    }
    /// <summary>
    /// After a successful request, all panels redraw without the level-up effect and the detail
    /// popup refreshes; on failure the display is left as it is.
    /// </summary>
    private void TrueSkillUpgradeCallBack(bool _isSuccess,int _actorId,List<int> _upSkillList) {
        if (_isSuccess) {
            DoSkillLevelBehavior(_upSkillList, false);
            skillInfoPanel.ShowSkillInfo();
        }
    }
    /// <summary>
    /// Does the same redraw as the request callback, but turns on the effect for the panel that
    /// owns the upgraded skill.
    /// </summary>
    private void FakeSkillUpgradeCallBack(bool _isSuccess, int _actorId, List<int> _upSkillList) {
        if (_isSuccess) {
            DoSkillLevelBehavior( _upSkillList,true);
            skillInfoPanel.ShowSkillInfo();
        }
    }
    #endregion
    /// <summary>
    /// Re-runs every panel's Init with the new hero's skill ids, and the -=/+= pairs in Init keep
    /// subscriptions single. Here the switch button follows RefActor.deformationActorId &gt; 0.
    /// </summary>
    private void OnCurrentHeroChange() {
        RefActor refActor = RefActor.GetRefData(biz.behaviorActorId);//获取对应英雄的表数据
        goSwitch.SetActive(refActor.deformationActorId > 0);

        specialSkillPanel.Init(refActor.OffsettingSkillId, biz);
        mobaSkillPanel01.Init(refActor.mobaSkillIds[0], biz);
        mobaSkillPanel02.Init(refActor.mobaSkillIds[1], biz);
        rageSkillPanel.Init(refActor.RageSkill_1_Ids, biz);
        skillInfoPanel.Init(biz);
        ugcSkillPanel.Init(biz);
        SwitchSkillPanel();
    }
    /// <summary>
    /// Only the UGC tab is redrawn; the NormalSkill case does nothing.
    /// </summary>
    private void OnHeroBreak(params object[] objs) {
        switch (biz.viewType) {
            case HeroSkillTrainBiz.ViewType.NormalSkill: break;
            case HeroSkillTrainBiz.ViewType.UGCSkill: ugcSkillPanel.ShowSkillInfo(); break;
        }
    }

    /// <summary>
    /// Activates the chosen tab's mask and content and hides the other's. The normal and rage
    /// containers belong to the same tab. Choosing the normal view redraws all four upgrade panels
    /// without effect.
    /// </summary>
    private void SwitchSkillPanel() {
        switch (biz.viewType) {
            case HeroSkillTrainBiz.ViewType.NormalSkill:
                imgNormalSkillMask.gameObject.SetActive(true);
                imgUGCSkillMask.gameObject.SetActive(false);
                normalSkillContainer.gameObject.SetActive(true);
                rageSkillContainer.gameObject.SetActive(true);
                ugcSkillPanel.SetActive(false);
                //记得刷新数据
                specialSkillPanel.ShowSkillInfo(false);
                mobaSkillPanel01.ShowSkillInfo(false);
                mobaSkillPanel02.ShowSkillInfo(false);
                rageSkillPanel.ShowSkillInfo(false);
                break;
            case HeroSkillTrainBiz.ViewType.UGCSkill:
                imgNormalSkillMask.gameObject.SetActive(false);
                imgUGCSkillMask.gameObject.SetActive(true);
                normalSkillContainer.gameObject.SetActive(false);
                rageSkillContainer.gameObject.SetActive(false);
                ugcSkillPanel.SetActive(true);
                ugcSkillPanel.ShowSkillInfo();
                break;
        }
    }
    /// <summary>
    /// Matches the upgraded list to a panel by comparing only its first id with the RefActor row of
    /// biz.ActorId; the rage panel matches on RageSkill_1_Ids[0]. All four panels redraw, and only
    /// a matching panel gets the effect, and only when _showLevelUpEffect is true. A null list
    /// redraws every panel without effect.
    /// </summary>
    private void DoSkillLevelBehavior(List<int> _upSkillIdList,bool _showLevelUpEffect) {
        bool mstUpSpecialSkill = false;
        bool mstUpMobaSkill1 = false;
        bool mstUpMobaSkill2 = false;
        bool mstUpRageSkill = false;
        if (_upSkillIdList != null) {
            RefActor _actorData = RefActor.GetRefData(biz.ActorId); //获取对应英雄的表数据
            mstUpSpecialSkill = (_upSkillIdList[0] == _actorData.OffsettingSkillId);
            mstUpMobaSkill1 = (_upSkillIdList[0] == _actorData.mobaSkillIds[0]);
            mstUpMobaSkill2 = (_upSkillIdList[0] == _actorData.mobaSkillIds[1]);
            mstUpRageSkill = (_upSkillIdList[0] == _actorData.RageSkill_1_Ids[0]);
        }
        specialSkillPanel.ShowSkillInfo(mstUpSpecialSkill&& _showLevelUpEffect);
        mobaSkillPanel01.ShowSkillInfo(mstUpMobaSkill1&& _showLevelUpEffect);
        mobaSkillPanel02.ShowSkillInfo(mstUpMobaSkill2&& _showLevelUpEffect);
        rageSkillPanel.ShowSkillInfo(mstUpRageSkill&& _showLevelUpEffect);
    }
    #region UI事件

    /// <summary>
    /// Ends the UGC view before switching to normal skills; the UGC tab handler ends the normal
    /// view in the same way.
    /// </summary>
    private void BtnNormalSkill_OnClick() {
        biz.StopViewUGCSkill();
        biz.viewType = HeroSkillTrainBiz.ViewType.NormalSkill;
        SwitchSkillPanel();
    }
    private void BtnUGCSkill_OnClick() {
        biz.StopViewSkill();
        biz.viewType = HeroSkillTrainBiz.ViewType.UGCSkill;
        SwitchSkillPanel();
    }

    /// <summary>
    /// Acts only when SwitchSubsidiaryState returns true. HeroInfoWin then shows the new
    /// behaviorActorId, and every panel is re-initialised from that actor's RefActor row, as in
    /// AddSubscribe.
    /// </summary>
    private void BtnSwitch_OnClick() {
        if (biz.SwitchSubsidiaryState()) {
            HeroInfoWin win = Singleton<UIWindowController>.Instance.GetWindow<HeroInfoWin>("HeroInfoWin");
            win.ShowActor(biz.behaviorActorId);

            RefActor refActor = RefActor.GetRefData(biz.behaviorActorId);//获取对应英雄的表数据
            goSwitch.SetActive(biz.hasSubsidiaryState);
            if (biz.hasSubsidiaryState) {
                RefIcon.SetSprite(imgSwitch, biz.GetSwitchIcon());
                imgSwitch.SetNativeSize();
            }
            specialSkillPanel.Init(refActor.OffsettingSkillId, biz);
            mobaSkillPanel01.Init(refActor.mobaSkillIds[0], biz);
            mobaSkillPanel02.Init(refActor.mobaSkillIds[1], biz);
            rageSkillPanel.Init(refActor.RageSkill_1_Ids, biz);
            skillInfoPanel.Init(biz);
            ugcSkillPanel.Init(biz);
            SwitchSkillPanel();
        }
    }
    #endregion

    /// <summary>
    /// While the window is Opened, Escape first closes a normal skill detail, then a UGC detail,
    /// and each of these returns false. It returns true only when neither is open, and any other
    /// window state returns false.
    /// </summary>
    public bool OnEscapeClick() {
        if (windowState == WindowState.Opened) {
            if (biz.currentViewSkillId != 0) {
                biz.StopViewSkill();
                return false;
            }
            else if (biz.currentViewUGCSkillIndex != -1) {
                biz.StopViewUGCSkill();
                return false;
            }
            else {
                return true;
            }
        }
        return false;
    }
}
