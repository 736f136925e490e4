// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's asset types (TextAsset,
// Texture, Texture2D, Material, Shader, Font, Mesh, ScriptableObject) and for Resources.Load, which reads
// text assets from Application.dataPath/Resources/<path>.txt|.json|.xml|.bytes and gives a blank
// placeholder of the asked type (a placeholder GameObject when no type is asked) for anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        public TextAsset()
        {
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get { return Decode(m_Bytes); }
        }

        internal static string Decode(byte[] bytes)
        {
            string s = Encoding.UTF8.GetString(bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        internal int m_Width = 2;
        internal int m_Height = 2;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }

        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
                m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels()
        {
            Color[] res = new Color[m_Pixels.Length];
            for (int i = 0; i < res.Length; i++)
                res[i] = m_Pixels[i];
            return res;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++)
                m_Pixels[i] = colors[i];
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
            return true;
        }

        // Reads the size of a PNG; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
            return true;
        }

        // A real PNG of the pixels (RGBA, 8 bits a channel).
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            Put(ihdr, 0, (uint)m_Width);
            Put(ihdr, 4, (uint)m_Height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Put(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            Put(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public class Shader : Object
    {
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }

        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material()
        {
            shader = Shader.Find("Diffuse");
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        T Get<T>(string name, T defaultValue)
        {
            object v;
            return m_Props.TryGetValue(name, out v) && v is T ? (T)v : defaultValue;
        }

        public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetColor(string propertyName, Color value) { m_Props[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetTexture(string propertyName, Texture value) { m_Props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetVector(string propertyName, Vector4 value) { m_Props[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
                return;
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.CallMessageOn(o, "Awake");
            Engine.CallMessageOn(o, "OnEnable");
            return o;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes" };
        static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + (systemTypeInstance == null ? "" : systemTypeInstance.FullName);
            Object found;
            if (s_Loaded.TryGetValue(key, out found) && found != null)
                return found;
            if (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindText(path);
                if (file != null)
                    found = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            if (found == null)
                found = Placeholders.Blank(systemTypeInstance, Path.GetFileName(path), path);
            s_Loaded[key] = found;
            return found;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static string FindText(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in s_TextExtensions)
            {
                if (File.Exists(basePath + ext))
                    return basePath + ext;
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> res = new List<Object>();
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            if (Directory.Exists(dir) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file)) >= 0)
                        res.Add(Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), typeof(TextAsset)));
                }
            }
            return res.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
