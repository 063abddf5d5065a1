// Stand-in for Unity's Camera (UnityEngine): an orthographic camera looking along +z from its transform.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // Unity returns null when no enabled camera carries the MainCamera tag; this stub
                // falls back to the first enabled one.
                return first;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // Only the camera's position is used here; Unity also applies the camera's rotation.
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                p.y + (position.y - 0.5f) * 2f * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - p.y) / (2f * orthographicSize) + 0.5f, position.z - p.z);
        }
    }
}
