// Stand-in for Unity's input, camera and physics (UnityEngine): the camera is a fixed top-down
// view of the board, 50 pixels a unit, so screen points, rays and colliders agree.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        private static Touch[] current = new Touch[0];
        private static readonly HashSet<string> keysDown = new HashSet<string>();
        private static Vector3 lastMouse;

        public static Touch[] touches => current;
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        // On a phone the mouse is the first finger.
        public static Vector3 mousePosition => current.Length > 0 ? (Vector3)current[0].position : lastMouse;

        public static bool GetKeyDown(string name) => keysDown.Contains(name);

        /// <summary>The touches of the next frame, set by the start program.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            current = touches;
            if (touches.Length > 0) lastMouse = touches[0].position;
        }

        public static void PressKey(string name) => keysDown.Add(name);

        internal static void EndFrame() => keysDown.Clear();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public class Camera : Behaviour
    {
        public const float Height = 50, PixelsPerUnit = 50;

        /// <summary>
        /// Unity's Camera.main returns the first enabled camera tagged MainCamera; this stub takes
        /// the first Camera component on any object, with no tag or enabled check.
        /// </summary>
        public static Camera main => Runtime.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, -1, 0));

        public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3(Screen.width / 2 + w.x * PixelsPerUnit, Screen.height / 2 + w.z * PixelsPerUnit, Height - w.y);

        public Vector3 ScreenToWorldPoint(Vector3 s) => new Vector3((s.x - Screen.width / 2) / PixelsPerUnit, Height - s.z, (s.y - Screen.height / 2) / PixelsPerUnit);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider whose box lies under the ray's origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            // Unity casts along the ray's direction against real collider shapes; this stub
            // ignores the direction and only tests whether the origin lies over a box.
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Runtime.Objects.SelectMany(o => Runtime.Components(o)).OfType<Collider>())
            {
                Vector3 p = c.transform.position;
                float d = ray.origin.y - (p.y + c.size.y / 2);
                if (c.enabled && Mathf.Abs(ray.origin.x - p.x) <= c.size.x / 2 && Mathf.Abs(ray.origin.z - p.z) <= c.size.z / 2
                    && d <= distance && d < hit.distance)
                    hit = new RaycastHit { transform = c.transform, distance = d, point = new Vector3(ray.origin.x, ray.origin.y - d, ray.origin.z) };
            }
            return hit.transform != null;
        }
    }

    public static class iPhoneKeyboard
    {
        public static bool autorotateToLandscapeLeft;
    }
}
