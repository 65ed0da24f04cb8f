// Stand-in for Unity's PlayableExtensions (UnityEngine.Playables): the members every playable has.
using System;

namespace UnityEngine.Playables
{
    public static class PlayableExtensions
    {
        /// <summary>
        /// A playable counts as valid whenever it has a node, since nothing here destroys one;
        /// Unity's IsValid also turns false once the playable or its graph is destroyed.
        /// </summary>
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable =>
            playable.Node != null;

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable =>
            playable.IsValid() ? playable.Node.Inputs.Count : 0;

        /// <summary>The playable connected to that input, or Playable.Null.</summary>
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable =>
            new Playable(Valid(playable).Inputs[CheckPort(playable, inputPort)]);

        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable =>
            Valid(playable).Weights[CheckPort(playable, inputIndex)];

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable =>
            Valid(playable).Weights[CheckPort(playable, inputIndex)] = weight;

        private static PlayableNode Valid<U>(U playable) where U : struct, IPlayable
        {
            if (!playable.IsValid()) throw new InvalidOperationException("This Playable is invalid (null or destroyed).");
            return playable.Node;
        }

        private static int CheckPort<U>(U playable, int port) where U : struct, IPlayable
        {
            if (port < 0 || port >= playable.Node.Inputs.Count)
                throw new ArgumentOutOfRangeException(nameof(port), $"Input port {port} is out of range (input count {playable.Node.Inputs.Count}).");
            return port;
        }
    }
}
