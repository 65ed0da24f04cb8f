// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a handle on a loaded scene and its root objects.
using System.Collections.Generic;
using System.Linq;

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

        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects() => Data?.Roots.Where(g => g).ToArray() ?? new GameObject[0];

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.Data == rhs.Data;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.Data != rhs.Data;
        public override bool Equals(object other) => other is Scene s && s.Data == Data;
        public override int GetHashCode() => Data?.Handle ?? 0;
    }

    /// <summary>The engine's record of a scene: name and root objects in creation order.</summary>
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly int Handle;
        internal readonly List<GameObject> Roots = new List<GameObject>();
        internal bool IsLoaded = true;

        internal SceneData(string name, int handle)
        {
            Name = name;
            Handle = handle;
        }
    }
}
