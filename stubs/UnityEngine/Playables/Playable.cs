// Stand-in for Unity's Playable (UnityEngine.Playables), used by the game scripts in src/.
namespace UnityEngine.Playables
{
    public struct Playable : IPlayable
    {
        internal PlayableNode _node;

        internal Playable(PlayableNode node) { _node = node; }

        PlayableNode IPlayable.Node => _node;

        public static Playable Null => default;

        /// <summary>A playable with no behaviour and inputCount empty inputs.</summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) =>
            new Playable(PlayableNode.Create(graph, inputCount, null));
    }
}
