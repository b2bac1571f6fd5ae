// Stand-in for the Unity engine: Camera, a perspective projection for screen <-> world (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.SceneObjects())
                {
                    if (g.tag != "MainCamera" || !g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in g.components)
                    {
                        Camera cam = c as Camera;
                        if (cam != null && cam.enabled && !cam.destroyed)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // x, y in pixels from the bottom left; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalf;
            float z = local.z == 0f ? 1e-6f : local.z;
            float nx = local.x / (z * tan * aspect);
            float ny = local.y / (z * tan);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        Vector3 LocalDirection(Vector3 screen)
        {
            float tan = TanHalf;
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            return new Vector3(nx * tan * aspect, ny * tan, 1f);
        }

        // The ray starts on the near plane, as Unity's.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = LocalDirection(position);
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * (local * nearClipPlane), r * local);
        }
    }
}
