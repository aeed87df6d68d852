// A stand-in for the Unity engine API, written for this project: MonoBehaviour, its messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo found;
            if (messages.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static MethodInfo FindReceiver(Type type, string name, object value)
        {
            MethodInfo none = null;
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 0 && none == null)
                    {
                        none = m;
                    }
                    else if (parameters.Length == 1 && one == null && (value == null || parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        one = m;
                    }
                }
            }
            return value != null ? one ?? none : none ?? one;
        }

        void CallMessage(string name)
        {
            MethodInfo method = FindMessage(GetType(), name);
            if (method == null)
            {
                return;
            }
            // Any message here that returns an IEnumerator is run as a coroutine. Unity allows
            // that for Start, but refuses it for Awake, Update, LateUpdate, OnEnable, OnDisable
            // and OnDestroy and logs an error instead.
            IEnumerator routine = Engine.Invoke(method, this, null) as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        internal override void EngineAwake()
        {
            CallMessage("Awake");
        }

        internal override void EngineEnable()
        {
            CallMessage("OnEnable");
        }

        internal override void EngineDisable()
        {
            CallMessage("OnDisable");
        }

        internal override void EngineDestroy()
        {
            CallMessage("OnDestroy");
        }

        internal override void EngineStart()
        {
            CallMessage("Start");
        }

        internal override void EngineUpdate()
        {
            CallMessage("Update");
        }

        internal override void EngineLateUpdate()
        {
            CallMessage("LateUpdate");
        }

        Coroutine Begin(IEnumerator routine, string method)
        {
            if (routine == null)
            {
                return null;
            }
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = this;
            coroutine.routine = routine;
            coroutine.method = method;
            Coroutines.Start(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = FindReceiver(GetType(), methodName, value);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Begin(Engine.Invoke(method, this, args) as IEnumerator, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.StopWhere(c => c.owner == this && c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopWhere(c => c.owner == this && c.method == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopWhere(c => c.owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double resumeAt;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Start(Coroutine c)
        {
            running.Add(c);
            Advance(c);
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                Stop(c);
                return;
            }
            object yielded = c.routine.Current;
            c.frame = Engine.frame;
            c.wait = yielded;
            if (yielded is WaitForSeconds seconds)
            {
                c.resumeAt = Engine.time + seconds.seconds;
            }
            else if (yielded is IEnumerator nested)
            {
                c.wait = c.owner.StartCoroutine(nested);
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (match(c))
                {
                    Stop(c);
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return c.frame < Engine.frame && Engine.time >= c.resumeAt - 1e-6;
                case Coroutine child:
                    return child.done;
                default:
                    return c.frame < Engine.frame;
            }
        }

        internal static void StepFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (Object.IsNull(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                }
                else if (Ready(c))
                {
                    Advance(c);
                }
            }
        }

        internal static void StepEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.wait is WaitForEndOfFrame)
                {
                    Advance(c);
                }
            }
        }
    }
}
