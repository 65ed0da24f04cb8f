// Stand-in for Unity's Collider and BoxCollider (UnityEngine): world bounds and a ray test against them.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public abstract class Collider : Component
    {
        /// <summary>The world-space box around the collider.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>Hits the world bounds from outside, within maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // The ray is tested against the axis-aligned world bounds. Unity tests the collider's
            // own shape, so a rotated box can report a hit here where Unity would miss.
            if (!bounds.IntersectRay(ray, out float distance) || distance < 0f || distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(distance) };
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                var result = new Bounds(m.MultiplyPoint3x4(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    result.Encapsulate(m.MultiplyPoint3x4(m_Center + Vector3.Scale(corner, m_Size)));
                }
                return result;
            }
        }
    }
}
