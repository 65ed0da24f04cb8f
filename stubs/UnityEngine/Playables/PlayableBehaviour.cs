// Stand-in for Unity's PlayableBehaviour (UnityEngine.Playables), base of the game's clip and mixer behaviours.
namespace UnityEngine.Playables
{
    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        /// <summary>Called by the host for each frame, with the track's binding as playerData.</summary>
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }
}
