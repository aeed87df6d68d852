// A stand-in for the Unity engine API, written for this project: the engine's part in waking, disabling and
// destroying objects and components, and in calling into scripts (exceptions are logged, the engine goes on).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b)
            {
                behaviours.Add(b);
            }
            Refresh(c);
        }

        internal static void Refresh(Component c)
        {
            if (loading || suspended > 0 || c.destroyed || c.go == null)
            {
                return;
            }
            GameObject go = c.go;
            if (go.activeInHierarchy)
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    c.EngineAwake();
                }
                bool active = go.activeInHierarchy && !c.destroyed;
                if (active && c.IsEnabled && !c.enabledCalled)
                {
                    c.enabledCalled = true;
                    c.EngineEnable();
                }
                else if (active && !c.IsEnabled && c.enabledCalled)
                {
                    c.enabledCalled = false;
                    c.EngineDisable();
                }
            }
            else if (c.enabledCalled)
            {
                c.enabledCalled = false;
                c.EngineDisable();
            }
            if (c is MonoBehaviour mb && !go.activeInHierarchy)
            {
                Coroutines.StopWhere(x => x.owner == mb);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (loading || suspended > 0 || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!Object.IsNull(target))
            {
                pendingDestroy.Add(new KeyValuePair<Object, double>(target, time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (Object.IsNull(target))
            {
                return;
            }
            if (target is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken)
                        {
                            c.EngineDestroy();
                        }
                    }
                }
                go.transform.Attach(null);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
            }
            else if (target is Component c)
            {
                // Destroying a Transform silently does nothing in this stub, while Unity refuses
                // it and logs an error telling the caller to destroy the GameObject instead.
                if (c is Transform)
                {
                    return;
                }
                Disable(c);
                if (c.awoken)
                {
                    c.EngineDestroy();
                }
                c.destroyed = true;
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, tree);
            }
        }

        static void Disable(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                c.EngineDisable();
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopWhere(x => x.owner == mb);
            }
        }
    }
}
