/*
 * Holds one weapon property row: its display name looked up by attribute id, percentage flag,
 * bonus value, unlock state and level.
 */
using UnityEngine;
using UnityEngine.UI;

public struct WeapProperty
{
    public string name;
    public int ispercen;
    public int addValue;
    public bool isunlock;
    public int lv;

    public WeapProperty(ActorPropertyType _attribute, int _ispercen, int _addValue,bool _isunlock,int _lv)
    {
        name = RefProperties.GetRefData((int)_attribute).Name;
        ispercen = _ispercen;
        addValue = _addValue;
        isunlock = _isunlock;
        lv = _lv;
    }
}
