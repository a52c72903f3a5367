// Stand-in for the engine's audio and animation components, which record state only: the clip, volume and
// playing flag, the mixer's parameters, the animation state played (ENGINE.md, "Host services").
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [System.NonSerialized] bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = clip != null;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        /// <summary>The animation events of each state's clip: (state, time, function).</summary>
        public List<(string state, float time, string function)> events = new List<(string, float, string)>();

        /// <summary>The last state played.</summary>
        public string playedState { get; private set; }

        /// <summary>Records the state and schedules its clip's events, sent to this object's scripts.</summary>
        public void Play(string stateName)
        {
            playedState = stateName;
            foreach (var (state, time, function) in events)
                foreach (var mb in GetComponents<MonoBehaviour>())
                    if (state == stateName && Engine.FindMethod(mb.GetType(), function) != null) Engine.Invoke(mb, function, time);
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
    }
}
