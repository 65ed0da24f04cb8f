// Stand-in for Unity's URP asset (UnityEngine.Rendering.Universal); the namespace UnityEngine.Rendering is named here too.
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : ScriptableObject
    {
    }
}
