// A stand-in for the Unity engine API, written for this project: UnityEvent with runtime listeners and the
// persistent (inspector-wired) calls that Instantiate copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    internal sealed class PersistentCall
    {
        internal Object target;
        internal string method;
        internal object[] args;
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>
        /// Unity's UnityEventBase has no public method like this; there, persistent calls are wired
        /// in the inspector or through editor tools.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args)
        {
            persistent.Add(new PersistentCall { target = target, method = methodName, args = args ?? new object[0] });
        }

        public int GetPersistentEventCount()
        {
            return persistent.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return persistent[index].target;
        }

        public string GetPersistentMethodName(int index)
        {
            return persistent[index].method;
        }

        internal UnityEventBase Copy(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistent)
            {
                copy.persistent.Add(new PersistentCall
                {
                    target = remap(call.target),
                    method = call.method,
                    args = call.args.Select(a => a is Object o ? remap(o) : a).ToArray()
                });
            }
            return copy;
        }

        internal void InvokePersistent(object eventArg, bool hasArg)
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (Object.IsNull(call.target))
                {
                    continue;
                }
                object[] args = call.args;
                MethodInfo method = Find(call.target.GetType(), call.method, ref args, eventArg, hasArg);
                if (method == null)
                {
                    Debug.LogError("Method " + call.method + " not found on " + call.target);
                    continue;
                }
                Engine.Invoke(method, call.target, args);
            }
        }

        /// <summary>
        /// Picks the method by name each time the event fires. It prefers a method whose parameter
        /// count matches the stored arguments and that accepts them after conversion. Next comes a
        /// one-parameter method that can take the event argument, and last the first parameterless
        /// one found. Unity instead binds to the signature and argument mode stored with the call.
        /// </summary>
        static MethodInfo Find(Type type, string name, ref object[] args, object eventArg, bool hasArg)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo none = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    if (args.Length > 0 && parameters.Length == args.Length)
                    {
                        object[] converted = Convert(parameters, args);
                        if (converted != null)
                        {
                            args = converted;
                            return m;
                        }
                    }
                    else if (args.Length == 0 && parameters.Length == 1 && hasArg && (eventArg == null || parameters[0].ParameterType.IsInstanceOfType(eventArg)))
                    {
                        args = new[] { eventArg };
                        return m;
                    }
                    else if (args.Length == 0 && parameters.Length == 0 && none == null)
                    {
                        none = m;
                    }
                }
            }
            args = null;
            return none;
        }

        static object[] Convert(ParameterInfo[] parameters, object[] args)
        {
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                object a = args[i];
                if (a == null ? !p.IsValueType : p.IsInstanceOfType(a))
                {
                    converted[i] = a;
                }
                else if (a is IConvertible && p.IsPrimitive)
                {
                    converted[i] = System.Convert.ChangeType(a, p, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (p.IsEnum && (a is int || a is string))
                {
                    converted[i] = a is string s ? Enum.Parse(p, s) : Enum.ToObject(p, a);
                }
                else
                {
                    return null;
                }
            }
            return converted;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in calls.ToArray())
            {
                // A throwing listener is logged and the rest still run here; in Unity the
                // exception leaves Invoke and the remaining listeners are skipped.
                Engine.Guard(() => call());
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                Engine.Guard(() => call(arg0));
            }
        }
    }
}
