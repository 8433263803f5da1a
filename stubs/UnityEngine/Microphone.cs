// Stand-in for the Unity engine (UnityEngine.Microphone): plain C# replacement, a microphone that hears silence; its clip fills as game time passes.

namespace UnityEngine
{
    public sealed class Microphone
    {
        // The device's microphones; the host or a test may change them.
        public static string[] devices { get; set; } = new string[] { "Built-in Microphone" };

        private static AudioClip clip;
        private static bool loop;
        private static float startTime;
        private static bool recording;

        // Only one microphone records at a time here; a null device name means the default one.
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (devices.Length == 0)
            {
                Debug.LogError("Microphone.Start: no microphone found");
                return null;
            }
            // The buffer stays silent: zeros, which is what a new clip holds.
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            Microphone.loop = loop;
            startTime = Time.time;
            recording = true;
            return clip;
        }

        public static void End(string deviceName)
        {
            recording = false;
        }

        public static bool IsRecording(string deviceName)
        {
            if (recording && !loop && SamplesSinceStart() >= clip.samples)
            {
                recording = false;
            }
            return recording;
        }

        // The sample the microphone writes next; it wraps around when looping.
        public static int GetPosition(string deviceName)
        {
            if (!IsRecording(deviceName))
            {
                return 0;
            }
            return (int)(SamplesSinceStart() % clip.samples);
        }

        private static long SamplesSinceStart()
        {
            return (long)((Time.time - startTime) * clip.frequency);
        }
    }
}
