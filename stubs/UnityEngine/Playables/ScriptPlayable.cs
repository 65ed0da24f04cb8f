// Stand-in for Unity's ScriptPlayable<T> (UnityEngine.Playables): a playable that owns a behaviour.
using System;

namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        private PlayableNode _node;

        private ScriptPlayable(PlayableNode node) { _node = node; }

        PlayableNode IPlayable.Node => _node;

        /// <summary>A new T as the behaviour, with inputCount empty inputs.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T>(PlayableNode.Create(graph, inputCount, new T()));

        public T GetBehaviour() => _node != null ? _node.Behaviour as T : null;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable._node);

        /// <summary>As Unity: throws when the playable's behaviour is not a T.</summary>
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            PlayableNode node = playable._node;
            if (node != null && !(node.Behaviour is T))
                throw new InvalidCastException($"Incompatible handle: cannot cast to ScriptPlayable<{typeof(T).Name}>.");
            return new ScriptPlayable<T>(node);
        }
    }
}
