// Part of the engine stand-in (stubs/UnityEngine): stands in for the Java side of an app self-update plug-in
// (class ...upgrade.AppUpgradeManager, reached through AndroidJavaClass). downLoadApp fetches the package at
// the URL into the given folder under the given file name; the stand-in finishes the download within the call.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class AppUpgradeInterface
    {
        public void initPlugin(int lang)
        {
        }

        public void downLoadApp(string url, string folder, string fileName)
        {
            try
            {
                byte[] bytes;
                using (HttpClient client = new HttpClient())
                    bytes = client.GetByteArrayAsync(url).Result;
                string file = Path.Combine(folder, fileName);
                File.WriteAllBytes(file, bytes);
                Debug.Log("[engine] Java AppUpgradeManager.downLoadApp: " + bytes.Length + " bytes to " + file);
            }
            catch (Exception e)
            {
                Debug.Log("[engine] Java AppUpgradeManager.downLoadApp failed: " + e.GetBaseException().Message);
            }
        }
    }
}
