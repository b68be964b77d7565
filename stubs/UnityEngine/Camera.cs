// Stand-in for Unity's Camera, Canvas, Renderer, MeshRenderer and RectTransformUtility, written for this project's callers.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Camera space: x right, y up, z along forward.
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height * 0.5f / System.MathF.Tan(fieldOfView * 0.5f * System.MathF.PI / 180f);
            return new Vector3(Screen.width * 0.5f + local.x * focal / local.z,
                Screen.height * 0.5f + local.y * focal / local.z, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class RectTransformUtility
    {
        // The rect is taken to be the root canvas, centred on the screen.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            // rect and cam are ignored and the result is always true, whereas Unity maps the point
            // into rect's own local space.
            localPoint = new Vector2(screenPoint.x - Screen.width * 0.5f, screenPoint.y - Screen.height * 0.5f);
            return true;
        }
    }
}
