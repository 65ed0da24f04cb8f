// Stand-in for Unity's AudioMixerGroup (UnityEngine.Audio): an output group, only a name.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
