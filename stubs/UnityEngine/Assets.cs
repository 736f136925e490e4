// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's asset types (TextAsset,
// Texture, Texture2D, Material, Shader) and for Resources.Load, which reads
// text assets from Application.dataPath/Resources/<path>.txt|.json|.xml|.bytes, a blank AudioClip or Texture2D
// where an empty <path>.wav or .png stands there, a prefab from its prefab file <path>.prefab.txt there (see
// Placeholders.cs), and gives a blank placeholder of the asked type (a
// placeholder GameObject when no type is asked) for anything else.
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
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        // Reads the size of a PNG; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            // JPG data, which Unity's LoadImage also reads, returns false here and leaves the size
            // unchanged.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        // A real PNG of the texture's size (RGBA, 8 bits a channel); no pixel is ever set, so all are clear.
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(new byte[m_Width * 4], 0, m_Width * 4);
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

    public class Shader : Object
    {
        public bool isSupported { get { return true; } }

        /// <summary>
        /// Any name, even one no shader has, gives a new Shader whose isSupported is true, where
        /// Unity's Shader.Find returns null for an unknown name.
        /// </summary>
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

        public Material(Material source)
        {
            shader = source.shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture value) { m_Props[propertyName] = value; }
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
                found = BlankArt(path, systemTypeInstance);
            if (found == null)
            {
                string prefab = Path.Combine(Application.dataPath, "Resources", path + PrefabFiles.Extension);
                found = Placeholders.Blank(systemTypeInstance, Path.GetFileName(path),
                    File.Exists(prefab) ? PrefabFiles.Read(File.ReadAllText(prefab), prefab) : null);
            }
            s_Loaded[key] = found;
            return found;
        }

        // Art the code loads untyped and then casts ships as an empty file whose extension names its type.
        static Object BlankArt(string path, Type type)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            if (File.Exists(basePath + ".wav") && (type == null || type.IsAssignableFrom(typeof(AudioClip))))
                return Placeholders.Blank(typeof(AudioClip), Path.GetFileName(path));
            if (File.Exists(basePath + ".png") && (type == null || type.IsAssignableFrom(typeof(Texture2D))))
                return new Texture2D(2, 2) { name = Path.GetFileName(path) };
            return null;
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

        /// <summary>
        /// Nothing is freed here, unlike Unity. The cache in Load keeps the object, so loading the
        /// same path and type again returns it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>
        /// Nothing is freed here, and every object already loaded stays in the cache.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
