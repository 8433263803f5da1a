// Stand-in for the Master Audio plugin (DarkTonic.MasterAudio.MasterAudio): plain C# replacement that keeps track of
// the sounds playing and the mute/pause state, and prints a line per play/stop; no audio is played.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    // One sound of a group playing; paused time does not count toward its length.
    public class PlayingSound
    {
        public string group;
        public Transform transform;
        public float startTime;
        public float length;
        internal float playedBeforePause;
        internal float resumedAt;
        internal bool paused;

        public float elapsed { get { return playedBeforePause + (paused ? 0f : Time.time - resumedAt); } }
        public bool finished { get { return elapsed >= length; } }
    }

    public class MasterAudio
    {
        /// <summary>
        /// A fixed length stands in for the clip's own duration, which the plugin goes by.
        /// </summary>
        private const float DefaultGroupLength = 1f;

        // Length in seconds of each sound group; a group not listed plays for 1 s. Set by the host.
        public static readonly Dictionary<string, float> groupLengths = new Dictionary<string, float>();

        private static readonly List<PlayingSound> sounds = new List<PlayingSound>();

        public static bool isMuted { get; private set; }
        public static bool isPaused { get; private set; }

        // The sounds still playing (finished ones are dropped).
        public static List<PlayingSound> playingSounds
        {
            get
            {
                sounds.RemoveAll(s => s.finished);
                return new List<PlayingSound>(sounds);
            }
        }

        public static float GetGroupLength(string sType)
        {
            float length;
            return groupLengths.TryGetValue(sType, out length) ? length : DefaultGroupLength;
        }

        // Host: no sounds, not muted, not paused, default lengths.
        public static void ResetForHost()
        {
            sounds.Clear();
            groupLengths.Clear();
            isMuted = false;
            isPaused = false;
        }

        private static PlayingSound Play(string sType, Transform sourceTrans)
        {
            sounds.RemoveAll(s => s.finished);
            PlayingSound sound = new PlayingSound();
            sound.group = sType;
            sound.transform = sourceTrans;
            sound.startTime = Time.time;
            sound.resumedAt = Time.time;
            sound.length = GetGroupLength(sType);
            sounds.Add(sound);
            EngineHost.Print("MasterAudio: play " + sType + (sourceTrans != null ? " at " + sourceTrans.name : ""));
            return sound;
        }

        private static IEnumerator WaitUntilFinished(PlayingSound sound)
        {
            while (sounds.Contains(sound) && !sound.finished)
                yield return null;
        }

        public static void PlaySound(string sType)
        {
            Play(sType, null);
        }

        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans)
        {
            Play(sType, sourceTrans);
        }

        // Ends when the sound's length has played or the sound is stopped.
        public static IEnumerator PlaySoundAndWaitUntilFinished(string sType)
        {
            return WaitUntilFinished(Play(sType, null));
        }

        public static IEnumerator PlaySound3DAtTransformAndWaitUntilFinished(string sType, Transform sourceTrans)
        {
            return WaitUntilFinished(Play(sType, sourceTrans));
        }

        public static void StopAllOfSound(string sType)
        {
            sounds.RemoveAll(s => s.group == sType);
            EngineHost.Print("MasterAudio: stop " + sType);
        }

        public static void StopSoundGroupOfTransform(Transform trans, string sType)
        {
            sounds.RemoveAll(s => s.group == sType && s.transform == trans);
            EngineHost.Print("MasterAudio: stop " + sType + " at " + (trans != null ? trans.name : "null"));
        }

        public static void StopAllSoundsOfTransform(Transform trans)
        {
            sounds.RemoveAll(s => s.transform == trans);
            EngineHost.Print("MasterAudio: stop all at " + (trans != null ? trans.name : "null"));
        }

        public static void StopEverything()
        {
            sounds.Clear();
            EngineHost.Print("MasterAudio: stop everything");
        }

        public static void MuteEverything()
        {
            // This only sets a flag; sounds keep playing and timing out, while the plugin silences
            // them.
            isMuted = true;
            EngineHost.Print("MasterAudio: mute everything");
        }

        public static void UnmuteEverything()
        {
            isMuted = false;
            EngineHost.Print("MasterAudio: unmute everything");
        }

        public static void PauseEverything()
        {
            isPaused = true;
            EngineHost.Print("MasterAudio: pause everything");
            foreach (PlayingSound s in sounds)
            {
                if (s.paused)
                    continue;
                s.playedBeforePause = s.elapsed;
                s.paused = true;
            }
        }

        public static void UnpauseEverything()
        {
            isPaused = false;
            EngineHost.Print("MasterAudio: unpause everything");
            foreach (PlayingSound s in sounds)
            {
                if (!s.paused)
                    continue;
                s.resumedAt = Time.time;
                s.paused = false;
            }
        }
    }
}
