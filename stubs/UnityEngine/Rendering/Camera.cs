// Stand-in for Unity's UnityEngine (Camera): Camera.main, and a plain orthographic screen mapping (100 px per unit).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100f;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Quaternion rotation = transform.rotation;
            // The scale is a fixed 100 pixels per world unit, whereas Unity's mapping follows the
            // camera's projection (orthographic size or field of view).
            float dx = (position.x - Screen.width * 0.5f) / PixelsPerUnit;
            float dy = (position.y - Screen.height * 0.5f) / PixelsPerUnit;
            return transform.position + rotation * new Vector3(dx, dy, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width * 0.5f + local.x * PixelsPerUnit, Screen.height * 0.5f + local.y * PixelsPerUnit,
                local.z);
        }
    }
}
