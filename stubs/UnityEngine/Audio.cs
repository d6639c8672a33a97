// Stand-in for the Unity engine (UnityEngine): audio clips and sources. Nothing is heard; a source knows
// what it plays and for how long (the clip's length in frame time, unaffected by Time.timeScale).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        private AudioClip() { }

        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name and the length are kept; the channels, the stream flag and any sample
            // data are dropped.
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        private readonly List<double> oneShotEnds = new List<double>();
        private bool playing;
        private double clipEnd;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        public bool isPlaying
        {
            get
            {
                double now = Engine.unscaledTime + 1e-6;
                return playing && m_Clip != null && (m_Loop || now < clipEnd) || oneShotEnds.Any(end => now < end);
            }
        }

        public void Play()
        {
            if (m_Clip != null && isActiveAndEnabled)
            {
                playing = true;
                // The end time comes from the clip's length alone, so pitch does not change how
                // long the clip plays, though in Unity it changes playback speed.
                clipEnd = Engine.unscaledTime + m_Clip.length;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && isActiveAndEnabled)
            {
                oneShotEnds.RemoveAll(end => end <= Engine.unscaledTime);
                oneShotEnds.Add(Engine.unscaledTime + clip.length);
            }
        }

        public void Stop()
        {
            playing = false;
            oneShotEnds.Clear();
        }

        internal override void OnEngineEnabled(bool enabledNow)
        {
            if (!enabledNow)
            {
                Stop();
            }
        }
    }
}
