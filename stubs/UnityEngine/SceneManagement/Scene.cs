// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a handle on a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data)
        {
            Data = data;
        }

        public string name => Data?.Name;
    }

    /// <summary>The engine's record of a scene: name and root objects in creation order.</summary>
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly List<GameObject> Roots = new List<GameObject>();
        internal bool IsLoaded = true;

        internal SceneData(string name)
        {
            Name = name;
        }
    }
}
