// Stand-in for the Unity engine (UnityEngine): animation clips with events, Animator and legacy Animation.
// Clips move nothing; playing one advances its time each frame and sends its events by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }

        internal object ArgumentFor(Type type)
        {
            if (type == typeof(string)) return stringParameter;
            if (type == typeof(float)) return floatParameter;
            if (type == typeof(int)) return intParameter;
            if (type == typeof(AnimationEvent)) return this;
            return typeof(Object).IsAssignableFrom(type) ? objectReferenceParameter : null;
        }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        // Settable here (the stand-in's clips have no curves that would give a length).
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events => clipEvents.ToArray();

        public void AddEvent(AnimationEvent evt)
        {
            clipEvents.Add(evt);
            clipEvents.Sort((a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Only Loop and PingPong repeat here, and PingPong just wraps forward. In Unity, PingPong
        /// plays back and forth, and ClampForever holds its last frame and keeps playing, but here
        /// ClampForever ends like Once.
        /// </summary>
        internal bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        // Advances a playback position by dt and sends the events passed. Returns false once a
        // non-looping clip has ended (a zero-length clip ends at once, whatever its wrap mode).
        internal bool Advance(ref float position, float dt, GameObject target)
        {
            float from = position, to = position + dt;
            if (!Loops || length <= 0f)
            {
                if (to < length)
                {
                    Fire(from, to, false, target);
                    position = to;
                    return true;
                }
                Fire(from, length, true, target);
                position = length;
                return false;
            }
            while (to >= length)
            {
                Fire(from, length, true, target);
                to -= length;
                from = 0f;
            }
            Fire(from, to, false, target);
            position = to;
            return true;
        }

        private void Fire(float from, float to, bool inclusive, GameObject target)
        {
            foreach (AnimationEvent e in clipEvents.ToArray())
            {
                if (e.time >= from && (e.time < to || inclusive && e.time <= to) && target.activeInHierarchy)
                {
                    Messages.SendMessage(target, e.functionName, e.ArgumentFor);
                }
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        // Settable here: the stand-in's controller is just its list of clips, one state per clip name.
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    internal interface IAnimated
    {
        void Advance(float dt);
    }

    public class Animator : Behaviour, IAnimated
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        /// <summary>
        /// The culling mode is stored but nothing reads it, so nothing is culled as it would be in
        /// Unity.
        /// </summary>
        [SerializeField] private AnimatorCullingMode m_CullingMode;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private AnimationClip current;
        private float position;
        private bool playing;
        private int plays;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }
        public AnimatorCullingMode cullingMode { get => m_CullingMode; set => m_CullingMode = value; }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// The layer argument is ignored; every state is looked up in one list of clips, whereas
        /// Unity uses it to pick the layer.
        /// </summary>
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        // Without a normalizedTime, a state still playing goes on (as in Unity); one that ended restarts.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = m_Controller?.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
            // A state name that matches no clip is ignored silently here, while Unity logs a
            // warning that the state could not be found.
            if (clip == null || float.IsNegativeInfinity(normalizedTime) && clip == current && playing)
            {
                return;
            }
            current = clip;
            position = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * clip.length;
            playing = true;
            plays++;
        }

        /// <summary>
        /// A value set here is stored but never read, so it cannot start a transition as a Unity
        /// controller's parameters can.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTime(double time) => position = (float)time;

        void IAnimated.Advance(float dt)
        {
            if (playing && current != null)
            {
                // An event that plays a state starts it afresh: the ended clip does not stop it.
                int played = plays;
                float time = position;
                bool goesOn = current.Advance(ref time, dt * m_Speed, gameObject);
                if (played == plays)
                {
                    position = time;
                    playing = goesOn;
                }
            }
        }
    }

    public sealed class AnimationState
    {
        internal AnimationClip clip;

        public string name { get; set; }
        public int layer { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public float length => clip.length;
    }

    public sealed class Animation : Behaviour, IAnimated
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] private List<string> m_Names = new List<string>();
        private List<AnimationState> states;

        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }

        private List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = m_Clips.Select((c, i) => new AnimationState { clip = c, name = m_Names[i] }).ToList();
                }
                return states;
            }
        }

        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            m_Names.Add(newName);
            States.RemoveAll(s => s.name == newName);
            States.Add(new AnimationState { clip = clip, name = newName });
        }

        public bool Play()
        {
            if (m_Clip == null)
            {
                return false;
            }
            AnimationState state = States.FirstOrDefault(s => s.clip == m_Clip);
            if (state == null)
            {
                AddClip(m_Clip, m_Clip.name);
                state = this[m_Clip.name];
            }
            return Play(state.name);
        }

        // Stops the other clips of the same layer; a clip already playing goes on (as in Unity).
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            foreach (AnimationState other in States)
            {
                if (other != state && other.layer == state.layer)
                {
                    other.enabled = false;
                    other.time = 0f;
                }
            }
            if (!state.enabled)
            {
                state.time = 0f;
                state.enabled = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public bool isPlaying => States.Any(s => s.enabled);

        void IAnimated.Advance(float dt)
        {
            foreach (AnimationState s in States.ToArray())
            {
                if (s.enabled && s.clip != null)
                {
                    float t = s.time;
                    bool goesOn = s.clip.Advance(ref t, dt * s.speed, gameObject);
                    s.time = goesOn ? t : 0f;
                    s.enabled = goesOn && s.enabled;
                }
            }
        }
    }
}
