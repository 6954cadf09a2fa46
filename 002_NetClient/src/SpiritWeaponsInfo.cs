/*
 * One entry in the spirit weapon list: it is bound to a manager entry by index and shows that
 * weapon's name. It reacts to each change of the manager's current selection, turning yellow when
 * it is the selected weapon and showing its level when active. Clicking the entry reports the
 * interaction and makes it the current selection, which in turn updates every subscribed entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class SpiritWeaponsInfo : MonoBehaviour, IPointerClickHandler
{
    #region Field

    #region Attribute Defined
    private Image imgWeaponsIcon;
    private Image imgLock;
    private Text txtWeaponsName;
    private Text txtWeaponsLevel;
    private GameObject goHeroInfo;

    #endregion

    #region Utility
    /// <summary>
    /// The weapon this entry represents; set once in InitSpiritWeaponsInfo.
    /// </summary>
    private ClientSpiritWeapons _CurSpinfo = null;
    private List<IDisposable> subscribe = new List<IDisposable>();
    #endregion
    #endregion

    #region Common Method
    void Awake()
    {
        imgWeaponsIcon = UGUITool.GetChildControl<Image>(gameObject, "Image_WeaponsIcon");
        txtWeaponsName = UGUITool.GetChildControl<Text>(gameObject, "Text_WeaponsName");
        txtWeaponsLevel = UGUITool.GetChildControl<Text>(gameObject, "Text_WeaponsLevel");
        goHeroInfo = transform.Find("Go_HeroInfo").gameObject;
        imgLock = UGUITool.GetChildControl<Image>(goHeroInfo, "Image_Lock");
    }

    void OnDestroy()
    {
        foreach (IDisposable d in subscribe)
        {
            d.Dispose();
        }
        subscribe.Clear();
    }

    /// <summary>
    /// Subscriptions are added here and disposed in OnDestroy.
    /// </summary>
    private void AddSubscribe()
    {
        subscribe.Add(
            Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(
                x => { OnChaneSelcet(x); }));
    }

    private void OnChaneSelcet(ClientSpiritWeapons _info)
    {

        // Compares the broadcast selection with this entry's own weapon, so only the matching
        // entry turns yellow.
        if(_CurSpinfo != _info)
        {
            gameObject.GetComponent<Image>().color = Constant.CatColorWhite;
        }
        else
        {
            gameObject.GetComponent<Image>().color = Color.yellow;
        }

        if (_CurSpinfo.IsActive.Value)
        {
            txtWeaponsLevel.gameObject.SetActive(true);
            // Level 3 displays 等级：3.
            txtWeaponsLevel.text = string.Format("等级：{0}", _CurSpinfo.Level);
            imgLock.gameObject.SetActive(false);
        }
        else
        {
            txtWeaponsLevel.gameObject.SetActive(false);
        }
    }

    #endregion
    #region Custom Method
    public void InitSpiritWeaponsInfo(int _index)
    {
        ClientSpiritWeapons _info = Singleton<SpiritWeaponsMgr>.Instance.Get(_index);
        // Assigned before AddSubscribe because OnChaneSelcet reads it whenever a selection
        // arrives.
        _CurSpinfo = _info;
        txtWeaponsName.text = _info.Name.Value;
        AddSubscribe();
    }

    #endregion
    #region Event handling
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        // Setting Value notifies every entry and window subscribed to the selection.
        Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Value = _CurSpinfo;
    }
    #endregion

}
