using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// General helpers: finding a bone or child by name anywhere below a transform, freeing memory,
/// and copying an object's fields to and from a name-to-value map (the AI node files).
/// </summary>
public static class CommonUtility
{
    /// <summary>
    /// Key under which FieldsToMap stores a nested object's class name.
    /// </summary>
    const string ClassTypeNameKey = "__ClassTypeName__";

    /// <summary>
    /// The first transform named _name below _root, searched depth first; _root itself counts.
    /// Null when there is none.
    /// </summary>
    public static Transform FindChildTransform(Transform _root, string _name)
    {
        if (_root == null)
        {
            return null;
        }
        if (_root.name == _name)
        {
            return _root;
        }
        for (int i = 0; i < _root.childCount; i++)
        {
            Transform found = FindChildTransform(_root.GetChild(i), _name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Drops unused assets and collects garbage, before a memory-hungry step.
    /// </summary>
    public static void ReleaseMem()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Sets each public instance field of _obj that has an entry in _map to _convert(field,
    /// entry); fields without an entry keep their value.
    /// </summary>
    public static void SetFieldsFromMap(object _obj, IDictionary<string, object> _map, Func<FieldInfo, object, object> _convert)
    {
        FieldInfo[] fields = _obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            object value = null;
            if (!_map.TryGetValue(field.Name, out value))
            {
                continue;
            }
            field.SetValue(_obj, _convert != null ? _convert(field, value) : value);
        }
    }

    /// <summary>
    /// Converts a stored value to a basic field type: a number, bool, string or enum (by name or
    /// number). False, with _result null, when _type is not basic or the value does not convert.
    /// </summary>
    public static bool TranslateStringToBasicTypeValue(Type _type, object _value, out object _result)
    {
        _result = null;
        if (!IsBasicType(_type) || _value == null || _value is IDictionary || _value is object[])
        {
            return false;
        }
        try
        {
            if (_type.IsEnum)
            {
                string text = Convert.ToString(_value, CultureInfo.InvariantCulture);
                long number = 0;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    _result = Enum.ToObject(_type, number);
                }
                else
                {
                    _result = Enum.Parse(_type, text, true);
                }
                return true;
            }
            if (_type == typeof(string))
            {
                _result = Convert.ToString(_value, CultureInfo.InvariantCulture);
                return true;
            }
            _result = Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
            return true;
        }
        catch (Exception)
        {
            _result = null;
            return false;
        }
    }

    /// <summary>
    /// The public instance fields of _obj as a map, leaving out those _ignore picks. Basic values
    /// are stored as they are (enums by name), lists as arrays of maps, and other objects as maps
    /// that carry their class name under "__ClassTypeName__", so TranslateDictToClassObj can build
    /// them again. _convert, when given, may replace a value before it is stored.
    /// </summary>
    public static IDictionary<string, object> FieldsToMap(object _obj, Func<FieldInfo, bool> _ignore, Func<FieldInfo, object, object> _convert)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map[ClassTypeNameKey] = _obj.GetType().Name;
        FieldInfo[] fields = _obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            if (_ignore != null && _ignore(field))
            {
                continue;
            }
            object value = field.GetValue(_obj);
            if (_convert != null)
            {
                value = _convert(field, value);
            }
            map[field.Name] = ToMapValue(value, _ignore, _convert);
        }
        return map;
    }

    static object ToMapValue(object _value, Func<FieldInfo, bool> _ignore, Func<FieldInfo, object, object> _convert)
    {
        if (_value == null)
        {
            return null;
        }
        Type type = _value.GetType();
        if (type.IsEnum)
        {
            return _value.ToString();
        }
        if (IsBasicType(type))
        {
            return _value;
        }
        if (_value is IList)
        {
            IList list = (IList)_value;
            object[] items = new object[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                items[i] = ToMapValue(list[i], _ignore, _convert);
            }
            return items;
        }
        return FieldsToMap(_value, _ignore, _convert);
    }

    static bool IsBasicType(Type _type)
    {
        return _type.IsPrimitive || _type.IsEnum || _type == typeof(string) || _type == typeof(decimal);
    }
}
