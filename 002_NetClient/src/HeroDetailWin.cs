/*
 * Builds a hero attribute panel once when the GUI is initialized, then keeps its value labels in
 * step with the hero's property changes. OnInitGUI walks RefProperties and skips invisible
 * entries. It sorts the rest into four ActorPropertyType categories and adds a grid under the
 * scroll group for each category that has entries. Each entry gets a name label and an empty value
 * label, and the value label is recorded in __Type2Text under its property key. AddSubscribe
 * routes the hero's property replace events to OnHeroAttributeChange, which writes formatted
 * numbers into those recorded labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

public class HeroDetailWin : UIBaseWindow
{
    public Font UsedFont;
    private RectTransform __Detail_Group;
    private Text __hero_info;
    private int __Title_Font_Size = 40;
    private int __Field_Font_Size = 37;

    /// <summary>
    /// Holds the value label for each property; filled during OnInitGUI and read by
    /// OnHeroAttributeChange. Dictionary.Add throws on a repeated key, so two visible entries
    /// sharing the same Property would stop initialization partway.
    /// </summary>
    private Dictionary<ActorPropertyType, Text> __Type2Text = new Dictionary<ActorPropertyType, Text>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        __hero_info = UGUITool.GetChildControl<Text>(gameObject, "Img_BackGround/Img_Introduce/Txt_Info");

        __Detail_Group = transform.Find("Img_BackGround/Img_Attribute/Go_ScrollRect/Go_Group") as RectTransform;

        var _attList = new List<RefProperties>();
        var _endureList = new List<RefProperties>();
        var _smartList = new List<RefProperties>();
        var _skillList = new List<RefProperties>();

        IEnumerator<RefProperties> _enumerator = RefProperties.GetEnumerator();
        while (_enumerator.MoveNext())
        {
            var _item = _enumerator.Current;
            // Invisible entries get no row and no map entry, so later changes to their property
            // are ignored.
            if (_item.Visible == false)
                continue;

            switch (_item.Type)
            {
                case (int)ActorPropertyType.AttactType:
                    _attList.Add(_item);
                    break;
                case (int)ActorPropertyType.DeffenceType:
                    _endureList.Add(_item);
                    break;
                case (int)ActorPropertyType.Controlled:
                    _smartList.Add(_item);
                    break;
                case (int)ActorPropertyType.SpecialSkill:
                    _skillList.Add(_item);
                    break;
                // Entries whose Type is outside the four categories are dropped and never shown.
                default:
                    break;
            }
        }

        // An empty category creates no grid. The grid lays out children in creation order with
        // 250x45 cells, so each property's name label sits just before its value label.
        if (_attList.Count > 0)
        {
            var _groupGo = new GameObject();
            UGUITool.SetParentEx(__Detail_Group, _groupGo.transform);

            var _gridLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_groupGo);
            _gridLayout.cellSize = new Vector2(250f, 45f);
            _groupGo.SetActive(true);

            for (int i = 0; i < _attList.Count; ++i)
            {
                var _label = UGUITool.CreateText(_groupGo.transform, _attList[i].Name, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleLeft;
                UGUITool.AddMissingComponent<Outline>(_label);

                // The value label starts blank and stays blank until the first change event for
                // its property. Because _label is reassigned here, the map stores this value label
                // and not the name label.
                _label = UGUITool.CreateText(_groupGo.transform, string.Empty, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleRight;
                UGUITool.AddMissingComponent<Outline>(_label);

                __Type2Text.Add((ActorPropertyType)_attList[i].Property, _label);
            }
        }

        // Defence, controlled and special-skill entries below repeat the same grid-and-label
        // layout, each in its own group, appended in that order after the attack group.
        if (_endureList.Count > 0)
        {
            var _groupGo = new GameObject();
            UGUITool.SetParentEx(__Detail_Group, _groupGo.transform);

            var _gridLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_groupGo);
            _gridLayout.cellSize = new Vector2(250f, 45f);
            _groupGo.SetActive(true);

            for (int i = 0; i < _endureList.Count; ++i)
            {
                var _label = UGUITool.CreateText(_groupGo.transform, _endureList[i].Name, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleLeft;
                UGUITool.AddMissingComponent<Outline>(_label);

                _label = UGUITool.CreateText(_groupGo.transform, string.Empty, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleRight;
                UGUITool.AddMissingComponent<Outline>(_label);

                __Type2Text.Add((ActorPropertyType)_endureList[i].Property, _label);
            }
        }

        if (_smartList.Count > 0)
        {
            var _groupGo = new GameObject();
            UGUITool.SetParentEx(__Detail_Group, _groupGo.transform);

            var _gridLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_groupGo);
            _gridLayout.cellSize = new Vector2(250f, 45f);
            _groupGo.SetActive(true);

            for (int i = 0; i < _smartList.Count; ++i)
            {
                var _label = UGUITool.CreateText(_groupGo.transform, _smartList[i].Name, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleLeft;
                UGUITool.AddMissingComponent<Outline>(_label);

                _label = UGUITool.CreateText(_groupGo.transform, string.Empty, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleRight;
                UGUITool.AddMissingComponent<Outline>(_label);

                __Type2Text.Add((ActorPropertyType)_smartList[i].Property, _label);
            }
        }

        if (_skillList.Count > 0)
        {
            var _groupGo = new GameObject();
            UGUITool.SetParentEx(__Detail_Group, _groupGo.transform);

            var _gridLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_groupGo);
            _gridLayout.cellSize = new Vector2(250f, 45f);
            _groupGo.SetActive(true);

            for (int i = 0; i < _skillList.Count; ++i)
            {
                var _label = UGUITool.CreateText(_groupGo.transform, _skillList[i].Name, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleLeft;
                UGUITool.AddMissingComponent<Outline>(_label);

                _label = UGUITool.CreateText(_groupGo.transform, string.Empty, __Field_Font_Size, Constant.CatColorWhite);
                _label.alignment = TextAnchor.MiddleRight;
                UGUITool.AddMissingComponent<Outline>(_label);

                __Type2Text.Add((ActorPropertyType)_skillList[i].Property, _label);
            }
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Every replace event from the hero's property dictionary is forwarded to
        // OnHeroAttributeChange; the subscription is kept in subscribe with the window's other
        // subscriptions.
        subscribe.Add(HeroModule.BizHero.SubscribeProperties(x => OnHeroAttributeChange(x)));
    }

    void OnHeroAttributeChange(DictionaryReplaceEvent<ActorPropertyType, float> _evt)
    {
        Text _text = null;
        // Keys without a label are ignored, for example invisible or uncategorized properties.
        if (__Type2Text.TryGetValue(_evt.Key, out _text))
        {
            // The float is truncated toward zero before any scaling, so 12.9 displays as 12.
            int _value = (int)_evt.NewValue;
            string _valueStr;

            // Property keys above 21 are treated as hundredths and shown as a percentage. For
            // example, 1550 becomes 1550/100 = 15 and displays as "15%"; integer division also
            // turns 1599 into "15%".
            if ((int)_evt.Key > 21)
            {
                _value /= 100;

                _valueStr = _value.ToString() + "%" ;
            }
            else
            {
                _valueStr = _value.ToString();
            }
            // Overwrites the label each time, so the display always shows the most recent value
            // received.
            _text.text = _valueStr;
        }
    }
}
