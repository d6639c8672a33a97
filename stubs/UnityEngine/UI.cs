// Stand-in for Unity UI (UnityEngine.UI), its events (UnityEngine.Events) and pointer events
// (UnityEngine.EventSystems). Nothing is laid out or drawn; the state the scripts set and read is kept,
// and a button's onClick is invoked by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Nothing in this stub checks interactable or the active state before onClick runs, while
        /// Unity's Button invokes onClick from a click or submit only when the button is active and
        /// interactable.
        /// </summary>
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A call stored as a scene would store it: target, method name and argument, so that Instantiate
    // remaps target and argument into the copy.
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal string argumentType;
        [SerializeField] internal Object argument;

        internal void Invoke()
        {
            if (target == null)
            {
                return;
            }
            Type argType = argumentType == null ? null : Type.GetType(argumentType);
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && (argType == null
                        ? m.GetParameters().Length == 0
                        : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)));
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, argType == null ? null : new object[] { argument }, null);
                    return;
                }
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        private protected readonly List<Delegate> runtimeCalls = new List<Delegate>();

        // Runtime listeners only, as in Unity; the persistent (scene) ones stay.
        public void RemoveAllListeners() => runtimeCalls.Clear();

        private protected void AddPersistent(Delegate call, Type argumentType, Object argument)
        {
            if (!(call.Target is Object target))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object.");
            }
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, argumentType = argumentType?.AssemblyQualifiedName, argument = argument });
        }

        private protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtimeCalls.Add(call);

        // Stand-in only: a listener as the scene file would hold it (kept by Instantiate, remapped into the copy).
        public void AddPersistentListener(UnityAction call) => AddPersistent(call, null, null);

        public void AddPersistentListener<T>(UnityAction<T> call, T argument) where T : Object => AddPersistent(call, typeof(T), argument);

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in runtimeCalls.ToArray().Cast<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtimeCalls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in runtimeCalls.ToArray().Cast<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped in this stub, whereas Unity's BaseEventData keeps
        /// it and serves currentInputModule and selectedObject from it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(EventSystem.current) { }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
