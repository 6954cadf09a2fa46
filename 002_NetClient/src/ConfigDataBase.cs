using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 配置表数据基类
/// A row of a config table: the SQLite tables (CatConfigDataBase) give the key and
/// reset, the text tables (BaseRefDataMgr) fill a row by column name through LoadByLine. Lists and
/// vectors are kept in one text cell with ';' between the items ("1;2;3", "1.5;0;-2").
/// </summary>
public abstract class ConfigDataBase
{
    const char ItemSeparator = ';';

    /// <summary>
    /// The text row last given to LoadByLine: column name to cell text.
    /// </summary>
    Dictionary<string, string> lineValues;

    /// <summary>
    /// Index of that row in its table, for messages.
    /// </summary>
    int lineIndex = -1;

    public abstract int Key { get; }

    public abstract void Reset();

    /// <summary>
    /// Whether a table's rows want their parsing put off until they are used; tables say so by
    /// overriding it.
    /// </summary>
    public virtual bool NeedDelayParse()
    {
        return false;
    }

    /// <summary>
    /// Name of the column whose text keys the row in a text table: the member marked
    /// [PrimaryKey], else the first public field of the class.
    /// </summary>
    public virtual string GetFirstKeyName()
    {
        FieldInfo first = null;
        foreach (FieldInfo field in GetRowFields(GetType()))
        {
            if (field.IsDefined(typeof(PrimaryKeyAttribute), true))
            {
                return field.Name;
            }
            if (first == null)
            {
                first = field;
            }
        }
        return first != null ? first.Name : string.Empty;
    }

    /// <summary>
    /// Takes one row of a text table. Every public field named like a column gets the cell
    /// converted to its type; the row is kept for GetString / GetInt.
    /// </summary>
    public virtual void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        lineValues = _value;
        lineIndex = _line;

        foreach (FieldInfo field in GetRowFields(GetType()))
        {
            string text;
            if (_value.TryGetValue(field.Name, out text))
            {
                try
                {
                    field.SetValue(this, ConvertCell(text, field.FieldType));
                }
                catch (Exception e)
                {
                    CatDebugger.LogError(string.Format("{0} 第{1}行 {2} = '{3}' 无法转换: {4}", GetType().Name, _line, field.Name, text, e.Message));
                }
            }
        }
    }

    protected string GetString(string _name)
    {
        string text;
        if (lineValues != null && lineValues.TryGetValue(_name, out text))
        {
            return text;
        }
        CatDebugger.LogError(string.Format("{0} 第{1}行 没有列 {2}", GetType().Name, lineIndex, _name));
        return string.Empty;
    }

    /// <summary>
    /// An empty cell reads as 0; text that is no number is logged and reads as 0.
    /// </summary>
    protected int GetInt(string _name)
    {
        string text = GetString(_name);
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }
        int value;
        if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            CatDebugger.LogError(string.Format("{0} 第{1}行 {2} = '{3}' 不是整数", GetType().Name, lineIndex, _name, text));
        }
        return value;
    }

    #region 字符串转换

    /// <summary>
    /// Fills the list from "1;2;3". A null list is created, an existing one is emptied first, so a
    /// reused row does not keep the ids of the previous one.
    /// </summary>
    protected static void String2IntList(ref List<int> _list, string _str)
    {
        PrepareList(ref _list);
        foreach (string item in SplitItems(_str))
        {
            int value;
            if (int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                _list.Add(value);
            }
            else
            {
                CatDebugger.LogError(string.Format("String2IntList: '{0}' 中的 '{1}' 不是整数", _str, item));
            }
        }
    }

    protected static void String2FloatList(ref List<float> _list, string _str)
    {
        PrepareList(ref _list);
        foreach (string item in SplitItems(_str))
        {
            float value;
            if (float.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                _list.Add(value);
            }
            else
            {
                CatDebugger.LogError(string.Format("String2FloatList: '{0}' 中的 '{1}' 不是数字", _str, item));
            }
        }
    }

    protected static void String2StringList(ref List<string> _list, string _str)
    {
        PrepareList(ref _list);
        _list.AddRange(SplitItems(_str));
    }

    /// <summary>
    /// Fills a list of enum members from their names ("MaxHp;PhysAtk"), case ignored. A name the
    /// enum does not define is logged and left out.
    /// </summary>
    protected static void String2List<T>(ref List<T> _list, string _str, Type _type)
    {
        PrepareList(ref _list);
        foreach (string item in SplitItems(_str))
        {
            try
            {
                _list.Add((T)Enum.Parse(_type, item, true));
            }
            catch (ArgumentException)
            {
                CatDebugger.LogError(string.Format("String2List: {0} 没有成员 '{1}'", _type.Name, item));
            }
        }
    }

    /// <summary>
    /// "x;y;z" to a vector; an empty cell gives Vector3.zero, any other count of parts is logged
    /// and gives Vector3.zero.
    /// </summary>
    protected static Vector3 String2Vector3(string _str)
    {
        List<float> parts = null;
        String2FloatList(ref parts, _str);
        if (parts.Count == 3)
        {
            return new Vector3(parts[0], parts[1], parts[2]);
        }
        if (parts.Count != 0)
        {
            CatDebugger.LogError(string.Format("String2Vector3: '{0}' 不是 x;y;z", _str));
        }
        return Vector3.zero;
    }

    static void PrepareList<T>(ref List<T> _list)
    {
        if (_list == null)
        {
            _list = new List<T>();
        }
        else
        {
            _list.Clear();
        }
    }

    static List<string> SplitItems(string _str)
    {
        List<string> items = new List<string>();
        if (string.IsNullOrEmpty(_str))
        {
            return items;
        }
        foreach (string part in _str.Split(ItemSeparator))
        {
            string item = part.Trim();
            if (item.Length > 0)
            {
                items.Add(item);
            }
        }
        return items;
    }

    #endregion

    #region 文本行

    /// <summary>
    /// The public instance fields of a row class, from the base classes down, in declaration order.
    /// </summary>
    static List<FieldInfo> GetRowFields(Type _type)
    {
        List<FieldInfo> fields = new List<FieldInfo>();
        if (_type == null || _type == typeof(ConfigDataBase))
        {
            return fields;
        }
        fields.AddRange(GetRowFields(_type.BaseType));
        foreach (FieldInfo field in _type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (!field.IsInitOnly && !field.IsLiteral)
            {
                fields.Add(field);
            }
        }
        return fields;
    }

    /// <summary>
    /// A cell as the field's type: text, 0/1 or true/false, numbers. An empty cell gives the
    /// type's empty value.
    /// </summary>
    static object ConvertCell(string _text, Type _type)
    {
        if (_type == typeof(string))
        {
            return _text ?? string.Empty;
        }
        string text = _text == null ? string.Empty : _text.Trim();
        if (text.Length == 0)
        {
            return _type.IsValueType ? Activator.CreateInstance(_type) : null;
        }
        if (_type == typeof(bool))
        {
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
        return Convert.ChangeType(text, _type, CultureInfo.InvariantCulture);
    }

    #endregion
}
