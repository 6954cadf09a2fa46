/*
 * Builds one selectable row of an affinity list, showing the affinity's localized name and up to
 * three icon slots. The first slot is always the current hero; the other two show the affinity's
 * partner ids, drawn as heroes or as uniform items depending on the affinity type. Init binds the
 * row's child objects and draws the slots. Clicking the row writes its index into
 * HeroAffinityWin.curIndex, while the highlight changes only through SetSelectedBG. Hero icons are
 * grayed unless the hero has positive-id data and is activated; item icons are grayed unless the
 * current hero has that item in an equip slot.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroAffinitySelect {
    private GameObject Img_Selected;
    private Text Txt_AffinitylName;
    private Button Btn_bg;
    private int index;
    private RefHeroAffinity HeroAffinityData;
    /// <summary>
    /// Three fixed slots: slot 0 is the current hero, and slots 1 and 2 map to toId[0] and toId[1].
    /// </summary>
    private GameObject[] Go_PlayerList=new GameObject[3];

    public void Init(GameObject _parent, int _index, RefHeroAffinity _data) {
        index = _index;
        HeroAffinityData = _data;
        // The highlight starts hidden each time Init runs.
        Img_Selected = _parent.transform.Find("Img_Selected").gameObject;
        Img_Selected.SetActive(false);
        Txt_AffinitylName = UGUITool.GetChildControl<Text>(_parent, "Txt_AffinitylName");
        Txt_AffinitylName.text = GameMessage.GetLang(_data.affinityNameKey);

        Btn_bg = _parent.GetComponent<Button>();
        // Clearing the listeners first means a row that is initialized again gets only one click
        // handler.
        Btn_bg.onClick.RemoveAllListeners();
        Btn_bg.onClick.AddListener(Btn_bg_OnClick);

        for (var i = 0; i < Go_PlayerList.Length; i++) {
            // Slot objects are found by one-based names, so slot i uses Go_Player(i+1).
            Go_PlayerList[i] = _parent.transform.Find(string.Format("Go_HeroIcon/Go_Player{0}", i + 1)).gameObject;
            if (i == 0) {
                DrawHeroIcon(Go_PlayerList[i], HeroModule.BizHero.GetCurrentHero());
            } else if (i > 0 && i < _data.toId.Count + 1) {
                Go_PlayerList[i].SetActive(true);
                if (_data.type==HeroAffinityType.heroAffinity) {
                    DrawHeroIcon(Go_PlayerList[i], _data.toId[i - 1]);
                } else if (_data.type == HeroAffinityType.pyx){
                    DrawPYXIcon(Go_PlayerList[i], _data.toId[i - 1]);
                }

            } else {
                Go_PlayerList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置被选中状态
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectedBG(bool _value) {
        if (Img_Selected != null) {
            Img_Selected.SetActive(_value);
        }
    }

    /// <summary>
    /// Draws a hero in one of three states: data id not positive gives a question mark with
    /// quality-1 art, grayed. An activated hero gets the frame and background for the quality that
    /// RefRankInfo returns for its rank, plus its head icon, ungrayed. Otherwise it shows the head
    /// icon with quality-1 art, grayed.
    /// </summary>
    private void DrawHeroIcon(GameObject _go, int _heroID) {
        Image Img_HeroIcon = UGUITool.GetChildControl<Image>(_go, "Img_Mask/Img_HeroIcon");
        Image Img_HeroBG = UGUITool.GetChildControl<Image>(_go, "Img_HeroBg");
        Image Img_HeroFrame = UGUITool.GetChildControl<Image>(_go, "Img_HeroFrame");
        GameObject Go_StarRoot = _go.transform.Find("GroupBox_Star").gameObject;
        // Stars stay at zero unless the hero is activated, so missing or inactive heroes show no
        // stars.
        int starLevel = 0;
        int rankLevel = 0;
        ImageEffect iconGray = UGUITool.AddMissingComponent<ImageEffect>(Img_HeroIcon.gameObject);
        var data = HeroModule.BizHero.GetBoHeroData(_heroID);
        if (data.id <= 0) {
            RefIcon.SetSprite(Img_HeroIcon, "Icon_QuestionMark");
            RefIcon.SetSprite(Img_HeroFrame, "heroQualityFrame_1");
            RefIcon.SetSprite(Img_HeroBG, "equipQualityBG_1");
            iconGray.BeginGray();
        } else {
            if (data.actived) {
                starLevel = data.starLevel;
                rankLevel = data.rankLevel;
                RefRankInfo rankInfo = RefRankInfo.GetRefData(_heroID, rankLevel);
                RefIcon.SetSprite(Img_HeroFrame, "heroQualityFrame_" + rankInfo.Quality);
                RefIcon.SetSprite(Img_HeroBG, "equipQualityBG_" + rankInfo.Quality);
                RefIcon.SetSprite(Img_HeroIcon, RefActor.GetRefData(_heroID).HeadIcon);
                iconGray.EndGray();
            } else {
                RefIcon.SetSprite(Img_HeroIcon, RefActor.GetRefData(_heroID).HeadIcon);
                RefIcon.SetSprite(Img_HeroFrame, "heroQualityFrame_1");
                RefIcon.SetSprite(Img_HeroBG, "equipQualityBG_1");
                iconGray.BeginGray();
            }
        }
        Go_StarRoot.SetActive(true);
        // Child i is shown when i+1 <= starLevel; with starLevel 3 and five star children,
        // children 0 to 2 show and 3 to 4 hide.
        for (int i = 0; i < Go_StarRoot.transform.childCount; i++) {
            if ((i + 1) <= starLevel) {
                Go_StarRoot.transform.GetChild(i).gameObject.SetActive(true);
            } else {
                Go_StarRoot.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stars are always hidden for items. When there is no ref data, the method returns before
    /// touching the images, so they keep whatever sprites and gray state they had.
    /// </summary>
    private void DrawPYXIcon(GameObject _go, int pyxId) {
        Image Img_HeroIcon = UGUITool.GetChildControl<Image>(_go, "Img_Mask/Img_HeroIcon");
        Image Img_HeroBG = UGUITool.GetChildControl<Image>(_go, "Img_HeroBg");
        Image Img_HeroFrame = UGUITool.GetChildControl<Image>(_go, "Img_HeroFrame");
        GameObject Go_StarRoot = _go.transform.Find("GroupBox_Star").gameObject;
        Go_StarRoot.gameObject.SetActive(false);

        RefUniformItem refItem = RefUniformItem.GetRefdata(pyxId);
        
        if (refItem==null) {
            return;
        }
        RefIcon.SetSprite(Img_HeroIcon, refItem.Icon);
        // Sprite names come from the item quality; for example, quality 4 gives
        // "heroQualityFrame_4" and "equipQualityBG_4".
        RefIcon.SetSprite(Img_HeroFrame, "heroQualityFrame_" + refItem.Quality);
        RefIcon.SetSprite(Img_HeroBG, "equipQualityBG_" + refItem.Quality);


        ImageEffect iconGray = UGUITool.AddMissingComponent<ImageEffect>(Img_HeroFrame.gameObject);
        ImageEffect itembGray = UGUITool.AddMissingComponent<ImageEffect>(Img_HeroIcon.gameObject);

        List<HeroEquipSlot> equipSlotInList = HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetCurrentHero());
        // The first equip slot of the current hero whose equipped item ID equals pyxId ungrays the
        // frame and icon and returns. If no slot matches, the loop falls through to gray both.
        for (int i = 0; i < equipSlotInList.Count; i++) {
            if (equipSlotInList[i].Equip.Value.Item.UniformRefdata.ItemID == pyxId) {
                iconGray.EndGray();
                itembGray.EndGray();
                return;
            }
        }
        iconGray.BeginGray();
        itembGray.BeginGray();
    }



    /// <summary>
    /// 设置当前选中按钮
    /// </summary>
    private void Btn_bg_OnClick() {
        //调用父级窗口 设置指定按钮status
        HeroAffinityWin.curIndex.Value = index;
    }
}
