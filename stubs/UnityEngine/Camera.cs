// Stand-in for Unity's Camera (UnityEngine): a perspective projection from its transform onto the Screen.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = value;
        }

        public float aspect => Screen.width / (float)Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        private float TanHalfFov => (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * TanHalfFov;
            float ndcX = local.x / (halfHeight * aspect);
            float ndcY = local.y / halfHeight;
            return new Vector3((ndcX + 1f) * 0.5f * pixelWidth, (ndcY + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The world point at pixels (x, y), z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * TanHalfFov;
            float ndcX = position.x / pixelWidth * 2f - 1f;
            float ndcY = position.y / pixelHeight * 2f - 1f;
            var local = new Vector3(ndcX * halfHeight * aspect, ndcY * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>From the near plane through the pixel, away from the camera.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }
    }
}
