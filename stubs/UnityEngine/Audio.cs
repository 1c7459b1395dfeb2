// Stand-in for Unity's engine API: AudioSource, AudioClip and UnityEngine.Audio.AudioMixerSnapshot (no sound: playing state and timing only).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>A playing non-looping source stops after its clip's length (clips of length 0 play until stopped); time is the seconds played since Play.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;
        float m_Time, m_OneShotLeft;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying => m_Playing || m_OneShotLeft > 0f;
        public float time => m_Time;

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = true;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = m_OneShotLeft = 0f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip != null) m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length);
        }

        internal override void EngineTick()
        {
            m_OneShotLeft -= Time.deltaTime;
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (m_Clip == null || m_Clip.length <= 0f || m_Time < m_Clip.length) return;
            if (m_Loop) m_Time %= m_Clip.length;
            else Stop();
        }

        internal override void OnEnabledChanged(bool on)
        {
            if (!on) Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot last transitioned to.</summary>
        public static AudioMixerSnapshot current { get; private set; }

        /// <summary>
        /// timeToReach is ignored and the switch to this snapshot is immediate, unlike Unity, which
        /// blends the mixer into the snapshot over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) => current = this;
    }
}
