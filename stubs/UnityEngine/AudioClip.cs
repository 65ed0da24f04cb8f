// Stand-in for Unity's AudioClip (UnityEngine): blank art, a name and the length its WAV header gives.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }

        internal AudioClip(byte[] file)
        {
            if (file.Length < 12 || Encoding.ASCII.GetString(file, 0, 4) != "RIFF" || Encoding.ASCII.GetString(file, 8, 4) != "WAVE")
            {
                return;
            }
            int byteRate = 0;
            for (int at = 12; at + 8 <= file.Length;)
            {
                string chunk = Encoding.ASCII.GetString(file, at, 4);
                int size = BitConverter.ToInt32(file, at + 4);
                if (chunk == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(file, at + 16);
                }
                else if (chunk == "data" && byteRate > 0)
                {
                    length = (float)size / byteRate;
                    return;
                }
                at += 8 + size + (size & 1);
            }
        }

        /// <summary>Seconds: the WAV's data over its bytes per second; 0 for a blank clip.</summary>
        public float length { get; }
    }
}
