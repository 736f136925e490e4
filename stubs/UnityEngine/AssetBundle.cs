// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.AssetBundle and its requests.
// An asset bundle here is a zip archive: each entry is an asset named by its file name without extension,
// loaded as a TextAsset, or a prefab file <name>.prefab.txt (see Placeholders.cs) loaded as that prefab; a
// name the bundle does not hold gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// A bundle that is not a zip archive logs an error and gives a null bundle. Unload clears its
    /// contents but leaves the object usable, so a later Load gives placeholders.
    /// </summary>
    public class AssetBundle : Object
    {
        Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_Prefabs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            AssetBundle b = new AssetBundle();
            b.name = name;
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/"))
                            continue;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open())
                            s.CopyTo(ms);
                        if (e.Name.EndsWith(PrefabFiles.Extension, StringComparison.OrdinalIgnoreCase))
                            b.m_Prefabs[e.Name.Substring(0, e.Name.Length - PrefabFiles.Extension.Length)] = TextAsset.Decode(ms.ToArray());
                        else
                            b.m_Entries[Path.GetFileNameWithoutExtension(e.Name)] = ms.ToArray();
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The asset bundle '" + name + "' can't be loaded (not a zip archive).");
                return null;
            }
            return b;
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            Object found;
            if (m_Loaded.TryGetValue(key, out found) && found != null)
                return found;
            byte[] bytes;
            if (m_Entries.TryGetValue(name, out bytes) && type.IsAssignableFrom(typeof(TextAsset)))
                found = new TextAsset(name, bytes);
            else
                found = Placeholders.Blank(type, name, m_Prefabs.ContainsKey(name) ? PrefabFiles.Read(m_Prefabs[name], this.name + "/" + name + PrefabFiles.Extension) : null);
            m_Loaded[key] = found;
            return found;
        }

        public Object[] LoadAll()
        {
            return LoadAll(typeof(Object));
        }

        /// <summary>
        /// Only text entries are returned. Prefabs the bundle holds are left out, unlike Unity's
        /// LoadAll, which gives every asset of the asked type.
        /// </summary>
        public Object[] LoadAll(Type type)
        {
            List<Object> res = new List<Object>();
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string n in m_Entries.Keys)
                    res.Add(Load(n, typeof(TextAsset)));
            }
            return res.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values)
                {
                    if (o != null)
                        Engine.DestroyNow(o);
                }
            }
            m_Loaded.Clear();
            m_Entries.Clear();
            m_Prefabs.Clear();
        }

        /// <summary>
        /// The bundle is built at once, before the request is returned, where Unity builds it over
        /// the following frames.
        /// </summary>
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.m_Bundle = FromBytes(binary, "memory");
            return r;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;

        public AssetBundle assetBundle
        {
            get { return m_Bundle; }
        }
    }
}
