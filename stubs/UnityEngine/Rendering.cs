// Part of the engine stand-in (stubs/UnityEngine): stands in for Renderer, MeshRenderer,
// SkinnedMeshRenderer and Camera. Nothing is drawn; the camera keeps its settings and
// maps screen points to rays (orthographic, over the whole screen: the game sizes its views by
// orthographicSize and converts touches at depth 0) for the game's ray casts.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;
        bool m_OwnMaterial;

        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            get
            {
                if (m_Materials == null)
                    m_Materials = new Material[] { new Material() };
                return m_Materials;
            }
            set { m_Materials = value; }
        }

        // As in Unity, the first read gives this renderer a copy of its shared material.
        public Material material
        {
            get
            {
                Material[] m = materials;
                if (m.Length == 0 || m[0] == null)
                    return null;
                if (!m_OwnMaterial)
                {
                    m[0] = new Material(m[0]);
                    m_OwnMaterial = true;
                }
                return m[0];
            }
            set
            {
                if (materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
                m_OwnMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;

        // The view covers the whole screen.
        static float Aspect()
        {
            return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        // Screen point (pixels, z = distance from the camera) to a point in the camera's local space.
        Vector3 ScreenToLocal(Vector3 p)
        {
            float nx = Screen.width == 0 ? 0f : p.x / Screen.width * 2f - 1f;
            float ny = Screen.height == 0 ? 0f : p.y / Screen.height * 2f - 1f;
            return new Vector3(nx * orthographicSize * Aspect(), ny * orthographicSize, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx = l.x / (orthographicSize * Aspect()), ny = l.y / orthographicSize;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }
}
