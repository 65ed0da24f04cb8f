// Stand-in for Unity's FrameData (UnityEngine.Playables): the frame info handed to ProcessFrame.
namespace UnityEngine.Playables
{
    public struct FrameData
    {
    }
}
