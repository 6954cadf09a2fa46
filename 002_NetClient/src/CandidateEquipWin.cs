/*
 * Shows a list of candidate equipment taken from ItemManager and lets the player swap one in. On
 * subscribe it copies ItemManager.CandidateEquipList, selects its first entry and fills the scroll
 * rect. It then binds ItemManager.SelectedCandidateEquip to the detail panel. The Replace button
 * asks ItemManager to do the swap and then closes the window.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CandidateEquipWin : UIBaseWindow, IEscapeClickHandler
{
    GameObject candidateEquipPrefab;
    GameObject gridEquipList;
    RectTransform rectEquipList;
    Button btnReplace;
    bool isHaveRecommendEquip;

    CandidateEquipScrollRect candidateEquipScrollRect;
    List<CandidateEquipControl> candidateTempList = new List<CandidateEquipControl>();

    /// <summary>
    /// Detail panel that is built from the "Go_Info" child. It is redrawn with each value that
    /// SelectedCandidateEquip pushes.
    /// </summary>
    EquipInfoGroup equipInfo = new EquipInfoGroup();
    List<HeroEquip> equipList = new List<HeroEquip>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        gridEquipList = transform.Find("Go_EquipList/Panel_AllEquip/AllEquip_Container").gameObject;
        rectEquipList = gridEquipList.transform as RectTransform;

        equipInfo.OnInitGUI(gameObject.GetChildControl<Transform>("Go_Info").gameObject);
        btnReplace = gameObject.GetChildControl<Button>("Go_Info/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
        btnReplace.onClick.AddListener(BtnReplace_OnClick);
        candidateEquipScrollRect = UGUITool.GetChildControl<CandidateEquipScrollRect>(gameObject, "Go_EquipList/Panel_AllEquip");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Clearing before AddRange makes each open start from a fresh snapshot of the candidate
        // list. Without it, reopening the window would append a second copy of the entries.
        equipList.Clear();
        equipList.AddRange(Singleton<ItemManager>.Instance.CandidateEquipList.Value);
        OnShowCandidateEquip(equipList);
        // The subscription goes into the base window's subscribe collection. From then on, every
        // change of the selected candidate redraws equipInfo.
        subscribe.Add(
            Singleton<ItemManager>.Instance.SelectedCandidateEquip
                .Subscribe(equipInfo.OnShowEquipment)
                );
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed (returns true) only while the window is fully open. In any other
        // state it returns false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin");
            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Every tracked candidate control is uninitialised before the scroll content is reset.
        for (int i = 0; i < candidateTempList.Count; i++)
        {
            candidateTempList[i].UnInit();
        }
        candidateEquipScrollRect.ResetContentState();
    }

    void BtnReplace_OnClick()
    {
        // The replacement itself is left to ItemManager. The window closes itself by its own type
        // name right after.
        Singleton<ItemManager>.Instance.DoReplaceEquip();
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
    }

    void OnShowRecommendEquip(HeroEquip _equip)
    {
        // Only sets the selection. The subscription made in AddSubscribe does the redraw.
        Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = _equip;
    }

    void OnShowCandidateEquip(List<HeroEquip> _equipList)
    {
        if (_equipList == null) return;
        // Selects the first candidate so the detail panel has an entry. An empty list leaves the
        // previous selection unchanged but still refreshes the scroll content, and a null list
        // does nothing.
        if (_equipList.Count > 0)
        {
            Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = _equipList[0];
        }
        candidateEquipScrollRect.RefreshContent(_equipList);
    }
}
