// Stand-in for Unity's engine API: Animator (no clips: a trigger plays a state of its name briefly, then "End").
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// States without clips: SetTrigger(name) or Play(name) plays state "name" for StateLength
    /// seconds of game time, then the animator rests in "End", which is also its first state. A
    /// state's end event in the controller is sent to the animator's object when the state ends.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public const float StateLength = 0.3f;
        [SerializeField] RuntimeAnimatorController m_Controller;
        string m_State = "End";
        float m_Elapsed;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public void SetTrigger(string name) => Play(name);

        public void Play(string stateName)
        {
            m_State = stateName;
            m_Elapsed = 0f;
        }

        /// <summary>Stops the recorder's playback mode; there is no recorder, so nothing changes.</summary>
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(m_State);

        internal override void EngineTick()
        {
            if (m_State == "End") return;
            m_Elapsed += Time.deltaTime;
            if (m_Elapsed < StateLength - 1e-5f) return;
            string ended = m_State;
            Play("End");
            if (m_Controller != null && m_Controller.endEvents.TryGetValue(ended, out var function))
                gameObject.SendMessage(function);
        }

        /// <summary>A deactivated animator starts over in its first state.</summary>
        internal override void OnEnabledChanged(bool on)
        {
            if (!on) Play("End");
        }

        /// <summary>CRC-32 of the name, as Unity hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name) { m_Name = name; }

        public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
        public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The clips' animation events at their ends: state name to the method called on the object.</summary>
        public readonly Dictionary<string, string> endEvents = new Dictionary<string, string>();
    }
}
