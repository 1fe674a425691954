// Stand-in only (not a Unity API): how the engine calls a script's messages (Awake, Update, ...),
// its coroutines and its Invoke calls. An exception in a script is logged and the frame goes on, as
// in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
            cache[key] = m;
            return m;
        }

        /// <summary>Calls a message with no arguments, if the script has it.</summary>
        public static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m == null) return;
            Invoke(mb, m, null);
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, 1);
            if (m != null) { Invoke(mb, m, new[] { value }); return true; }
            m = Find(mb.GetType(), name, 0);
            if (m != null) { Invoke(mb, m, null); return true; }
            return false;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                // Any message that returns an IEnumerator is started here as a coroutine, Update
                // included, whereas Unity does this only for messages that may be coroutines, such
                // as Start, and reports an error for an Update written as one.
                if (result is IEnumerator routine && mb.gameObject != null && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    internal static class Coroutines
    {
        static List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c) { if (c != null && c.owner == owner) Finish(c); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine) { foreach (Coroutine c in running.Where(x => x.owner == owner && x.root == routine).ToList()) Finish(c); }
        internal static void Stop(MonoBehaviour owner, string methodName) { foreach (Coroutine c in running.Where(x => x.owner == owner && x.methodName == methodName).ToList()) Finish(c); }
        internal static void StopAll(MonoBehaviour owner) { foreach (Coroutine c in running.Where(x => x.owner == owner).ToList()) Finish(c); }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        /// <summary>Resumes each coroutine whose wait is over: after Update, or at the end of the frame.</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done || (c.startedFrame == Time.frameCount && !(endOfFrame && c.waitFor is WaitForEndOfFrame))) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Waiting(c.waitFor, endOfFrame)) continue;
                Advance(c);
            }
        }

        static bool Waiting(object w, bool endOfFrame)
        {
            if (w is WaitForEndOfFrame) return !endOfFrame;
            if (endOfFrame) return true;
            if (w == null) return false;
            if (w is WaitForSeconds s) return Time.time < s.until - 1E-4f;
            if (w is WaitForSecondsRealtime r) return Time.realtimeSinceStartup < r.until - 1E-4f;
            if (w is Coroutine other) return !other.done;
            if (w is CustomYieldInstruction custom) return custom.keepWaiting;
            if (w is AsyncOperation op) return !op.isDone;
            return false;
        }

        static void Advance(Coroutine c)
        {
            c.startedFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds s) s.until = Time.time + s.seconds;
                if (current is WaitForSecondsRealtime r) r.until = Time.realtimeSinceStartup + r.seconds;
                c.waitFor = current;
                return;
            }
            Finish(c);
        }
    }

    internal static class Invokes
    {
        class Pending { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        static List<Pending> pending = new List<Pending>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            pending.Add(new Pending { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void Cancel(MonoBehaviour owner, string method) { pending.RemoveAll(p => p.owner == owner && (method == null || p.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return pending.Any(p => p.owner == owner && (method == null || p.method == method)); }

        internal static void Run()
        {
            foreach (Pending p in pending.ToList())
            {
                if (!pending.Contains(p) || Time.time < p.at - 1E-4f) continue;
                if (!p.owner) { pending.Remove(p); continue; }
                if (p.repeat > 0f) p.at += p.repeat; else pending.Remove(p);
                if (p.owner.gameObject.activeInHierarchy) Messages.Call(p.owner, p.method);
            }
        }
    }
}
