// Stand-in for Unity's prefabs and art (UnityEngine): blank placeholders filled from their fields, plus a view JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
    internal static class Placeholders
    {
        private const int MaxDepth = 4;
        private const int BlankCount = 5;

        /// <summary>An asset object named `name` holding `type`, its null fields blank, then the view JSON applied.</summary>
        internal static Object CreatePrefab(Type type, string name, JObject view)
        {
            Engine.AssetScope++;
            try
            {
                var go = new GameObject(name) { IsPlaceholder = true };
                Component main = typeof(Component).IsAssignableFrom(type) ? go.AddComponentQuiet(Concrete(type)) : null;
                FillObject(go, 0);
                if (view != null)
                {
                    ApplyJson(main ?? (object)go, view, go);
                }
                return main ?? (Object)go;
            }
            finally
            {
                Engine.AssetScope--;
            }
        }

        /// <summary>GetComponent on a placeholder that lacks the type: a blank one is added (filled), then it comes alive.</summary>
        internal static Component AddBlank(GameObject go, Type type)
        {
            // Unity's GetComponent gives null for a missing type, but a placeholder gets a new
            // filled component here. Null comes back only for an abstract, interface or open
            // generic type, except Collider, Graphic and Selectable, which become BoxCollider,
            // Image and Button.
            Type concrete = Concrete(type);
            if (concrete == null)
            {
                return null;
            }
            bool asset = !go.IsLive;
            if (asset)
            {
                Engine.AssetScope++;
            }
            Lifecycle.Suspended++;
            Component added;
            try
            {
                var before = new HashSet<Component>(go.Components);
                added = go.AddComponentQuiet(concrete);
                foreach (Component c in go.Components.Where(c => !before.Contains(c)).ToArray())
                {
                    FillFields(c, go, 0);
                }
            }
            finally
            {
                Lifecycle.Suspended--;
                if (asset)
                {
                    Engine.AssetScope--;
                }
            }
            Lifecycle.SyncTree(go);
            return type.IsInstanceOfType(added) ? added : go.FindComponent(type);
        }

        /// <summary>The type to create for a field or GetComponent of this type, or null when there is none.</summary>
        private static Type Concrete(Type t)
        {
            if (t == typeof(Collider))
            {
                return typeof(BoxCollider);
            }
            if (t == typeof(UI.Graphic))
            {
                return typeof(UI.Image);
            }
            if (t == typeof(UI.Selectable))
            {
                return typeof(UI.Button);
            }
            return t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition ? null : t;
        }

        private static void FillObject(GameObject go, int depth)
        {
            foreach (Component c in go.Components.ToArray())
            {
                FillFields(c, go, depth);
            }
        }

        private static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Fields(target.GetType()))
            {
                // Unity leaves an unassigned reference field null, but here null reference fields
                // get a blank value wherever Blank can make one. A field whose name contains
                // Prefab gets an object outside every scene instead of a child of the owner.
                if (f.FieldType.IsValueType || f.GetValue(target) != null)
                {
                    continue;
                }
                object blank = Blank(f.FieldType, f.Name, owner, depth, f.Name.Contains("Prefab"));
                if (blank != null)
                {
                    f.SetValue(target, blank);
                }
            }
        }

        /// <summary>A blank value for a field of this type, or null when it stays null.</summary>
        private static object Blank(Type t, string name, GameObject owner, int depth, bool prefab)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Type concrete = t == typeof(GameObject) ? t : Concrete(t);
                if (concrete == null || owner == null || depth >= MaxDepth)
                {
                    return null;
                }
                if (prefab)
                {
                    Engine.AssetScope++;
                }
                try
                {
                    var go = new GameObject(name) { IsPlaceholder = true };
                    if (!prefab)
                    {
                        owner.transform.AttachQuiet(go.transform);
                    }
                    Component c = concrete == typeof(GameObject) ? null : go.AddComponentQuiet(concrete);
                    if (depth + 1 < MaxDepth)
                    {
                        FillObject(go, depth + 1);
                    }
                    return c == null ? go : c is Transform ? go.transform : (object)c;
                }
                finally
                {
                    if (prefab)
                    {
                        Engine.AssetScope--;
                    }
                }
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract)
                {
                    return null;
                }
                var asset = (Object)(typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : SerializedFields.New(t));
                asset.name = name;
                if (asset is ScriptableObject && depth + 1 < MaxDepth)
                {
                    FillFields(asset, null, depth + 1);
                }
                return asset;
            }
            Type element = SerializedFields.ElementType(t);
            if (element != null)
            {
                // In Unity an unassigned list or array stays empty, but here one whose elements
                // are Objects or serializable data gets five blank entries, and any other element
                // type gets none.
                int count = IsBlankable(element) ? BlankCount : 0;
                IList items = NewList(t, count);
                for (int i = 0; i < count; i++)
                {
                    items[i] = Blank(element, $"{name}[{i}]", owner, depth, prefab);
                }
                return items;
            }
            if (SerializedFields.IsPlainSerializable(t) && depth < MaxDepth * 2)
            {
                object instance = SerializedFields.New(t);
                FillFields(instance, owner, depth + 1);
                return instance;
            }
            return null;
        }

        private static bool IsBlankable(Type t) => typeof(Object).IsAssignableFrom(t) || SerializedFields.IsPlainSerializable(t);

        /// <summary>An array or List of this length.</summary>
        private static IList NewList(Type t, int count)
        {
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), count);
            }
            var list = (IList)Activator.CreateInstance(t);
            for (int i = 0; i < count; i++)
            {
                list.Add(SerializedFields.ElementType(t).IsValueType ? Activator.CreateInstance(SerializedFields.ElementType(t)) : null);
            }
            return list;
        }

        /// <summary>Sets field (or writable property) values from the JSON object, going into referenced objects.</summary>
        private static void ApplyJson(object target, JObject json, GameObject owner)
        {
            Type type = target.GetType();
            foreach (JProperty p in json.Properties())
            {
                FieldInfo f = FindField(type, p.Name);
                if (f != null)
                {
                    f.SetValue(target, ApplyToken(f.GetValue(target), f.FieldType, p.Value, f.Name, owner));
                    continue;
                }
                PropertyInfo prop = type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.CanWrite && x.GetIndexParameters().Length == 0 &&
                                         string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
                if (prop != null)
                {
                    object current = prop.CanRead ? prop.GetValue(target) : null;
                    prop.SetValue(target, ApplyToken(current, prop.PropertyType, p.Value, prop.Name, owner));
                }
                else
                {
                    Debug.LogWarning($"View JSON: {type.Name} has no field '{p.Name}'.");
                }
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            return SerializedFields.Fields(type).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static object ApplyToken(object current, Type t, JToken token, string name, GameObject owner)
        {
            if (token.Type == JTokenType.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (token is JObject obj)
                {
                    if (!(current is Object existing) || !existing)
                    {
                        current = Blank(t, name, owner, 0, name.Contains("Prefab"));
                    }
                    if (current != null)
                    {
                        ApplyJson(current, obj, (current as Component)?.gameObject ?? owner);
                    }
                    return current;
                }
                if (token.Type != JTokenType.String)
                {
                    return current;
                }
                string path = (string)token;
                if (!path.StartsWith("./"))
                {
                    return Resources.Load(path, t);
                }
                RemoveBlank(current, owner);
                return FindInView(owner, path.Substring(2), t);
            }
            Type element = SerializedFields.ElementType(t);
            if (element != null && token is JArray array)
            {
                var old = current as IList;
                IList items = NewList(t, array.Count);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = old != null && i < old.Count ? old[i] : null;
                    if (item == null && IsBlankable(element) && array[i] is JObject)
                    {
                        item = Blank(element, $"{name}[{i}]", owner, 0, name.Contains("Prefab"));
                    }
                    items[i] = ApplyToken(item ?? (element.IsValueType ? Activator.CreateInstance(element) : null), element, array[i], $"{name}[{i}]", owner);
                }
                for (int i = array.Count; old != null && i < old.Count; i++)
                {
                    RemoveBlank(old[i], owner);
                }
                return items;
            }
            if (token is JObject nested && !t.IsPrimitive && t != typeof(string))
            {
                current = current ?? SerializedFields.New(t);
                ApplyJson(current, nested, owner);
                return current;
            }
            return token.ToObject(t);
        }

        /// <summary>"./Name": the object Name among the children of the owner or of its nearest parent that has one.</summary>
        private static Object FindInView(GameObject owner, string name, Type t)
        {
            for (Transform scope = owner.transform; scope != null; scope = scope.parent)
            {
                foreach (Transform child in scope)
                {
                    if (child.name == name)
                    {
                        return t == typeof(GameObject) ? child.gameObject : child.gameObject.GetComponent(t);
                    }
                }
            }
            return null;
        }

        /// <summary>Drops a blank child that a shorter JSON array no longer refers to.</summary>
        private static void RemoveBlank(object item, GameObject owner)
        {
            GameObject go = item as GameObject ?? (item as Component)?.gameObject;
            if (go != null && go.IsPlaceholder && go.transform.parent == owner.transform)
            {
                Lifecycle.DestroyNow(go, false);
            }
        }
    }
}
