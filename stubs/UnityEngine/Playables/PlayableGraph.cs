// Stand-in for Unity's PlayableGraph (UnityEngine.Playables): holds playables and connects them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        internal sealed class Data
        {
        }

        internal Data _data;

        /// <summary>
        /// This graph has no Play, Evaluate or Destroy as Unity's does; it only records which
        /// playables belong to it and how they are connected.
        /// </summary>
        public static PlayableGraph Create() => new PlayableGraph { _data = new Data() };

        public bool IsValid() => _data != null;

        /// <summary>
        /// Feeds output port sourceOutputPort of source into input port destinationInputPort of
        /// destination. As Unity, both ports must exist and be free; false (with an error) otherwise.
        /// </summary>
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            PlayableNode src = source.Node, dst = destination.Node;
            if (!IsValid() || src == null || dst == null
                || src.Graph != _data || dst.Graph != _data)
            {
                Debug.LogError("Cannot connect: invalid playable or graph.");
                return false;
            }
            if (sourceOutputPort < 0 || sourceOutputPort >= src.Outputs.Length || src.Outputs[sourceOutputPort] != null
                || destinationInputPort < 0 || destinationInputPort >= dst.Inputs.Count || dst.Inputs[destinationInputPort] != null)
            {
                Debug.LogError("Cannot connect: port out of range or already connected.");
                return false;
            }
            src.Outputs[sourceOutputPort] = dst;
            dst.Inputs[destinationInputPort] = src;
            return true;
        }
    }

    /// <summary>One playable in a graph (Unity's PlayableHandle): its inputs, their weights, its outputs, its behaviour.</summary>
    internal sealed class PlayableNode
    {
        public PlayableGraph.Data Graph;
        public object Behaviour;
        public readonly List<PlayableNode> Inputs = new List<PlayableNode>();
        public readonly List<float> Weights = new List<float>();
        /// <summary>
        /// Each playable has exactly one output port here with no way to change that, while Unity
        /// lets SetOutputCount set how many a playable has.
        /// </summary>
        public readonly PlayableNode[] Outputs = new PlayableNode[1];

        public static PlayableNode Create(PlayableGraph graph, int inputCount, object behaviour)
        {
            if (!graph.IsValid()) throw new InvalidOperationException("The PlayableGraph is invalid.");
            var node = new PlayableNode { Graph = graph._data, Behaviour = behaviour };
            node.SetInputCount(inputCount);
            return node;
        }

        public void SetInputCount(int count)
        {
            while (Inputs.Count > count)
            {
                int last = Inputs.Count - 1;
                PlayableNode src = Inputs[last];
                if (src != null)
                {
                    int outPort = Array.IndexOf(src.Outputs, this);
                    if (outPort >= 0) src.Outputs[outPort] = null;
                }
                Inputs.RemoveAt(last);
                Weights.RemoveAt(last);
            }
            while (Inputs.Count < count)
            {
                Inputs.Add(null);
                Weights.Add(0f);
            }
        }
    }
}
