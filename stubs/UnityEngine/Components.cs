// Stand-in for the Unity engine (UnityEngine.AudioClip, Light, LensFlare, Canvas, Animator, TextMesh, ParticleSystem, AnimationEvent): plain C# data, no sound, light or animation.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Interleaved float samples in memory.</summary>
    public sealed class AudioClip : Object
    {
        private float[] _data = new float[0];

        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
            clip.name = name;
            clip._data = new float[lengthSamples * channels];
            return clip;
        }

        /// <summary>Reads from sample offsetSamples on, wrapping round past the end as a looping clip does.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (_data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = _data[(start + i) % _data.Length];
            }
            return true;
        }

        /// <summary>Writes from sample offsetSamples on, wrapping round past the end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (_data.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
            {
                _data[(start + i) % _data.Length] = data[i];
            }
            return true;
        }
    }

    public sealed class Light : Behaviour
    {
    }

    public sealed class LensFlare : Behaviour
    {
    }

    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Plays nothing: records what it is told.</summary>
    public sealed class Animator : Behaviour
    {
        /// <summary>Names given to SetTrigger, in call order.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>Settable here so a scene can give its length (Unity sets it in the editor).</summary>
        public float duration { get; set; } = 5f;
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
    }
}
