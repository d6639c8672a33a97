// Stand-in for the Unity engine (UnityEngine): the player loop. Host is the stand-in's own API (no such
// class in Unity) through which the host program and the tests start the scene and run frames; Engine keeps
// the live objects and drives the lifecycle messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time, and unscaled time, by exactly this step, unlike Unity, where
        /// frame time follows real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        // Calls every [RuntimeInitializeOnLoadMethod]; Awake/OnEnable wait until all of them return, as
        // during a scene load.
        public static void Start(params Assembly[] assemblies)
        {
            Engine.loading = true;
            try
            {
                foreach (Assembly assembly in assemblies)
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            {
                                method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
                            }
                        }
                    }
                }
            }
            finally
            {
                Engine.loading = false;
            }
            foreach (Component c in Engine.AllComponents.ToArray())
            {
                Engine.Refresh(c);
            }
        }

        public static void Frame() => Engine.Frame();

        public static void Run(float seconds)
        {
            int frames = Math.Max(seconds > 0f ? 1 : 0, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static void PointerDown(GameObject target, Vector2 position)
        {
            // Only the target's own handlers get the event, with just a position set; Unity's
            // event system passes it up to the nearest parent that handles it and fills in more of
            // the event data.
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
            {
                h.OnPointerDown(new PointerEventData { position = position });
            }
        }

        public static void Drag(GameObject target, Vector2 position)
        {
            foreach (IDragHandler h in target.GetComponents<IDragHandler>())
            {
                h.OnDrag(new PointerEventData { position = position });
            }
        }

        public static void PointerUp(GameObject target, Vector2 position)
        {
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>())
            {
                h.OnPointerUp(new PointerEventData { position = position });
            }
        }

        // One moved touch for the next frame.
        public static void Swipe(Vector2 delta)
        {
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = delta } };
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.AllComponents.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.engineDestroyed && mb.gameObject.activeInHierarchy)
                {
                    Messages.Send(mb, "OnApplicationPause", paused);
                }
            }
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> AllGameObjects = new List<GameObject>();
        internal static readonly List<Component> AllComponents = new List<Component>();
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<Action> NextFrame = new List<Action>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loading, inFrame, inEndOfFrame;
        internal static int frameCount;
        internal static double time, unscaledTime;
        internal static float deltaTime, timeScale = 1f;

        internal static void Register(GameObject go)
        {
            go.registered = true;
            AllGameObjects.Add(go);
            AllComponents.AddRange(go.components);
            if (go.transform.parentTransform == null)
            {
                Roots.Add(go.transform);
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (Transform child in t.children)
                {
                    Walk(child);
                }
            }
            Walk(root.transform);
            return list;
        }

        // Brings every component under root up to date with its object's active state.
        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        // Awake on first activation, then OnEnable/OnDisable so that they follow "active and enabled".
        internal static void Refresh(Component c)
        {
            if (c.engineDestroyed || !c.gameObject.registered)
            {
                return;
            }
            GameObject go = c.gameObject;
            if (go.activeInHierarchy && !c.engineAwoken)
            {
                if (loading)
                {
                    return;
                }
                c.engineAwoken = true;
                if (c is MonoBehaviour monoBehaviour)
                {
                    Messages.Send(monoBehaviour, "Awake");
                }
                if (c.engineDestroyed)
                {
                    return;
                }
            }
            bool want = c.engineAwoken && go.activeInHierarchy && c.LifecycleEnabled;
            if (want && !c.engineEnabled)
            {
                c.engineEnabled = true;
                c.OnEngineEnabled(true);
                if (c is MonoBehaviour mb)
                {
                    Messages.Send(mb, "OnEnable");
                }
            }
            else if (!want && c.engineEnabled)
            {
                c.engineEnabled = false;
                if (c is MonoBehaviour mb)
                {
                    Messages.Send(mb, "OnDisable");
                }
                c.OnEngineEnabled(false);
            }
            if (!go.activeInHierarchy && c is MonoBehaviour behaviour)
            {
                Coroutines.Stop(co => ReferenceEquals(co.engineOwner, behaviour));
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.engineDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                List<Component> all = tree.SelectMany(g => g.components).ToList();
                foreach (Component c in all)
                {
                    Disable(c);
                }
                foreach (Component c in all)
                {
                    if (c is MonoBehaviour mb && c.engineAwoken && !c.engineDestroyed)
                    {
                        Messages.Send(mb, "OnDestroy");
                    }
                }
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    g.engineDestroyed = true;
                    AllGameObjects.Remove(g);
                }
                foreach (Component c in all)
                {
                    Forget(c);
                }
            }
            else if (obj is Component component && !(obj is Transform))
            {
                Disable(component);
                if (component is MonoBehaviour mb && component.engineAwoken)
                {
                    Messages.Send(mb, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                Forget(component);
            }
            else if (!(obj is Component))
            {
                obj.engineDestroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c.engineEnabled && !c.engineDestroyed)
            {
                c.engineEnabled = false;
                if (c is MonoBehaviour mb)
                {
                    Messages.Send(mb, "OnDisable");
                }
                c.OnEngineEnabled(false);
            }
        }

        private static void Forget(Component c)
        {
            c.engineDestroyed = true;
            AllComponents.Remove(c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(co => ReferenceEquals(co.engineOwner, mb));
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return AllComponents.OfType<MonoBehaviour>().ToArray().Where(mb => !mb.engineDestroyed);
        }

        internal static void Frame()
        {
            inFrame = true;
            frameCount++;
            deltaTime = Host.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Host.FrameTime;
            Action[] actions = NextFrame.ToArray();
            NextFrame.Clear();
            foreach (Action action in actions)
            {
                action();
            }
            Triggers.Step();
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (!mb.engineStarted && mb.engineEnabled && !mb.engineDestroyed)
                    {
                        mb.engineStarted = true;
                        any = true;
                        Messages.Send(mb, "Start");
                    }
                }
            }
            // Only Start, Update and OnGUI are sent in a frame; no FixedUpdate or LateUpdate is
            // called as Unity does.
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.engineStarted && mb.engineEnabled && !mb.engineDestroyed)
                {
                    Messages.Send(mb, "Update");
                }
            }
            Coroutines.Resume(false);
            foreach (Component c in AllComponents.ToArray())
            {
                if (c is IAnimated animated && c.engineEnabled && !c.engineDestroyed)
                {
                    animated.Advance(deltaTime);
                }
            }
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.engineEnabled && !mb.engineDestroyed)
                {
                    // OnGUI runs once per frame here, while Unity calls it at least twice per
                    // frame, once for layout and once for repaint.
                    Messages.Send(mb, "OnGUI");
                }
            }
            inEndOfFrame = true;
            try
            {
                Coroutines.Resume(true);
            }
            finally
            {
                inEndOfFrame = false;
            }
            DestroyQueued();
            Input.touches = new Touch[0];
            inFrame = false;
        }
    }
}
