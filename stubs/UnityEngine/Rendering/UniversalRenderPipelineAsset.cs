// Stand-in for Unity's URP asset (UnityEngine.Rendering.Universal, which also makes UnityEngine.Rendering exist).
namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : ScriptableObject
    {
    }
}
