// Part of the engine stand-in (stubs/UnityEngine): stands in for Renderer, MeshRenderer,
// SkinnedMeshRenderer, MeshFilter, Camera and Light. Nothing is drawn; the camera keeps its settings and
// maps screen points to rays (orthographic or perspective) for the game's ray casts.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
        public int sortingOrder { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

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
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                    m_Mesh = new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }

        public Mesh sharedMesh
        {
            get { return mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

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

        public static Camera[] allCameras
        {
            get { return (Camera[])System.Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o); }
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

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return ScreenToWorldPoint(new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Rect r = pixelRect;
            return ScreenPointToRay(new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, 0f));
        }

        public void Render()
        {
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
