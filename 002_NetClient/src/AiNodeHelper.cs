/*
 * Builds, loads and saves trees of AI nodes. Node types are found by reflection over the executing
 * assembly, using class names that begin with AICondition_ or AIAction_, so a node can be created
 * from a stored type name. A controller is loaded from or saved to either a binary object file,
 * chosen by the aiso extension, or JSON text that is read through JsonFx and rebuilt field by
 * field by TranslateDictToClassObj. Parsed reference AI content is cached in aiPrefabDict by key.
 * It is cached all at once in Init when the game reports plentiful memory, or one key at a time in
 * LoadFromPrefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using JsonFx.Json;
using JsonFx.Serialization;
using JsonFx.Serialization.Resolvers;
using JsonFx.Serialization.Filters;
using JsonFx.Model;
using UnityEngine;

public static class AiNodeHelper
{
    public const string AIFileExt_Obj = "aiso";
    public const string AIFileExt_Costom = "txt";

    /// <summary>
    /// Filled lazily by InitAiNodeTypes, which runs on the first CreateAiNode call. The two name
    /// arrays stay null until then, so the index getters below depend on that call having happened.
    /// </summary>
    static Dictionary<string, Type> aiNodeTypeDict = null;
    static string[] aiCndTypeNames = null;
    static string[] aiActTypeNames = null;

    /// <summary>
    /// Cache of parsed trees per reference key. LoadFromPrefab returns the cached instance itself,
    /// so every caller shares it.
    /// </summary>
    public static Dictionary<string, BaseActorAINode> aiPrefabDict = new Dictionary<string, BaseActorAINode>();

    public static void Init()
    {
        // With plentiful memory, every reference AI is parsed now; otherwise parsing waits until
        // LoadFromPrefab asks for a key.
        if (GameBase.Instance.plentifulMem)
        {
            InitAiNodeRefdata();
        }
    }

    // for game
    static void InitAiNodeTypes()
    {
        if (aiNodeTypeDict == null)
        {
            aiNodeTypeDict = new Dictionary<string, Type>();
            Assembly assembly = Assembly.GetExecutingAssembly();
            List<string> cndTypeNames = new List<string>();
            List<string> actTypeNames = new List<string>();
            // Keys are the short type name without the namespace, so each node class name must be
            // unique; Add throws on a repeated name.
            foreach (Type type in assembly.GetTypes())
            {
                // Abstract types are skipped because Activator cannot create them.
                if (type.IsAbstract)
                {
                    continue;
                }
                if (type.Name.StartsWith("AICondition_"))
                {
                    aiNodeTypeDict.Add(type.Name, type);
                    cndTypeNames.Add(type.Name);
                }
                if (type.Name.StartsWith("AIAction_"))
                {
                    aiNodeTypeDict.Add(type.Name, type);
                    actTypeNames.Add(type.Name);
                }
            }

            // Sorted so that index-based lookups see a stable alphabetical order.
            cndTypeNames.Sort();
            actTypeNames.Sort();

            aiCndTypeNames = cndTypeNames.ToArray();
            aiActTypeNames = actTypeNames.ToArray();
        }
    }

    public static BaseActorAINode CreateAiNode(string _name)
    {
        InitAiNodeTypes();
        // An unknown name makes the dictionary indexer throw KeyNotFoundException.
        return Activator.CreateInstance(aiNodeTypeDict[_name]) as BaseActorAINode;
    }

    public static string[] GetAiCndNodeTypeNames()
    {
        return aiCndTypeNames;
    }

    public static string GetAiCndNodeTypeNameByIndex(int _index)
    {
        // Out-of-range indices, including negative ones, give an empty string instead of throwing.
        if (_index >= 0 && _index < aiCndTypeNames.Length)
        {
            return aiCndTypeNames[_index];
        }

        return string.Empty;
    }

    public static string[] GetAiActNodeTypeNames()
    {
        return aiActTypeNames;
    }

    public static string GetAiActNodeTypeNameByIndex(int _index)
    {
        if (_index >= 0 && _index < aiActTypeNames.Length)
        {
            return aiActTypeNames[_index];
        }

        return string.Empty;
    }


    public static AIAction_Controller LoadFromFile(string _filePath)
    {
        // Only the aiso ending selects the binary format. Any other path, including txt, is
        // treated as JSON text.
        if (_filePath.EndsWith(AIFileExt_Obj))
        {
            return LoadFromObjFile(_filePath);
        }

        return LoadFromCostomFile(_filePath);
    }

    public static bool SaveToFile(string _filePath, AIAction_Controller _node)
    {
        if (_filePath.EndsWith(AIFileExt_Obj))
        {
            return SaveToObjFile(_filePath, _node);
        }

        return SaveToCostomFile(_filePath, _node);
    }

    #region Obj file

    static AIAction_Controller LoadFromObjFile(string _filePath)
    {
        AIAction_Controller ctrl = null;
        try
        {
            // FileShare.Read lets other readers open the file while it is being read.
            using (Stream stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                ctrl = (AIAction_Controller)formatter.Deserialize(stream);
            }
            return ctrl;
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("AiNodeBehaviour.LoadFromObjFile: failed, by path = " + _filePath + "\r\n" + e.ToString());
            // ctrl is assigned only after a successful cast, so any failure is logged and null is
            // returned.
            return ctrl;
        }
    }

    static bool SaveToObjFile(string _filePath, AIAction_Controller _ctrl)
    {
        try
        {
            // FileMode.Create overwrites an existing file.
            using (Stream stream = new FileStream(_filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, _ctrl);
            }
            return true;
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("AiNodeBehaviour.SaveToObjFile: failed, by path = " + _filePath + "\r\n" + e.ToString());
            return false;
        }
    }
    #endregion


    #region Costom file
    /// <summary>
    /// Used for both reading and writing. Every property is ignored, and a field is skipped when it
    /// is NonSerialized, private, static or readonly, so only public mutable instance fields take
    /// part.
    /// </summary>
    class AiNodeSaveJsonResolverStrategy : IResolverStrategy
    {
        public virtual bool IsPropertyIgnored(PropertyInfo member, bool isImmutableType)
        {
            return true;
        }

        public virtual bool IsFieldIgnored(FieldInfo member)
        {
            return member.IsNotSerialized || member.IsPrivate ||
                member.IsStatic || member.IsInitOnly;
        }

        public virtual ValueIgnoredDelegate GetValueIgnoredCallback(MemberInfo member)
        {
            return null;
        }

        public virtual IEnumerable<DataName> GetName(MemberInfo member)
        {
            return null;
        }

        public virtual IEnumerable<MemberMap> SortMembers(IEnumerable<MemberMap> members)
        {
            // Members are kept in the order JsonFx supplies them.
            return members;
        }
    }

    /// <summary>
    /// Rebuilds an object from a parsed JSON dictionary. A __ClassTypeName__ entry names the
    /// concrete node class, which lets a field declared as a base node hold a subclass; otherwise
    /// the declared type is created with its parameterless constructor. Each field value is then
    /// converted in this order: basic values, nested dictionaries recursively, arrays into a list
    /// of the field's type, and strings as embedded JSON text that is parsed and rebuilt.
    /// </summary>
    public static object TranslateDictToClassObj(JsonReader _jr, Type _type, IDictionary<string, object> _dict)
    {
        object newObj = null;

        if (_dict.ContainsKey("__ClassTypeName__"))
        {
            newObj = CreateAiNode(_dict["__ClassTypeName__"] as string);
        }
        else
        {
            newObj = Activator.CreateInstance(_type);
        }

        if (newObj != null)
        {
            CommonUtility.SetFieldsFromMap(newObj, _dict, delegate(FieldInfo _field, object _valStr)
            {
                object val = _valStr;
                object tempVal = null;
                Type fieldType = _field.FieldType;

                // basic value
                if (CommonUtility.TranslateStringToBasicTypeValue(fieldType, val, out tempVal))
                {
                }
                // dict
                else if (val is IDictionary<string, object>)
                {
                    tempVal = TranslateDictToClassObj(_jr, fieldType, val as IDictionary<string, object>);
                }
                // list
                else if (val is object[])
                {
                    // The field's type must be a list type with a parameterless constructor. Each
                    // element is rebuilt with that list type passed as its type, so elements
                    // depend on __ClassTypeName__ to get their concrete class.
                    tempVal = Activator.CreateInstance(fieldType);
                    var list = tempVal as IList;
                    object[] arr = val as object[];
                    for (int i = 0; i < arr.Length; i++)
                    {
                        list.Add(TranslateDictToClassObj(_jr, fieldType, arr[i] as IDictionary<string, object>));
                    }
                }
                // Action data string
                else if (val is string)
                {
                    tempVal = TranslateDictToClassObj(_jr, fieldType, val as string);
                }

                // If no branch matches, tempVal stays null and that null is returned as the
                // field's value.
                return tempVal;
            });
        }

        return newObj;
    }

    public static object TranslateDictToClassObj(JsonReader _jr, Type _type, string _value)
    {
        // Parses the text into a dictionary first, then hands it to the dictionary overload.
        var dictVal = _jr.Read<Dictionary<string, object>>(_value);

        return TranslateDictToClassObj(_jr, _type, dictVal);
    }

    static AIAction_Controller LoadFromCostomText(string _text)
    {
        AIAction_Controller ctrl = null;
        try
        {
            // The empty filter array means no extra JsonFx filters run while reading.
            DataReaderSettings rs = new DataReaderSettings(new AiNodeSaveJsonResolverStrategy(), new IDataFilter<ModelTokenType>[] { });
            JsonReader jr = new JsonReader(rs);
            ctrl = TranslateDictToClassObj(jr, typeof(AIAction_Controller), _text) as AIAction_Controller;
            return ctrl;
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("AiNodeBehaviour.LoadFromCostomText: failed, by text = " + _text + "\r\n" + e.ToString());
            return ctrl;
        }
    }

    static AIAction_Controller LoadFromCostomFile(string _filePath)
    {
        AIAction_Controller ctrl = null;
        try
        {
            string strJson = File.ReadAllText(_filePath);
            // LoadFromCostomText logs and swallows its own parse failures, so this catch only sees
            // errors from reading the file, such as a missing path.
            return LoadFromCostomText(strJson);
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("AiNodeBehaviour.LoadFromCostomFile: failed, by path = " + _filePath + "\r\n" + e.ToString());
            return ctrl;
        }
    }

    static bool SaveToCostomFile(string _filePath, AIAction_Controller _ctrl)
    {
        try
        {
            DataWriterSettings ws = new DataWriterSettings(new AiNodeSaveJsonResolverStrategy(), new IDataFilter<ModelTokenType>[] { });
            // A maximum depth of 256 leaves room for deeply nested node trees.
            ws.MaxDepth = 256;
            ws.GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore;
            JsonWriter jw = new JsonWriter(ws);

            // The controller is first flattened into a map that skips NonSerialized and private
            // fields, and that map is what gets written.
            string strJson = jw.Write(CommonUtility.FieldsToMap(_ctrl, _field => _field.IsNotSerialized || _field.IsPrivate, null));
            File.WriteAllText(_filePath, strJson);

            return true;
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError("AiNodeBehaviour.SaveToCostomFile: failed, by path = " + _filePath + "\r\n" + e.ToString());
            return false;
        }
    }
    #endregion

    private static void InitAiNodeRefdata()
    {
        foreach (RefAI data in RefDataMgr.Instance.ai.Values)
        {
            // Each reference's Content is parsed as JSON text; a failed parse stores null under
            // that key.
            BaseActorAINode aiReeadAndWriteNode = LoadFromCostomText(data.Content);
            aiPrefabDict.Add(data.Key, aiReeadAndWriteNode);
        }
    }

    public static BaseActorAINode LoadFromPrefab(string _key)
    {
        BaseActorAINode data = null;

        // TryGetValue succeeds even when the cached value is null, so a key that failed to parse
        // is not parsed again.
        if (aiPrefabDict.TryGetValue(_key, out data))
        {
            return data;
        }

        // Cache miss: look up the reference row, parse it, and cache the result under the row's
        // own key.
        RefAI key = RefAI.GetRefData(_key);

        if (key != null)
        {
            data = LoadFromCostomText(key.Content);
            aiPrefabDict.Add(key.Key, data);
            return data;
        }

        // When no reference row exists for the key, the method returns null and caches nothing.
        return null;
    }
}
