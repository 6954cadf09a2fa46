/*
 * Shows the player's own castle on the world map. Init loads a configured prefab under the given
 * parent, attaches a name control at the parent's "NamePoint" child and an icon bubble at its
 * "BubblePoint" child, and returns itself. While the bubble exists, events from the cultivate
 * model keep the level text and red point up to date, and OnDestroy unsubscribes them and returns
 * the bubble to the manager. Clicks on the name control go to OnClick, which opens the castle
 * entrance window anchored at the same "NamePoint".
 */
using UnityEngine;
using Text = UnityEngine.UI.Text;

/// <summary>
/// UGC自己的基地（城堡）
/// </summary>
public class UgcMyselfBaseBuild : WorldMapBuild
{
    private UgcPlayerIconBubble iconBubble;
    private GameObject bubbleParent;
    private GameObject buildGo;

    /// <summary>
    /// This override is empty, so the base class Awake logic does not run for this building.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override void OnDestroy()
    {
        var cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
        cultivateModel.CastleUpgradeEvent -= OnCastleRedpointEvent;
        cultivateModel.RedpointUpdateEvent -= SetMyselfBaseRedPoint;
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Hides the red point as the bubble goes back to the pool and destroys the instantiated model.
    /// The event subscriptions stay in place, and their handlers do nothing while iconBubble is
    /// null.
    /// </summary>
    protected override void OnClearIconBubble()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble.RedPointIsvisible(false);
        iconBubble = null;
        GameObject.Destroy(buildGo);
    }

    /// <summary>
    /// parent must not be null even though the attach step checks it, because the anchor lookups
    /// below use parent.transform directly. It is also stored for later clicks.
    /// </summary>
    public WorldMapBuild Init(int baseId, int level, GameObject parent)
    {
        bubbleParent = parent;

        this.baseId = baseId;

        string bulidPath = RefGeneral.GetStringValue("UgcMySelfBaseBuildPrefab", string.Empty);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(bulidPath);
        buildGo = Instantiate(prefab);

        //挂载
        if (parent)
        {
            buildGo.transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        // The name control and bubble are created only on the first Init. Later calls reuse them
        // and only refresh their names, red point and level.
        if (nameCtrl == null)
        {
            GameObject namePointObj = parent.transform.Find("NamePoint").gameObject;
            nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();
            nameCtrl.Init(GameMessage.GetLang("UgcSelfBaseIslandName"), namePointObj.transform, OnClick);
        }
        nameCtrl.gameObject.name = parent.name;

        if (iconBubble == null)
        {
            GameObject bubblePointObj = parent.transform.Find("BubblePoint").gameObject;
            iconBubble = WorldMapBuildingNameCtrlMgr.RequireUgcPlayerIconBubble();
            iconBubble.Init(bubblePointObj.transform);
            iconBubble.gameObject.name = StringUtil.StringBuild(parent.name, "_MyselfBaseIconBubble");

            // 事件
            UGCCultivateModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            model.CastleUpgradeEvent += OnCastleRedpointEvent;
            model.RedpointUpdateEvent += SetMyselfBaseRedPoint;
        }
        // Applies the model's current red point state right away, so the bubble is correct before
        // any event arrives.
        SetMyselfBaseRedPoint();
        iconBubble.InitInfo(level, true);
        return this;
    }

    /// <summary>
    /// On a castle upgrade, copies the new level from the model's castle data into the bubble text.
    /// </summary>
    private void OnCastleRedpointEvent()
    {
        if (iconBubble != null)
        {
            var model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            iconBubble.SetBuildLevel(model.castleData.level);
        }
    }

    public void SetMyselfBaseRedPoint()
    {
        if (iconBubble != null)
        {
            var model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            iconBubble.RedPointIsvisible(model.castleRedpoint);
        }
    }

    /// <summary>
    /// When the base OnClick returns true, this returns false and opens nothing; otherwise it opens
    /// the entrance window and returns true.
    /// </summary>
    protected override bool OnClick()
    {
        if (base.OnClick())
            return false;

        OnClickEvene();

        return true;
    }

    /// <summary>
    /// Relies on Init having stored bubbleParent. The window receives the "NamePoint" transform to
    /// anchor to.
    /// </summary>
    public void OnClickEvene()
    {
        GameObject namePointObj = bubbleParent.transform.Find("NamePoint").gameObject;
        UGCCastleEntranceBiz biz = new UGCCastleEntranceBiz(namePointObj.transform);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCCastleEntranceWin", biz);
    }
}
