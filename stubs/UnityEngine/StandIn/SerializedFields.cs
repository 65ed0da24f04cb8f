// Stand-in for Unity's serialization rules (UnityEngine): which fields Unity serializes, shared by Instantiate, placeholders and JsonUtility.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class SerializedFields
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> _fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>Public fields not [NonSerialized] and [SerializeField] private ones, of a type Unity serializes, base classes included.</summary>
        internal static FieldInfo[] Fields(Type type) => _fields.GetOrAdd(type, t =>
        {
            var result = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                result.InsertRange(0, x.GetFields(flags).Where(IsSerialized));
            }
            return result.ToArray();
        });

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) &&
            IsSerializableType(f.FieldType);

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsElementType(t.GetGenericArguments()[0]);
            }
            return IsElementType(t);
        }

        private static bool IsElementType(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                return false;
            }
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Unlike Unity, where a field marked [SerializeReference] may hold an interface or
            // abstract type, this check does not look at that attribute, so any field declared
            // with such a type is always left out.
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
            {
                return false;
            }
            string ns = t.Namespace ?? "";
            if (t.Assembly == typeof(Object).Assembly && (ns.StartsWith("UnityEngine") || ns == "TMPro"))
            {
                return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            }
            if (ns.StartsWith("System"))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A [Serializable] class or struct (not an Object, not a primitive or string).</summary>
        internal static bool IsPlainSerializable(Type t) =>
            !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && t != typeof(string) && !t.IsEnum &&
            !t.IsArray && !IsList(t) && IsElementType(t);

        /// <summary>Parameterless constructor when there is one (any access), else an uninitialized object.</summary>
        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
    }
}
