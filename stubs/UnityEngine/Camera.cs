// Stand-in for the Unity engine (UnityEngine.Camera): keeps its projection settings and maps between world,
// viewport and screen points with the engine's plain projection maths; nothing is drawn. The engine itself is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();
        private float m_Aspect = -1f;

        public Camera() { s_Cameras.Add(this); }

        /// <summary>The first enabled, active camera tagged MainCamera; failing that, the first enabled, active camera.</summary>
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c == null);
                foreach (var c in s_Cameras) if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                foreach (var c in s_Cameras) if (c.enabled && c.gameObject.activeInHierarchy) return c;
                return null;
            }
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        /// <summary>The part of the screen drawn on, in 0..1 of the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }

        /// <summary>Width over height: the screen area's unless one was set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        /// <summary>Half the view's height and width at one unit before the camera (perspective) or in all (orthographic).</summary>
        private void HalfExtents(out float halfH, out float halfW)
        {
            halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        /// <summary>x and y in 0..1 across the camera's view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH, halfW;
            HalfExtents(out halfH, out halfW);
            float scale = orthographic ? 1f : local.z;
            if (scale == 0f) scale = 1e-6f;
            return new Vector3(0.5f + 0.5f * local.x / (halfW * scale), 0.5f + 0.5f * local.y / (halfH * scale), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(Screen.width * rect.x + position.x * pixelWidth, Screen.height * rect.y + position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            float w = pixelWidth > 0 ? pixelWidth : 1, h = pixelHeight > 0 ? pixelHeight : 1;
            return new Vector3((position.x - Screen.width * rect.x) / w, (position.y - Screen.height * rect.y) / h, position.z);
        }

        /// <summary>The world point at the viewport point, z units in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH, halfW;
            HalfExtents(out halfH, out halfW);
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW * scale, (position.y - 0.5f) * 2f * halfH * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        /// <summary>The ray from the near plane through the viewport point, into the scene.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
