// Stand-in for Unity's Camera: orthographic only, no rotation, maps between world, screen and viewport.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's cameras start perspective with size 5, while the mappings below treat every
        /// camera as orthographic.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 9.6f;

        // The first enabled camera tagged "MainCamera", else (scenes built without tags) the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in EngineLoop.FindAll<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(
                (position.x - center.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - center.y) / (2f * orthographicSize) + 0.5f,
                position.z - center.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(
                center.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                center.y + (position.y - 0.5f) * 2f * orthographicSize,
                center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
