/*
 * Drives the visuals of a resource-producing building in the main city. After Init, which only
 * acts for level 1 and above, it picks the building's ProduceData, loads five per-stage behavior
 * rows and subscribes to the stored amount. Each amount change is mapped to one of five capacity
 * stages. Each stage change runs a per-building routine that shows or hides bubbles, swaps effects
 * and moves models. PlayCollectAnim, triggered after a server collect, plays a blast, launches
 * small flying parts sized by the stage before the last change, then shows "+count". Subscriptions
 * are disposed on disable and rebuilt on enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ProduceBuildingController : BuildingController
{
    /// <summary>
    /// The numeric values 0 to 4 index refDataStageSet directly, so this order must match the row
    /// key suffixes 0 to 4.
    /// </summary>
    private enum CapacityStage
    {
        None,
        Few,
        Medium,
        Mass,
        Huge,
    }

    public GameObject OutComeModel;
    protected ProduceData pData;
    /// <summary>
    /// Holds five rows keyed BuildingId × 1000 + stage index. For example, building id 3 uses keys
    /// 3000 to 3004.
    /// </summary>
    private RefProduceBuildingBehavior[] refDataStageSet;
    private GameObject flyModalPrefab;
    /// <summary>
    /// Local position of OutComeModel at Init; each stage's OutComeModelOffset is added to its y.
    /// </summary>
    private Vector3 originalPos = Vector3.zero;
    /// <summary>
    /// Name of the effect now playing, kept so it can be stopped before the next stage's effect
    /// starts.
    /// </summary>
    private string effectName = string.Empty;
    /// <summary>
    /// Set only for LifeSpring and EnergySpring, the only two behaviors that use it.
    /// </summary>
    private LifeSpringController lifeSpringCtrl;
    List<IDisposable> subscribe = new List<IDisposable>();
    private ReactiveProperty<CapacityStage> capacityStage { get; set; }
    private bool isInited;
    /// <summary>
    /// Stage before the most recent amount change. A collect reply sets the amount to 0 before the
    /// collect callback runs, so the stage is already None when PlayCollectAnim starts, and this
    /// field still holds the pre-collect stage.
    /// </summary>
    private CapacityStage lastStage;
    /// <summary>
    /// One share of the collected count per flying part; an entry is removed as each part lands.
    /// </summary>
    private List<int> resourceCountList = new List<int>();

    public override void Init(BuildingBase _buildingBiz)
    {
        base.Init(_buildingBiz);

        // Returning here leaves isInited false, so OnEnable and OnDisable skip all subscription
        // work for level-0 buildings.
        if (_buildingBiz.BData.Level.Value < 1)
            return;

        isInited = true;
        // Each case casts to the matching building class to read its PData. Only CrystalCollector
        // binds a child OutComeModel, and only the two springs fetch a LifeSpringController.
        switch ((BuildingType)_buildingBiz.BData.BuildingId)
        {
            case BuildingType.CrystalCollector:
                CrystalCollector col = _buildingBiz as CrystalCollector;
                this.OutComeModel = transform.Find("CrystalCollector_Shard").gameObject;
                this.pData = col.PData;
                break;
            case BuildingType.LifeSpring:
                var spring = _buildingBiz as LifeSpring;
                lifeSpringCtrl = GetComponent<LifeSpringController>();
                this.pData = spring.PData;
                break;
            case BuildingType.EnergySpring:
                var eSpring = _buildingBiz as EnergySpring;
                lifeSpringCtrl = GetComponent<LifeSpringController>();
                this.pData = eSpring.PData;
                break;
            case BuildingType.AdministrationHall:
                var hall = _buildingBiz as AdminstrationHall;
                this.pData = hall.PData;
                break;
            case BuildingType.FloatIsland:
                var island = _buildingBiz as FloatIsland;
                this.pData = island.PData;
                break;
            case BuildingType.MysteryStore:
                var store = _buildingBiz as MysteryStore;
                this.pData = store.PData;
                break;
            default:
                break;
        }

        refDataStageSet = new RefProduceBuildingBehavior[5];
        for (int i = 0; i < this.refDataStageSet.Length; i++)
        {
            refDataStageSet[i] = RefProduceBuildingBehavior.GetRefData(buildingData.BuildingId * 1000 + i);
        }
        // The stage starts at None. Subscribing to a ReactiveProperty pushes its current value at
        // once, so the ACapacity subscription sets the real stage first. The stage subscription
        // that follows then runs the behavior routine once for that stage.
        this.capacityStage = new ReactiveProperty<CapacityStage>(CapacityStage.None);
        if (this.OutComeModel != null)
            this.originalPos = this.OutComeModel.transform.localPosition;
        subscribe.Add(pData.ACapacity.Subscribe(x => this.OnACapacityChange(x)));
        subscribe.Add(capacityStage.Subscribe(x => this.OnCapacityStageChange(x)));
    }

    /// <summary>
    /// Relies on lastStage, so it must run after the amount has been reset by the collect reply.
    /// </summary>
    public void PlayCollectAnim(float _delayTime, int _count)
    {
        int flyCount = GetLastStageFlyModelCount();
        StartCoroutine(CO_FlyAnim(_delayTime, flyCount, _count));
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // On re-enable after a disable, any remaining subscriptions are disposed and rebuilt.
        // Because current values are pushed at subscribe, bubbles and effects are brought back in
        // line with the stored amount.
        if (isInited)
        {
            if (pData != null)
            {
                UGUITool.DisposeSubscribeList(subscribe);
                subscribe.Add(pData.ACapacity.Subscribe(x => this.OnACapacityChange(x)));
                subscribe.Add(capacityStage.Subscribe(x => this.OnCapacityStageChange(x)));
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Disposing here stops stage updates while hidden. StopAllCoroutines below halts any
        // in-flight model move or fly animation.
        if (isInited)
            UGUITool.DisposeSubscribeList(subscribe);

        int val = 0;
        for (int i = 0; i < resourceCountList.Count; i++)
        {
            val += resourceCountList[i];
        }
        resourceCountList.Clear();

        StopAllCoroutines();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #region paotu

    /// <summary>
    /// Ratio is the stored amount over the level's ResourceMax. For example, 450 / 1000 = 0.45.
    /// With CollectionableLimit 20 the None cutoff is 0.2; with ceilings of 0.3 in row 1 and 0.6 in
    /// row 2, 0.45 gives Medium. Row 0's and row 4's ceilings are not read. lastStage is
    /// overwritten on every change, even when the stage stays the same.
    /// </summary>
    private void OnACapacityChange(float _count)
    {
        int key = CatMathUtil.GetBuildingRankKey(this.buildingData.BuildingId, buildingData.Level.Value);
        RefProductBuildingRank rank = RefProductBuildingRank.GetRefData(key);

        float ratio = _count / rank.ResourceMax;
        if (ratio < RefGeneral.GetFloatValue("CollectionableLimit", 0f) * 0.01f)
        {
            this.lastStage = this.capacityStage.Value;
            this.capacityStage.Value = CapacityStage.None;
        }
        else if (ratio < this.refDataStageSet[1].CapacityCeiling)
        {
            this.lastStage = this.capacityStage.Value;
            this.capacityStage.Value = CapacityStage.Few;
        }
        else if (ratio < this.refDataStageSet[2].CapacityCeiling)
        {
            this.lastStage = this.capacityStage.Value;
            this.capacityStage.Value = CapacityStage.Medium;
        }
        else if (ratio < this.refDataStageSet[3].CapacityCeiling)
        {
            this.lastStage = this.capacityStage.Value;
            this.capacityStage.Value = CapacityStage.Mass;
        }
        else
        {
            this.lastStage = this.capacityStage.Value;
            this.capacityStage.Value = CapacityStage.Huge;
        }
    }

    /// <summary>
    /// Dispatches on the building id stored in pData, not on this controller's own building type.
    /// </summary>
    private void OnCapacityStageChange(CapacityStage _stage)
    {
        switch ((BuildingType)this.pData.BuildingId)
        {
            case BuildingType.CrystalCollector:
                this.CrystalCollectorBehavior(_stage);
                break;
            case BuildingType.LifeSpring:
                this.LifeSpringBehavior(_stage);
                break;
            case BuildingType.EnergySpring:
                this.EnergyBehavior(_stage);
                break;
            case BuildingType.AdministrationHall:
                this.GoldBehavior(_stage);
                break;
            case BuildingType.FloatIsland:
                this.CloudIronBehavior(_stage);
                break;
            case BuildingType.MysteryStore:
                this.MagicSparBehavior(_stage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 水晶采集器的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void CrystalCollectorBehavior(CapacityStage _stage)
    {
        // None removes both bubbles, Huge swaps the few bubble for the full one, and Few, Medium
        // and Mass request the few bubble.
        switch (_stage)
        {
            case CapacityStage.None:
                this.DestroyBubble(BuildingBubble.CrystalFull);
                this.DestroyBubble(BuildingBubble.CrystalFew);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.CrystalFew);
                CreatBubble(BuildingBubble.CrystalFull);
                break;
            default:
                CreatBubble(BuildingBubble.CrystalFew);
                break;
        }

        // The previous effect is stopped on the same object it was played on: the mount point when
        // there is no OutComeModel.
        if (!string.IsNullOrEmpty(this.effectName))
        {
            if (OutComeModel == null)
                Singleton<SFXPlay>.Instance.Stop(MountPoint.gameObject, this.effectName);
            else Singleton<SFXPlay>.Instance.Stop(OutComeModel, this.effectName);
        }
        // Reads the new stage's effect name; an empty name means no effect plays for that stage.
        this.effectName = this.refDataStageSet[(int)_stage].EffectName;
        if (!string.IsNullOrEmpty(this.effectName))
        {
            if (this.OutComeModel == null)
                Singleton<SFXPlay>.Instance.Play(MountPoint.gameObject, this.effectName, 1f, true);
            else Singleton<SFXPlay>.Instance.Play(this.OutComeModel, this.effectName, 1f, true);
        }

        if (this.OutComeModel == null)
            return;

        // Target height is the original y plus the stage offset. For None the model is not moved
        // here; CO_FlyAnim resets it to the stage-0 offset after a collect.
        Vector3 target = this.originalPos + new Vector3(0f, this.refDataStageSet[(int)_stage].OutComeModelOffset, 0f);
        if (_stage != CapacityStage.None)
        {
            // Stopping by name first means only one move coroutine runs at a time; this works
            // because it was started by the same string name.
            StopCoroutine("CO_OutComeModelAnim");
            StartCoroutine("CO_OutComeModelAnim", target);
        }
    }

    /// <summary>
    /// 生命之泉的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void LifeSpringBehavior(CapacityStage _stage)
    {
        switch (_stage)
        {
            case CapacityStage.None:
                DestroyBubble(BuildingBubble.LifeSpringFew);
                DestroyBubble(BuildingBubble.LifeSpringFull);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.LifeSpringFew);
                CreatBubble(BuildingBubble.LifeSpringFull);
                break;
            default:
                CreatBubble(BuildingBubble.LifeSpringFew);
                break;
        }
        // The spring's visible fill comes from the stage row's ResourceAmount.
        lifeSpringCtrl.SetCurrentResourceAmount(this.refDataStageSet[(int)_stage].ResourceAmount);
    }

    /// <summary>
    /// 元素能源泉的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void EnergyBehavior(CapacityStage _stage)
    {
        switch (_stage)
        {
            case CapacityStage.None:
                DestroyBubble(BuildingBubble.EnergyFew);
                DestroyBubble(BuildingBubble.EnergyFull);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.EnergyFew);
                CreatBubble(BuildingBubble.EnergyFull);
                break;
            default:
                CreatBubble(BuildingBubble.EnergyFew);
                break;
        }
        // Same as the life spring: the shared LifeSpringController takes the stage row's amount.
        lifeSpringCtrl.SetCurrentResourceAmount(this.refDataStageSet[(int)_stage].ResourceAmount);
    }

    /// <summary>
    /// 公民大会堂的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void GoldBehavior(CapacityStage _stage)
    {
        switch (_stage)
        {
            case CapacityStage.None:
                DestroyBubble(BuildingBubble.GlodFew);
                DestroyBubble(BuildingBubble.GlodFull);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.GlodFew);
                CreatBubble(BuildingBubble.GlodFull);
                break;
            default:
                CreatBubble(BuildingBubble.GlodFew);
                break;
        }
    }

    /// <summary>
    /// 云铁空岛的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void CloudIronBehavior(CapacityStage _stage)
    {
        switch (_stage)
        {
            case CapacityStage.None:
                DestroyBubble(BuildingBubble.CloudIronFew);
                DestroyBubble(BuildingBubble.CloudIronFull);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.CloudIronFew);
                CreatBubble(BuildingBubble.CloudIronFull);
                break;
            default:
                CreatBubble(BuildingBubble.CloudIronFew);
                break;
        }
    }

    /// <summary>
    /// 魔法商店的行为
    /// </summary>
    /// <param name="_stage">Stage.</param>
    private void MagicSparBehavior(CapacityStage _stage)
    {
        switch (_stage)
        {
            case CapacityStage.None:
                DestroyBubble(BuildingBubble.MagicSparFew);
                DestroyBubble(BuildingBubble.MagicSparFull);
                break;
            case CapacityStage.Huge:
                DestroyBubble(BuildingBubble.MagicSparFew);
                CreatBubble(BuildingBubble.MagicSparFull);
                break;
            default:
                CreatBubble(BuildingBubble.MagicSparFew);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Moves from the current position to _pos over 2 seconds. Clamp01 makes the last frame land
    /// exactly on the target even when the timer overshoots.
    /// </summary>
    private IEnumerator CO_OutComeModelAnim(Vector3 _pos)
    {
        float duration = 2f;
        float timer = 0f;
        Vector3 startPos = this.OutComeModel.transform.localPosition;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            OutComeModel.transform.localPosition = Vector3.Lerp(startPos, _pos, Mathf.Clamp01(timer / duration));
            yield return null;
        }
    }

    #region 飞回动画

    /// <summary>
    /// The blast effect is spawned first, and its position becomes the start point for every flying
    /// part. For the crystal collector, rotation is paused during the blast, and after the delay
    /// the model drops to the stage-0 height.
    /// </summary>
    private IEnumerator CO_FlyAnim(float _delayTime, int _flySmallCount, int _count)
    {
        Vector3 flyStartPosition = Vector3.zero;

        if (this.buildingType == BuildingType.CrystalCollector)
        {
            RotateXYZ rotXYZ = null;
            rotXYZ = OutComeModel.GetComponent<RotateXYZ>();
            if (rotXYZ != null)
                rotXYZ.enabled = false;
            flyStartPosition = Singleton<SFXPlay>.Instance.PlayInPos(this.OutComeModel.transform.position, this.OutComeModel.transform.rotation, this.buildingInfo.E_Blast, 1f).transform.position;

            yield return new WaitForSeconds(_delayTime);
            Vector3 p = this.OutComeModel.transform.localPosition;
            this.OutComeModel.transform.localPosition = p.SetY(originalPos.y + refDataStageSet[0].OutComeModelOffset);

            if (rotXYZ != null)
                rotXYZ.enabled = true;
        }
        else
        {
            flyStartPosition = Singleton<SFXPlay>.Instance.PlayInPos(this.MountPoint.position, this.MountPoint.rotation, this.buildingInfo.E_Blast, 1f).transform.position;
            yield return new WaitForSeconds(_delayTime);
        }

        // Only these four types launch flying parts; FloatIsland and MysteryStore go straight to
        // the "+count" message.
        if (this.buildingType == BuildingType.CrystalCollector || this.buildingType == BuildingType.LifeSpring || this.buildingType == BuildingType.EnergySpring ||
            this.buildingType == BuildingType.AdministrationHall)
        {
            float interval = RefGeneral.GetFloatValue("CrystalEruptionInterval", 0f);
            int tempCount = _flySmallCount;

            resourceCountList.Clear();
            // Splits the collected count into one share per part; the list is rebuilt on each
            // collect.
            resourceCountList = this.BreakUpInt(_count, _flySmallCount);

            while (tempCount > 0)
            {
                tempCount--;
                FlySmallPartCtrl ctrl = null;
                switch (this.buildingType)
                {
                    case BuildingType.CrystalCollector:
                        ctrl = FlySmallPartMgr.RequireCrystal();
                        break;
                    case BuildingType.LifeSpring:
                        ctrl = FlySmallPartMgr.RequireVigor();
                        break;
                    case BuildingType.EnergySpring:
                        ctrl = FlySmallPartMgr.RequireEnergy();
                        break;
                    case BuildingType.AdministrationHall:
                        ctrl = FlySmallPartMgr.RequireGold();
                        break;
                    default:
                        break;
                }
                ctrl.StartUp(flyStartPosition, this.OnSmallFlyMoveEnd);
                // Parts launch one at a time, separated by the CrystalEruptionInterval config
                // value.
                yield return new WaitForSeconds(interval);
            }
        }

        // The message appears only after every part has been launched, showing the full server
        // count.
        string content = StringUtil.StringBuild("+", _count);
        GameMessage.NotifyMessage(content, this.MountPoint.position, 1, CameraManager.MainCityCamera);
    }

    /// <summary>
    /// Removes one share per landed part. The empty check covers parts that land after OnDisable
    /// has cleared the list.
    /// </summary>
    private void OnSmallFlyMoveEnd()
    {
        if (resourceCountList.Count == 0)
            return;

        resourceCountList.RemoveAt(resourceCountList.Count - 1);
    }

    /// <summary>
    /// _count must be positive because it divides. For example, _total 100 and _count 4 give avrge
    /// 25 and disturb 6. The first three shares are each 25 plus an integer from -6 to 5, because
    /// Range excludes its max. The last share takes the remainder, so the shares always sum to
    /// exactly 100.
    /// </summary>
    private List<int> BreakUpInt(int _total, int _count)
    {
        List<int> result = new List<int>();

        int count = _total;
        int avrge = _total / _count;
        int disturb = avrge / _count;

        for (int i = 0; i < _count - 1; i++)
        {
            int current = avrge + UnityEngine.Random.Range(-disturb, disturb);
            count = count - current;
            result.Add(current);
        }

        result.Add(count);

        return result;
    }

    #endregion

    /// <summary>
    /// Fly count comes from the row one below the last stage. For example, Medium (2) reads row 1.
    /// None reads row 4 instead.
    /// </summary>
    private int GetLastStageFlyModelCount()
    {
        int result = 0;
        switch (lastStage)
        {
            case CapacityStage.None:
                result = refDataStageSet[4].FlyModelCount;
                break;
            default:
                result = refDataStageSet[(int)lastStage - 1].FlyModelCount;
                break;
        }
        return result;
    }

}
