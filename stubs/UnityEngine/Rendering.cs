// Part of the engine stand-in (stubs/UnityEngine): stands in for Renderer, MeshRenderer,
// SkinnedMeshRenderer, MeshFilter, Camera and Light. Nothing is drawn; the camera keeps its settings and
// maps screen points to rays (orthographic or perspective) for the game's ray casts.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get
            {
                if (m_Materials == null)
                    m_Materials = new Material[] { new Material() };
                return m_Materials;
            }
            set { m_Materials = value; }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { m_Materials = value; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        bool m_OwnMaterial;

        // As in Unity, the first read gives this renderer a copy of its shared material.
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    m_OwnMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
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
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }

        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { return pixelHeight == 0f ? 1f : pixelWidth / pixelHeight; } }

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
            Rect r = pixelRect;
            float nx = r.width == 0f ? 0f : (p.x - r.x) / r.width * 2f - 1f;
            float ny = r.height == 0f ? 0f : (p.y - r.y) / r.height * 2f - 1f;
            float halfH = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * halfH * aspect, ny * halfH, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : Mathf.Max(l.z, 1E-6f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Rect r = pixelRect;
            float nx = l.x / (halfH * aspect), ny = l.y / halfH;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public class Light : Behaviour
    {
    }
}
