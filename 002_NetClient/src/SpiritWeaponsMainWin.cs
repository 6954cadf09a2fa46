/*
 * Main spirit weapon screen: on subscribe it selects the first weapon, builds or reuses one list
 * entry per RefCraftEssence record plus ten advance-effect lines, then follows the current
 * selection to fill base attributes, effect lines and the visible buttons. Entries and lines are
 * pooled in two lists and created only when the pool is smaller than needed, so reopening
 * reactivates existing objects. Upgrade and Activate open their own windows by name, while Change
 * and Fiton only show a not-available tip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// SpiritWeapons Module
/// </summary>
public class SpiritWeaponsMainWin : UIBaseWindow
{
    #region Field
    /// <summary>
    /// Number of advance-effect lines; OnChaneInformation reads this many entries of
    /// StepsEffectDescription.
    /// </summary>
    private const int MaxSpiritWeaponsEfect = 10;

    #region Attribute Defined
    private GameObject gocontentSpiritWeapons;
    private GameObject goAdvanceEffect;
    private GameObject gocontentAdvanceEffects;

    private Text txtAddAttributeLifeNum;
    private Text txtAddPhysicsDEFNum;
    private Text txtAddPhysicsAtcNum;

    private Button btnChange;
    private Button btnUpgrade;
    private Button btnActivate;
    private Button btnFiton;
    #endregion
    #region Utility
    /// <summary>
    /// Pooled effect lines, indexed 0 to 9 for advance steps 1 to 10.
    /// </summary>
    private List<Text> _effecttxtList = new List<Text>();
    /// <summary>
    /// Pooled list entries, indexed by weapon position in RefCraftEssence.
    /// </summary>
    private List<GameObject> _goGrouplist = new List<GameObject>();

    #endregion

    #endregion    

    #region Common Method

    /// <summary>
    /// 初始化Gui.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goAdvanceEffect = transform.Find("Go_AdvanceEffect").gameObject;
        gocontentAdvanceEffects = goAdvanceEffect.transform.Find("Panel_AdvanceEffectList/Content_AdvanceEffects").gameObject;
        gocontentSpiritWeapons = transform.Find("Plane_SpiritWeaponsList/Content_SpiritWeapons").gameObject;
        txtAddAttributeLifeNum = UGUITool.GetChildControl<Text>(gameObject, "Go_BaseAttribute/Text_AddAttributeLife/Text_AddAttributeLifeNum");
        txtAddPhysicsDEFNum = UGUITool.GetChildControl<Text>(gameObject, "Go_BaseAttribute/Text_AddPhysicsDEF/Text_AddPhysicsDEFNum");
        txtAddPhysicsAtcNum = UGUITool.GetChildControl<Text>(gameObject, "Go_BaseAttribute/Text_AddPhysicsAtc/Text_AddPhysicsAtcNum");

        btnChange = UGUITool.GetChildControl<Button>(gameObject, "Button_Change");
        btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Button_Upgrade");
        btnActivate = UGUITool.GetChildControl<Button>(gameObject, "Button_Activate");
        btnFiton = UGUITool.GetChildControl<Button>(gameObject, "Button_Fiton");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are removed in OnPreClose, keeping one handler per button per opening.
        btnChange.onClick.AddListener(ButtonChange_OnClick);
        btnUpgrade.onClick.AddListener(ButtonUpgrade_OnClick);
        btnActivate.onClick.AddListener(ButtonActivate_OnClick);
        btnFiton.onClick.AddListener(ButtonFiton_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Defaults the selection to index 0 of ClientSpiritWeaponsList each time the window
        // subscribes.
        Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Value = 
            Singleton<SpiritWeaponsMgr>.Instance.ClientSpiritWeaponsList[0];

        // Entries and effect lines must exist before the subscription below, because
        // OnChaneInformation writes into _effecttxtList by index.
        InitAllSpiritWeapons();

        subscribe.Add(
            Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(
                x => { OnChaneInformation(x); }));

    }

    //刷新窗口信息
    private void OnChaneInformation(ClientSpiritWeapons _info)
    {

        // BaseAttributeValue entries 0, 1 and 2 feed the life, physical defense and physical
        // attack labels.
        txtAddAttributeLifeNum.text = _info.RefCraftEssence.BaseAttributeValue[0].ToString();
        txtAddPhysicsDEFNum.text = _info.RefCraftEssence.BaseAttributeValue[1].ToString();
        txtAddPhysicsAtcNum.text = _info.RefCraftEssence.BaseAttributeValue[2].ToString();

        for (int i = 0; i < MaxSpiritWeaponsEfect; i++)
        {
            // Step numbers start at 1, so index 0 shows 进阶1 with the first description.
            _effecttxtList[i].text = string.Format("进阶{0}：{1}", i+1, _info.RefCraftEssence.StepsEffectDescription[i]);
        }

        // An inactive weapon shows only Activate; an active one shows Fiton and Upgrade. Change
        // stays hidden in both cases.
        if (!_info.IsActive.Value)
        {
            btnActivate.gameObject.SetActive(true);
            btnChange.gameObject.SetActive(false);
            btnFiton.gameObject.SetActive(false);
            btnUpgrade.gameObject.SetActive(false);
        }
        else
        {
            btnActivate.gameObject.SetActive(false);
            btnChange.gameObject.SetActive(false);
            btnFiton.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnUpgrade.onClick.RemoveAllListeners();
        btnChange.onClick.RemoveAllListeners();
        btnActivate.onClick.RemoveAllListeners();
        btnFiton.onClick.RemoveAllListeners();
    }

    #endregion
    #region Custom Method

    //将所有神器加到神器列表中
    private void InitAllSpiritWeapons()
    {

        // With 5 weapons and an empty pool, five entries are created; on the next opening each
        // index is below the pool size, so the same five are reactivated.
        for (int i = 0; i < RefCraftEssence.GetCount(); i++)
        {
            if (i >= _goGrouplist.Count)
            {
                GameObject go = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_SpiritWeapons", false, true));
                go.transform.SetParent(gocontentSpiritWeapons.transform);
                // SetParent keeps world position by default, so z is reset to 0 and scale to one
                // to sit flat in the list.
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
                go.transform.localScale = Vector3.one;
                // Adds SpiritWeaponsInfo if the prefab lacks it, then binds the entry to weapon i.
                SpiritWeaponsInfo _spwinfo = UGUITool.AddMissingComponent<SpiritWeaponsInfo>(go);
                _spwinfo.InitSpiritWeaponsInfo(i);
                _goGrouplist.Add(go);
            }
            else
            {
                _goGrouplist[i].SetActive(true);
            }
        }

        for (int j = 0; j < MaxSpiritWeaponsEfect; j++)
        {
            if(j >= _effecttxtList.Count)
            {
                // Each new line starts empty; OnChaneInformation fills its text.
                Text tempText = UGUITool.CreateText(gocontentAdvanceEffects.transform, string.Empty, 40, Color.black);
                _effecttxtList.Add(tempText);
            }
            else
            {
                _effecttxtList[j].gameObject.SetActive(true);
            }

        }
    }

    #region 临时
    private void ButtonChange_OnClick()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("NotAvailable").Content, 200, 1);
    }

    private void ButtonUpgrade_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("SpiritWeaponUpgradeWin", null);
    }

    private void ButtonActivate_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("SpiritWeaponActionWin", null);
    }

    private void ButtonFiton_OnClick()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("NotAvailable").Content, 200, 1);
    }
    #endregion


    #endregion

}
