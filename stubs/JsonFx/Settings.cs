// Stand-in for JsonFx's serialization settings and resolver types (the JsonFx library is not in the
// project): what the game's JsonWriter/JsonReader calls pass in. GraphCycles is a class holding the
// GraphCycleType enum, so both GraphCycles.GraphCycleType.Ignore (under a using of
// JsonFx.Serialization) and the full JsonFx.Serialization.GraphCycles.GraphCycleType.Ignore name it.
using System;
using System.Collections.Generic;
using System.Reflection;
using JsonFx.Model;
using JsonFx.Serialization.Filters;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Serialization
{
    public static class GraphCycles
    {
        /// <summary>What the writer does on meeting an object it is already inside of.</summary>
        public enum GraphCycleType
        {
            /// <summary>Write null in its place.</summary>
            Ignore = 0,
            /// <summary>Fail with a GraphCycleException.</summary>
            Reference = 1,
            /// <summary>Go on until MaxDepth is passed, then fail.</summary>
            MaxDepth = 2
        }
    }

    public class GraphCycleException : Exception
    {
        public GraphCycleException(string message) : base(message)
        {
        }
    }

    /// <summary>The name a member is written under.</summary>
    public struct DataName
    {
        public readonly string LocalName;

        public DataName(string localName)
        {
            LocalName = localName;
        }
    }

    public class DataWriterSettings
    {
        public DataWriterSettings() : this(new PocoResolverStrategy())
        {
        }

        public DataWriterSettings(IResolverStrategy strategy, params IDataFilter<ModelTokenType>[] filters)
        {
            Resolver = new ResolverCache(strategy ?? new PocoResolverStrategy());
            GraphCycles = JsonFx.Serialization.GraphCycles.GraphCycleType.Reference;
        }

        /// <summary>The deepest nesting written; 0 or less means no limit.</summary>
        public int MaxDepth { get; set; }

        public GraphCycles.GraphCycleType GraphCycles { get; set; }

        internal ResolverCache Resolver { get; private set; }
    }

    public class DataReaderSettings
    {
        // The game reads JSON only into dictionaries, which need no resolver.
        public DataReaderSettings(IResolverStrategy strategy, params IDataFilter<ModelTokenType>[] filters)
        {
        }
    }
}

namespace JsonFx.Serialization.Resolvers
{
    /// <summary>True when the member's value is to be left out for that instance.</summary>
    public delegate bool ValueIgnoredDelegate(object instance, object memberValue);

    /// <summary>Chooses which fields and properties of an object are written, and under which names.</summary>
    public interface IResolverStrategy
    {
        bool IsPropertyIgnored(PropertyInfo member, bool isImmutableType);

        bool IsFieldIgnored(FieldInfo member);

        ValueIgnoredDelegate GetValueIgnoredCallback(MemberInfo member);

        IEnumerable<DataName> GetName(MemberInfo member);

        IEnumerable<MemberMap> SortMembers(IEnumerable<MemberMap> members);
    }

    /// <summary>One member that is written: its name, its member and how to read it.</summary>
    public sealed class MemberMap
    {
        public readonly MemberInfo MemberInfo;
        public readonly string Name;
        public readonly Type Type;
        public readonly ValueIgnoredDelegate IsIgnored;

        internal MemberMap(MemberInfo member, string name, ValueIgnoredDelegate isIgnored)
        {
            MemberInfo = member;
            Name = name;
            Type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
            IsIgnored = isIgnored;
        }

        public object GetValue(object instance)
        {
            FieldInfo field = MemberInfo as FieldInfo;
            return field != null ? field.GetValue(instance) : ((PropertyInfo)MemberInfo).GetValue(instance, null);
        }
    }

    // The default when a caller gives no strategy: public readable properties and public fields,
    // under their own names, in declaration order.
    internal sealed class PocoResolverStrategy : IResolverStrategy
    {
        public bool IsPropertyIgnored(PropertyInfo member, bool isImmutableType)
        {
            MethodInfo getter = member.GetGetMethod();
            return getter == null || getter.IsStatic || member.GetIndexParameters().Length > 0;
        }

        public bool IsFieldIgnored(FieldInfo member)
        {
            return !member.IsPublic || member.IsStatic;
        }

        public ValueIgnoredDelegate GetValueIgnoredCallback(MemberInfo member) { return null; }

        public IEnumerable<DataName> GetName(MemberInfo member) { return null; }

        public IEnumerable<MemberMap> SortMembers(IEnumerable<MemberMap> members) { return members; }
    }

    // The members of each type as the strategy resolves them, worked out once a type.
    internal sealed class ResolverCache
    {
        readonly IResolverStrategy strategy;
        readonly Dictionary<Type, MemberMap[]> maps = new Dictionary<Type, MemberMap[]>();

        public ResolverCache(IResolverStrategy strategy)
        {
            this.strategy = strategy;
        }

        public MemberMap[] GetMaps(Type type)
        {
            lock (maps)
            {
                MemberMap[] result;
                if (maps.TryGetValue(type, out result)) return result;
                List<MemberMap> list = new List<MemberMap>();
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                foreach (PropertyInfo property in type.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Length > 0 || !property.CanRead) continue;
                    if (strategy.IsPropertyIgnored(property, false)) continue;
                    list.Add(new MemberMap(property, NameOf(property), strategy.GetValueIgnoredCallback(property)));
                }
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    if (strategy.IsFieldIgnored(field)) continue;
                    list.Add(new MemberMap(field, NameOf(field), strategy.GetValueIgnoredCallback(field)));
                }
                IEnumerable<MemberMap> sorted = strategy.SortMembers(list) ?? list;
                result = new List<MemberMap>(sorted).ToArray();
                maps[type] = result;
                return result;
            }
        }

        string NameOf(MemberInfo member)
        {
            IEnumerable<DataName> names = strategy.GetName(member);
            if (names != null)
            {
                foreach (DataName name in names)
                {
                    if (!string.IsNullOrEmpty(name.LocalName)) return name.LocalName;
                }
            }
            return member.Name;
        }
    }
}

namespace JsonFx.Serialization.Filters
{
    /// <summary>A token filter of the JsonFx pipeline; the game passes none, so it has no members here.</summary>
    public interface IDataFilter<TTokenType>
    {
    }
}

namespace JsonFx.Model
{
    /// <summary>The token kinds of JsonFx's object model; the game names only the type (as the filters' token type).</summary>
    public enum ModelTokenType
    {
    }
}
