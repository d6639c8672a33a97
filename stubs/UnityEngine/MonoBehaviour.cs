// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and their yield instructions,
// and the reflection lookup of script messages (Awake, Update, SendMessage targets, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(c => ReferenceEquals(c.engineOwner, this) && ReferenceEquals(c.routine, routine));
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(c => ReferenceEquals(c, routine));
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Child }

        internal readonly MonoBehaviour engineOwner;
        internal readonly IEnumerator routine;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Wait wait;
        internal int frame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour engineOwner, IEnumerator routine)
        {
            this.engineOwner = engineOwner;
            this.routine = routine;
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour engineOwner, IEnumerator routine)
        {
            var c = new Coroutine(engineOwner, routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.Where(c => match(c)).ToArray())
            {
                c.done = true;
                running.Remove(c);
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    // An exception from the routine stops the coroutine and is rethrown to
                    // whatever stepped it: StartCoroutine, Resume or a finishing child. Unity
                    // instead logs a coroutine's exception and does not pass it on to the caller.
                    more = c.routine.MoveNext();
                }
                catch
                {
                    Stop(x => ReferenceEquals(x, c));
                    throw;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object yielded = c.routine.Current;
                c.frame = Engine.frameCount + 1;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        c.wait = Coroutine.Wait.Seconds;
                        c.resumeTime = Engine.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        c.frame = Engine.inFrame && !Engine.inEndOfFrame ? Engine.frameCount : Engine.frameCount + 1;
                        return;
                    case Coroutine child:
                        if (WaitFor(c, child))
                        {
                            return;
                        }
                        break;
                    case IEnumerator nested:
                        if (WaitFor(c, Start(c.engineOwner, nested)))
                        {
                            return;
                        }
                        break;
                    default:
                        c.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        private static bool WaitFor(Coroutine c, Coroutine child)
        {
            if (child.done)
            {
                return false;
            }
            c.wait = Coroutine.Wait.Child;
            child.waiters.Add(c);
            return true;
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (Coroutine waiter in c.waiters.ToArray())
            {
                if (!waiter.done && waiter.wait == Coroutine.Wait.Child)
                {
                    Step(waiter);
                }
            }
        }

        // Resumes the coroutines whose wait (next frame, seconds) is over, or those waiting for the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.engineOwner.engineDestroyed || !c.engineOwner.gameObject.activeInHierarchy)
                {
                    Stop(x => ReferenceEquals(x, c));
                    continue;
                }
                bool ready = endOfFrame
                    ? c.wait == Coroutine.Wait.EndOfFrame && c.frame <= Engine.frameCount
                    : c.wait == Coroutine.Wait.NextFrame && c.frame <= Engine.frameCount
                      || c.wait == Coroutine.Wait.Seconds && c.frame <= Engine.frameCount && Engine.time + 1e-6 >= c.resumeTime;
                if (ready)
                {
                    Step(c);
                }
            }
        }
    }

    // Finds script messages by name (any access, declared anywhere below MonoBehaviour) and calls them.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // paramCount -1: a method taking no parameter or one.
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (!cache.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault(m => paramCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == paramCount);
                }
                cache[key] = found;
            }
            return found;
        }

        // Calls the message if the script has it; an IEnumerator result runs as a coroutine.
        internal static void Send(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method != null)
            {
                Call(target, method, args);
            }
        }

        private static void Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            if (result is IEnumerator routine)
            {
                target.StartCoroutine(routine);
            }
        }

        // GameObject.SendMessage: every MonoBehaviour of an active object, enabled or not; the argument
        // (chosen by the parameter's type) goes to a method that takes one.
        internal static void SendMessage(GameObject go, string name, Func<Type, object> argumentFor)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.engineDestroyed)
                {
                    continue;
                }
                MethodInfo method = Find(mb.GetType(), name, -1);
                // A name that no MonoBehaviour on the object has is skipped silently here. Unity's
                // GameObject.SendMessage logs an error by default when it finds no receiver.
                if (method != null)
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    Call(mb, method, parameters.Length == 0 ? null : new[] { argumentFor(parameters[0].ParameterType) });
                }
            }
        }
    }
}
