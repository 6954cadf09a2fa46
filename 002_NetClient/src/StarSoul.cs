/*
 * Client model of one star soul: instance, hero and item ids, level, exp, and two property maps
 * for base and extra attributes. It can be built from ids alone or from a server StarSoul2 record.
 * In that case each attribute id is matched against the static RefStarSoul data, and its value is
 * scaled by a random-quality table and a strengthen-level bonus. refStarSoulData and refItemData
 * are looked up again from itemId each time they are read. The constructor reads refStarSoulData
 * inside its loops, so that static data must exist for the item.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class StarSoul
{
    /// <summary>
    /// Of these properties only heroId has a public setter; level and exp change through SetLevel
    /// and SetExp.
    /// </summary>
    private int _instanceId = 0;
    public int instanceId
    {
        get
        {
            return _instanceId;
        }
        private set
        {
            _instanceId = value;
        }
    }
    private int _heroId = 0;
    public int heroId
    {
        get
        {
            return _heroId;
        }
        set
        {
            _heroId = value;
        }
    }
    private int _itemId = 0;
    public int itemId
    {
        get
        {
            return _itemId;
        }
        private set
        {
            _itemId = value;
        }
    }
    private int _level = 0;
    public int level
    {
        get
        {
            return _level;
        }
        private set
        {
            _level = value;
        }
    }
    private int _exp = 0;
    public int exp
    {
        get
        {
            return _exp;
        }
        private set
        {
            _exp = value;
        }
    }
    /// <summary>
    /// Both maps are keyed by property type, so setting the same type twice keeps the last value.
    /// </summary>
    private Dictionary<ActorPropertyType, float> basePropertyDict = new Dictionary<ActorPropertyType, float>();
    public Dictionary<ActorPropertyType, float> BasePropertyDict
    {
        get
        {
            return basePropertyDict;
        }
    }
    private Dictionary<ActorPropertyType, float> extraPropertyDict = new Dictionary<ActorPropertyType, float>();
    public Dictionary<ActorPropertyType, float> ExtraPropertyDict
    {
        get
        {
            return extraPropertyDict;
        }
    }

    public RefStarSoul refStarSoulData
    {
        get
        {
            return RefStarSoul.GetRefData(itemId);
        }
    }

    public RefUniformItem refItemData
    {
        get
        {
            return RefUniformItem.GetRefdata(itemId);
        }
    }

    /// <summary>
    /// Level, exp and both property maps stay at 0 or empty until they are set.
    /// </summary>
    public StarSoul(int _instanceId, int _itemId)
    {
        instanceId = _instanceId;
        heroId = 0;
        itemId = _itemId;
    }

    public StarSoul(int _instanceId, int _heroId, int _itemId)
    {
        instanceId = _instanceId;
        heroId = _heroId;
        itemId = _itemId;
    }

    /// <summary>
    /// heroId is not set from the server record and stays 0.
    /// </summary>
    public StarSoul(StarSoul2 _serverStarSoul)
    {
        instanceId = (int)_serverStarSoul._inst_id;
        itemId = _serverStarSoul._item_id;
        level = _serverStarSoul._level;
        exp = (int)_serverStarSoul._exp;
        // The model supplies the random-quality percentage tables used in both loops.
        StarSoulModel starSoulModel = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        for (int i = 0; i < _serverStarSoul._main_attr.Count; ++i)
        {
            // Each server attribute takes the first configured type that matches its id; an
            // unmatched attribute adds nothing.
            for (int j = 0; j < refStarSoulData.BaseAttributeType.Count; ++j)
            {
                if (((int)refStarSoulData.BaseAttributeType[j]) == _serverStarSoul._main_attr[i]._attr_id)
                {
                    // The strengthen row key is StarLevel * 100 + attribute level; for example,
                    // star level 3 and level 5 read row 305.
                    RefStarSoulStrengthen refStarSoulStrengthen = RefStarSoulStrengthen.GetRefData(refStarSoulData.StarLevel * 100 + _serverStarSoul._main_attr[i]._level);
                    // Value = base × (1 + random% / 100) × (1 + add% / 100), where the random
                    // table is read with quality minus one. Example: base 100, random 8, add 20
                    // gives 100 × 1.08 × 1.2 = 129.6.
                    SetBaseProperty(refStarSoulData.BaseAttributeType[j], refStarSoulData.BaseAttributeValue[j] * (starSoulModel.GetBaseAttributeRandom(_serverStarSoul._main_attr[i]._random_quality - 1) * 0.01f + 1f) * (1f + refStarSoulStrengthen.BaseAttributeAdd * 0.01f));
                    break;
                }
            }
        }
        for (int i = 0; i < _serverStarSoul._extra_attr.Count; ++i)
        {
            for (int j = 0; j < refStarSoulData.RandomExtraAttributeType.Count; ++j)
            {
                if (((int)refStarSoulData.RandomExtraAttributeType[j]) == _serverStarSoul._extra_attr[i]._attr_id)
                {
                    RefStarSoulStrengthen refStarSoulStrengthen = RefStarSoulStrengthen.GetRefData(refStarSoulData.StarLevel * 100 + _serverStarSoul._extra_attr[i]._level);
                    // Extra values come from ExtraAttributeValue at the same position as the
                    // matched entry in RandomExtraAttributeType.
                    SetExtraProperty(refStarSoulData.RandomExtraAttributeType[j], refStarSoulData.ExtraAttributeValue[j] * (starSoulModel.GetExtraAttributeRandom(_serverStarSoul._extra_attr[i]._random_quality - 1) * 0.01f + 1f) * (1f + refStarSoulStrengthen.ExtraAttributeAdd * 0.01f));
                    break;
                }
            }
        }
    }

    public void SetBaseProperty(ActorPropertyType _type, float _value)
    {
        basePropertyDict[_type] = _value;
    }

    public List<ActorPropertyType> QueryBasePropertyList()
    {
        // Returns a new list of the keys, so changing it does not change the map.
        return new List<ActorPropertyType>(basePropertyDict.Keys);
    }

    /// <summary>
    /// A type that is not in the map reads as 0, and so does GetExtraProperty.
    /// </summary>
    public float GetBaseProperty(ActorPropertyType _type)
    {
        if (basePropertyDict.ContainsKey(_type))
        {
            return basePropertyDict[_type];
        }

        return 0f;
    }

    public void SetExtraProperty(ActorPropertyType _type, float _value)
    {
        extraPropertyDict[_type] = _value;
    }

    public List<ActorPropertyType> QueryExtraPropertyList()
    {
        return new List<ActorPropertyType>(extraPropertyDict.Keys);
    }

    public float GetExtraProperty(ActorPropertyType _type)
    {
        if (extraPropertyDict.ContainsKey(_type))
        {
            return extraPropertyDict[_type];
        }

        return 0f;
    }

    public void SetLevel(int _level)
    {
        level = _level;
    }

    public void SetExp(int _exp)
    {
        exp = _exp;
    }
}
