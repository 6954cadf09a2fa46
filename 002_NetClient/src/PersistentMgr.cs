using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Holds the data models (the IPersistent classes) and hands them out by the data interface they
/// implement: GetInterface&lt;IShopData&gt;() gives the ShopModel, GetInterface&lt;ShopModel&gt;() the
/// same object. Init builds one instance of every IPersistent class of the game, registers it under
/// its own type and each of its interfaces, then calls their Init; a model added to the game is
/// found without being listed here. Calling Init again (a new login) first calls Unit on the
/// models of the previous round and replaces them with fresh ones.
/// </summary>
public class PersistentMgr : Singleton<PersistentMgr>
{
    /// <summary>
    /// The models in creation order, for Init and Unit.
    /// </summary>
    private List<IPersistent> persistentList = new List<IPersistent>();

    /// <summary>
    /// Model type or interface type to the model that answers it.
    /// </summary>
    private Dictionary<Type, IPersistent> interfaceDict = new Dictionary<Type, IPersistent>();

    public void Init()
    {
        Unit();

        List<Type> modelTypes = FindPersistentTypes();
        // All models exist and are registered before any Init runs, because an Init may already
        // ask for another model.
        for (int i = 0; i < modelTypes.Count; i++)
        {
            Register((IPersistent)Activator.CreateInstance(modelTypes[i]));
        }
        for (int i = 0; i < persistentList.Count; i++)
        {
            persistentList[i].Init();
        }
    }

    /// <summary>
    /// Calls Unit on every model of the last round and forgets them.
    /// </summary>
    private void Unit()
    {
        for (int i = 0; i < persistentList.Count; i++)
        {
            persistentList[i].Unit();
        }
        persistentList.Clear();
        interfaceDict.Clear();
    }

    /// <summary>
    /// The model that is or implements T, or null (logged) when Init has not made one.
    /// </summary>
    public T GetInterface<T>() where T : class
    {
        IPersistent model = null;
        if (interfaceDict.TryGetValue(typeof(T), out model))
        {
            return model as T;
        }
        CatDebugger.LogError(string.Format("PersistentMgr has no model for {0}", typeof(T).Name));
        return null;
    }

    private void Register(IPersistent _model)
    {
        Type modelType = _model.GetType();
        persistentList.Add(_model);
        interfaceDict[modelType] = _model;
        foreach (Type itf in modelType.GetInterfaces())
        {
            if (itf == typeof(IPersistent))
            {
                continue;
            }
            IPersistent other = null;
            // Two models claiming one interface is a data error: the first keeps it.
            if (interfaceDict.TryGetValue(itf, out other))
            {
                CatDebugger.LogError(string.Format("PersistentMgr: {0} and {1} both implement {2}", other.GetType().Name, modelType.Name, itf.Name));
                continue;
            }
            interfaceDict.Add(itf, _model);
        }
    }

    /// <summary>
    /// Every concrete IPersistent class of the game with a parameterless constructor, sorted by
    /// name so the creation order is the same on every run.
    /// </summary>
    private static List<Type> FindPersistentTypes()
    {
        List<Type> types = new List<Type>();
        foreach (Type type in typeof(PersistentMgr).Assembly.GetTypes())
        {
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                continue;
            }
            if (!typeof(IPersistent).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            {
                continue;
            }
            types.Add(type);
        }
        types.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
        return types;
    }
}
