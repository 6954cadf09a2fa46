/*
 * Shows the five affinity bonds of the currently selected hero and the details of the one picked
 * by the static curIndex. OnPreOpen resets curIndex to 0 and builds one HeroAffinitySelect per
 * row, keyed by hero id * 100 + row + 1. The curIndex subscription calls OnIndexChange, which
 * works out an effective star level for the bond: the lowest star level among the linked heroes
 * for hero bonds, or the lowest equipped break level + 1 among the linked items for pyx bonds.
 * That star level selects the inactive, active or maxed layout for the base value, next value and
 * up to three condition lines, and then moves the selection highlight to the chosen row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
/// <summary>
/// 英雄羁绊界面
/// </summary>
public class HeroAffinityWin : UIBaseWindow, IEscapeClickHandler{

    /// <summary>
    /// Bond description text, filled from the bond's affinityDesKey.
    /// </summary>
    private Text Txt_Details;
    private Text Txt_BaseValue;
    private Text Txt_NextValue;
    /// <summary>
    /// Three condition rows; rows past the number of linked heroes or items are hidden.
    /// </summary>
    private Text[] Txt_LevelUPConditionsList = new Text[3];
    /// <summary>
    /// Five row objects, found by index in OnInitGUI; OnPreOpen builds one HeroAffinitySelect per
    /// row, also with a fixed count of 5.
    /// </summary>
    private GameObject[] HeroAffinityGoList = new GameObject[5];
    private HeroAffinitySelect[] HeroAffinitySelectList = new HeroAffinitySelect[5];




    /// <summary>
    /// Static, so its value is shared across window instances; OnPreOpen sets it back to 0 on every
    /// open.
    /// </summary>
    public static ReactiveProperty<int> curIndex = new ReactiveProperty<int>(0);
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_Details = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_Introduce/Txt_Details");
        Txt_BaseValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_BaseValue/Txt_Details");
        Txt_NextValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_NextValue/Txt_Details");

        for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
        {
            // Condition row paths are numbered Go_LevelUPConditions0 to 2, matching the array
            // length.
            Txt_LevelUPConditionsList[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroSkill/Go_AffinityDetails/Go_LevelUPConditions{0}/Txt_Details", i));
        }

        for (int i = 0; i < HeroAffinityGoList.Length; i++)
        {
            // Row objects must exist as Go_AffinityGroup_For_HeroAffinity0 to 4 in the prefab, or
            // .gameObject on the null Find result throws.
            HeroAffinityGoList[i] = gameObject.transform.Find(string.Format("Go_HeroSkill/Go_AffinityList/Go_Scroll/Go_Grid/Go_AffinityGroup_For_HeroAffinity{0}", i)).gameObject;
        }
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        curIndex.Value = 0;
        for (int i = 0; i < 5; i++)
        {
            // Key for row i is hero id * 100 + i + 1; for example hero 1023 gives keys 102301 to
            // 102305.
            var key = HeroModule.BizHero.GetCurrentHero() * 100 + i + 1;
            HeroAffinitySelectList[i] = new HeroAffinitySelect();
            HeroAffinitySelectList[i].Init(HeroAffinityGoList[i],i, RefHeroAffinity.GetRefData(key));
        }
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        
    }
    protected override void OnPreClose()
    {

        base.OnPreClose();

    }

    protected override void AddSubscribe()
    {
        // A UniRx ReactiveProperty sends its current value as soon as it is subscribed, so this
        // also draws the currently selected row right away.
        subscribe.Add(curIndex.Subscribe((x) =>
        {
            OnIndexChange(x);
        }));
    }

    public bool OnEscapeClick()
    {
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            // Closes by the literal window name, which must match the name the window was opened
            // under.
            Singleton<UIWindowController>.Instance.CloseWindow("HeroAffinityWin");
            return true;
        }
        return false;
    }
    void OnIndexChange(int _index)
    {
        // Uses the same key formula as OnPreOpen, so index 2 of hero 1023 reads bond 102303.
        var key = HeroModule.BizHero.GetCurrentHero() * 100 + _index + 1;
        RefHeroAffinity _refHeroAffinity = RefHeroAffinity.GetRefData(key);
        // If the key has no data, nothing changes, not even the row highlight.
        if (_refHeroAffinity != null)
        {
            Txt_Details.text = GameMessage.GetLang(_refHeroAffinity.affinityDesKey);
            // 99 acts as the starting minimum for pyx bonds; a hero bond replaces it with the
            // current hero's own star level.
            int minStarLv = 99;
            int maxStarLv = 5;
            if (_refHeroAffinity.type == HeroAffinityType.hero)
            {
                minStarLv = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetCurrentHero()).starLevel;
                // A hero bond is maxed at star 6, a pyx bond at 8; an effective level above the
                // max matches no branch below, and the texts from the previous selection stay.
                maxStarLv = 6;

                // The current hero is listed first, followed by the bond's linked heroes, so
                // condition row 0 always names the current hero.
                List<int> heroIdSet = new List<int>();
                heroIdSet.Add(HeroModule.BizHero.GetCurrentHero());
                heroIdSet.AddRange(_refHeroAffinity.toId);
                // Takes the lowest star level; a hero whose data id is 0 or less, or one that is
                // not activated, sets the result to 0, and a later active hero cannot raise it
                // again because only smaller values replace it.
                for (int i = 0; i < heroIdSet.Count; i++)
                {
                    HeroModule.BoHeroInfoStruct _boHeroInfo = HeroModule.BizHero.GetBoHeroData(heroIdSet[i]);
                    if (_boHeroInfo.id > 0)
                    {
                        if (_boHeroInfo.actived)
                        {
                            if (minStarLv > _boHeroInfo.starLevel)
                            {
                                minStarLv = _boHeroInfo.starLevel;
                            }
                        }
                        else
                        {
                            minStarLv = 0;
                        }
                    }
                    else
                    {
                        minStarLv = 0;
                    }
                }
                // The inactive layout shows the bond's base value as the next value; for example
                // Base 0.05 becomes 5 after the * 100 and int truncation.
                if (minStarLv == 0)//未激活
                {
                    Txt_BaseValue.text = GameMessage.GetLang("affinityInactive");
                    int _value = (int)(_refHeroAffinity.Base * 100);
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _value);
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < heroIdSet.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // A linked hero with no actor data (Id 0) shows the team upgrade tip
                            // instead of a named requirement.
                            if (RefActor.GetRefData(heroIdSet[i]).Id != 0)
                            {
                                Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("HeroUpgradeTips"), GameMessage.GetLang(RefActor.GetRefData(heroIdSet[i]).Name), 1);
                            }
                            else
                            {
                                Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("TeamUpgradeTips_1");
                            }
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (minStarLv > 0 && minStarLv < maxStarLv)//生效
                {

                    // For star level s from 1 upward, the clamp equals s - 1, so the value is ((s
                    // - 1) * LvFix + Base) * 100, truncated; for example Base 0.5, LvFix 0.25 and
                    // s = 3 give 100.
                    int _minValue = (int)((Mathf.Clamp((minStarLv - 1), 0, minStarLv - 1) * _refHeroAffinity.LvFix + _refHeroAffinity.Base) * 100);
                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _minValue);


                    float _LvFixValue = _refHeroAffinity.LvFix * 100;
                    // The next value adds LvFix * 100, truncated on its own, to the truncated
                    // current value; with the numbers above this gives 125.
                    int _nextValue = _minValue + (int)_LvFixValue;
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _nextValue);
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < heroIdSet.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // Every listed hero is asked to reach one star above the current
                            // minimum.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("HeroUpgradeTips"), GameMessage.GetLang(RefActor.GetRefData(heroIdSet[i]).Name), minStarLv + 1);
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (minStarLv == maxStarLv)//满星
                {
                    // At max stars the same formula gives the final value, and the next-value and
                    // first condition rows both show the max-star text.
                    int _value = (int)((Mathf.Clamp((minStarLv - 1), 0, minStarLv - 1) * _refHeroAffinity.LvFix + _refHeroAffinity.Base) * 100);
                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _value);
                    Txt_NextValue.text = GameMessage.GetLang("affinityReachMaxStarlv");
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < 1)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("affinityReachMaxStarlv");
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (_refHeroAffinity.type == HeroAffinityType.pyx)
            {
                // The pyx bond level comes from items worn by the current hero, with max 8; an
                // empty toId list leaves the starting 99, which matches no branch.
                maxStarLv = 8;
                for (int j = 0; j < _refHeroAffinity.toId.Count; j++)
                {
                    // Reads the current hero's equipment slots again for each linked item and
                    // scans them for that item.
                    List<HeroEquipSlot> _PyxHeroEquip = HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetCurrentHero());
                    bool _isWear = false;
                    for (int i = 0; i < _PyxHeroEquip.Count; i++)
                    {
                        if (_PyxHeroEquip[i].Equip.Value.Item.UniformRefdata.ItemID == _refHeroAffinity.toId[j])
                        {
                            _isWear = true;
                            // An item's level is its break level + 1, so an unbroken worn item
                            // counts as 1; for example items at break 2 and 4 give a minimum of 3.
                            if (minStarLv > _PyxHeroEquip[i].Equip.Value.PyxBreakLv.Value + 1)
                            {
                                minStarLv = _PyxHeroEquip[i].Equip.Value.PyxBreakLv.Value + 1;
                            }
                        }
                    }
                    // Any linked item the hero is not wearing makes the whole bond inactive.
                    if (_isWear == false)
                    {
                        minStarLv = 0;
                    }
                }
                if (minStarLv == 0)//未激活
                {
                    Txt_BaseValue.text = GameMessage.GetLang("affinityInactive");
                    int _value = (int)(_refHeroAffinity.Base * 100);
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _value);
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < _refHeroAffinity.toId.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            var _refUnifrom = RefUniformItem.GetRefdata(_refHeroAffinity.toId[i]);
                            // Item names are wrapped in the color string for their quality and
                            // closed with </color>.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("PyxObtainTips"), Constant.ColorString[_refUnifrom.Quality] + GameMessage.GetLang(_refUnifrom.Name) + "</color>");
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (minStarLv > 0 && minStarLv < maxStarLv)//生效
                {
                    int _minValue = (int)((Mathf.Clamp((minStarLv - 1), 0, minStarLv - 1) * _refHeroAffinity.LvFix + _refHeroAffinity.Base) * 100);
                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _minValue);

                    float _LvFixValue = _refHeroAffinity.LvFix * 100;
                    int _nextValue = _minValue + (int)_LvFixValue;
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _nextValue);
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < _refHeroAffinity.toId.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            var _refUnifrom = RefUniformItem.GetRefdata(_refHeroAffinity.toId[i]);
                            // Unlike the hero case, the upgrade tip passes minStarLv itself, not
                            // minStarLv + 1.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("PyxUpgradeTips"), Constant.ColorString[_refUnifrom.Quality] + GameMessage.GetLang(_refUnifrom.Name) + "</color>", minStarLv);
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }

                }
                else if (minStarLv == maxStarLv)//满星
                {
                    int _value = (int)((Mathf.Clamp((minStarLv - 1), 0, minStarLv - 1) * _refHeroAffinity.LvFix + _refHeroAffinity.Base) * 100);
                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(_refHeroAffinity.attributeType.ToString()), _value);
                    Txt_NextValue.text = GameMessage.GetLang("affinityReachMaxStarlv");
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if(i < 1)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("affinityReachMaxStarlv");
                        }else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            //按钮选中
            for (int i = 0; i < HeroAffinitySelectList.Length; i++)
            {
                if (i == _index)
                {
                    HeroAffinitySelectList[i].SetSelectedBG(true);
                }
                else
                {
                    HeroAffinitySelectList[i].SetSelectedBG(false);
                }
            }
        }
    }


}
