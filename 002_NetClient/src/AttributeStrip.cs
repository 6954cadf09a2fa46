/*
 * Caches the three Text labels of one attribute row under the given parent object, looking each up
 * by child name, and starts the row with no property type.
 */
using UnityEngine;
using UnityEngine.UI;

public struct AttributeStrip
{
    public GameObject Parent;               //属性条

    public Text Txt_Attribute;              //属性名
    public Text Txt_Level;                  //属性解锁等级
    public Text Txt_Num;                    //属性值

    public ActorPropertyType PropertyType;          //属性类型

    public AttributeStrip(GameObject _parent)
    {
        Parent = _parent;

        Txt_Attribute = UGUITool.GetChildControl<Text>(_parent, "Txt_Attribute");
        Txt_Num = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
        Txt_Level = UGUITool.GetChildControl<Text>(_parent, "Txt_Level");

        PropertyType = ActorPropertyType.None;
    }
}
