// Stand-in for Unity's script messages (UnityEngine): callbacks found by name, Awake/OnEnable/OnDisable/OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>While above zero, objects being built get no Awake/OnEnable; SyncTree catches up afterwards.</summary>
        internal static int Suspended;

        /// <summary>The first declaration of that message, walking from the most derived type up to MonoBehaviour.</summary>
        internal static MethodInfo Find(Type type, string message, int parameterCount)
        {
            if (_methods.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == parameterCount);
                if (found != null)
                {
                    break;
                }
            }
            _methods[(type, message)] = found;
            return found;
        }

        internal static bool Has(Component c, string message, int parameterCount = 0) =>
            c is MonoBehaviour && Find(c.GetType(), message, parameterCount) != null;

        /// <summary>Calls the message if the script has it; an exception is logged and the frame goes on.</summary>
        internal static object Call(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return null;
            }
            MethodInfo method = Find(c.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Brings every component of the object and its children in line with its active state.</summary>
        internal static void SyncTree(GameObject go)
        {
            if (go._destroyed)
            {
                return;
            }
            foreach (Component c in go.Components.ToArray())
            {
                SyncComponent(c);
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        internal static void SyncComponent(Component c)
        {
            if (c._destroyed)
            {
                return;
            }
            GameObject go = c.gameObject;
            if (go.activeInHierarchy)
            {
                if (Suspended > 0)
                {
                    return;
                }
                if (!c.Awoken)
                {
                    c.Awoken = true;
                    Call(c, "Awake");
                    if (c._destroyed || !go.activeInHierarchy)
                    {
                        return;
                    }
                }
                if (c is Behaviour b)
                {
                    if (b.enabled && !c.OnEnableCalled)
                    {
                        c.OnEnableCalled = true;
                        Call(c, "OnEnable");
                    }
                    else if (!b.enabled && c.OnEnableCalled)
                    {
                        c.OnEnableCalled = false;
                        Call(c, "OnDisable");
                    }
                }
            }
            else
            {
                if (c.OnEnableCalled)
                {
                    c.OnEnableCalled = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }
            }
        }

        /// <summary>Destroys now: OnDisable then OnDestroy (children with their parent), then unlinks.</summary>
        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (obj is null || obj._destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> tree = Tree(go);
                    if (callbacks)
                    {
                        foreach (Component c in tree.SelectMany(g => g.Components).ToArray())
                        {
                            Disable(c);
                        }
                        foreach (Component c in tree.SelectMany(g => g.Components).ToArray())
                        {
                            if (c.Awoken && !c._destroyed)
                            {
                                Call(c, "OnDestroy");
                            }
                        }
                    }
                    if (go._destroyed)
                    {
                        return;
                    }
                    go.transform.DetachQuiet();
                    foreach (GameObject g in tree)
                    {
                        foreach (Component c in g.Components)
                        {
                            MarkDestroyed(c);
                        }
                        g._destroyed = true;
                        Engine.Unregister(g);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    if (callbacks)
                    {
                        Disable(component);
                        if (component.Awoken && !component._destroyed)
                        {
                            Call(component, "OnDestroy");
                        }
                    }
                    component.gameObject.Components.Remove(component);
                    MarkDestroyed(component);
                    break;
                default:
                    // Any other object, such as a ScriptableObject, is only marked destroyed here,
                    // with no OnDisable or OnDestroy, though Unity sends both to a
                    // ScriptableObject it destroys.
                    obj._destroyed = true;
                    break;
            }
        }

        private static void Disable(Component c)
        {
            if (c.OnEnableCalled && !c._destroyed)
            {
                c.OnEnableCalled = false;
                Call(c, "OnDisable");
            }
        }

        private static void MarkDestroyed(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
        }

        /// <summary>The object and all its descendants, parents first.</summary>
        internal static List<GameObject> Tree(GameObject root)
        {
            var result = new List<GameObject> { root };
            for (int i = 0; i < result.Count; i++)
            {
                result.AddRange(result[i].transform.Children.Select(t => t.gameObject));
            }
            return result;
        }
    }
}
