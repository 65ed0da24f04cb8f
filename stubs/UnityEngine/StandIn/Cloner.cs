// Stand-in for Unity's Object.Instantiate (UnityEngine): deep clone of a hierarchy with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                // Unity sends Awake and OnEnable to an instantiated ScriptableObject, but this
                // copy gets neither, only its serialized fields and the (Clone) name.
                Object copy = (Object)SerializedFields.New(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone;
            Lifecycle.Suspended++;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, pair.Value, map, 0);
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    parent.AttachQuiet(clone.transform);
                }
                else if (source.transform.parent != null)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            finally
            {
                Lifecycle.Suspended--;
            }
            Lifecycle.SyncTree(clone);
            return map[original];
        }

        /// <summary>New objects and components for the whole hierarchy, constructed normally, linked in the map.</summary>
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            if (source.transform is RectTransform)
            {
                clone.UseRectTransform();
            }
            if (parent != null)
            {
                parent.AttachQuiet(clone.transform);
            }
            clone.SetActiveQuiet(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.IsPlaceholder = source.IsPlaceholder;
            clone.transform.CopyLocalFrom(source.transform);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.Components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component copy = ComponentFactory.Create(c.GetType(), clone);
                clone.Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        /// <summary>Serialized value copy: Objects remapped into the clone, arrays, lists and [Serializable] data deep.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum)
            {
                return value;
            }
            if (SerializedFields.IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object copy = SerializedFields.New(t);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
