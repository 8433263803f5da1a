using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Dalvero.Utils
{
    /// <summary>
    /// Writes an AudioClip to disk as a WAV file.
    /// </summary>
    public static class SaveWav
    {
        /// <summary>
        /// Writes the clip's samples (all channels, interleaved) as 16-bit PCM at the clip's
        /// frequency, replacing any file at filename. Samples are clamped to -1..1.
        /// </summary>
        public static void Save(string filename, AudioClip clip)
        {
            float[] samples = new float[clip.samples * clip.channels];
            clip.GetData(samples, 0);

            int dataSize = samples.Length * 2;
            using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // RIFF header, then the "fmt " chunk (PCM = 1), then the "data" chunk.
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + dataSize);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));

                writer.Write(Encoding.ASCII.GetBytes("fmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)clip.channels);
                writer.Write(clip.frequency);
                writer.Write(clip.frequency * clip.channels * 2);
                writer.Write((short)(clip.channels * 2));
                writer.Write((short)16);

                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataSize);
                foreach (float sample in samples)
                {
                    writer.Write((short)Math.Round(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
                }
            }
        }
    }
}
