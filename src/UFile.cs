/*
 * Static file helpers rooted at one base folder: persistentDataPath on Android and iPhone,
 * dataPath elsewhere, with caller paths appended after a slash. They hash files with MD5, download
 * URLs into that folder through a coroutine, write text or bytes, and read text back with line
 * breaks dropped. ReadTxtFile alone reads from Unity Resources instead of disk.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Collections;

public class UFile
{
    public UFile() { }

    public static string FileMD5(string fileName)
    {

        // A name that exists as given is hashed as is; otherwise it is taken as relative to the
        // base folder.
        if (!File.Exists(fileName))
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                fileName = Application.persistentDataPath + "/" + fileName;
            }
            else
            {
                fileName = Application.dataPath + "/" + fileName;
            }
        }

        try
        {
            if (File.Exists(fileName))
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                // Two lowercase hex digits per byte, so the 16-byte digest gives 32 characters.
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            else
            {
                // A missing file gives null rather than an exception; errors while hashing are
                // rethrown with this method's name in the message.
                return null;
            }
        }
        catch (Exception exp)
        {
            throw new Exception("FileMD5() fail,error:" + exp.Message);
        }


    }

    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine, and its exceptions surface there.
    /// </summary>
    public static IEnumerator DownloadFile(string url, string path)
    {
        string[] fileArr = url.Split('/');
        string fileName = Path.GetFileNameWithoutExtension(fileArr[(fileArr.Length - 1)]);
        String fileExE = Path.GetExtension(fileArr[(fileArr.Length - 1)]);

        WWW www = new WWW(url);
        // Waits until the download finishes before error and bytes are read.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            throw new Exception("DownloadFile() fail,error:" + www.error);
        }
        byte[] fileData = www.bytes;


        try
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = Application.persistentDataPath + "/" + path;
            }
            else
            {
                path = Application.dataPath + "/" + path;
            }

            // Here path is a folder; it is created when missing so the write below has somewhere
            // to go.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            File.WriteAllBytes(path + "/" + fileName + fileExE, fileData);
        }
        catch (IOException exp)
        {
            throw new Exception("DownloadFile() fail,error:" + exp.Message);
        }
    }
    public static bool WriteFile(String info, string fileName, string fileType, String path)
    {
        bool result = false;

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + path;
        }
        else
        {
            path = Application.dataPath + "/" + path;
        }

        // CreateDirectory runs outside the try, so a failure there throws instead of returning
        // false.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        try
        {
            // Writes base/path/fileName.fileType, replacing any existing file; errors are logged
            // and give false.
            File.WriteAllText(path + "/" + fileName + "." + fileType, info);
            result = true;
        }
        catch (Exception ex)
        {
            Debug.Log("!!!!!!!!!!!!! Write File Error: " + ex.Message);
        }

        return result;
    }
    public static bool WriteFile(byte[] info, string fileName, string fileType, String path)
    {
        bool result = false;

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + path;
        }
        else
        {
            path = Application.dataPath + "/" + path;
        }

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        try
        {
            File.WriteAllBytes(path + "/" + fileName + "." + fileType, info);
            result = true;
        }
        catch (Exception ex)
        {
            Debug.Log("!!!!!!!!!!!!! Write File Error: " + ex.Message);
        }

        return result;
    }

    public static string ReadFile(string fileName, string fileType, string path)
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + path + "/";
        }
        else
        {
            path = Application.dataPath + "/" + path + "/";
        }

        if (File.Exists(path + fileName + "." + fileType))
        {
            StreamReader sr = File.OpenText(path + fileName + "." + fileType);
            String info = String.Empty;
            StringBuilder sb = new StringBuilder();
            // ReadLine drops line endings and nothing is added back, so "a\nb" comes back as "ab".
            while ((info = sr.ReadLine()) != null)
            {
                sb.Append(info);
            }

            sr.Close();
            return sb.ToString();
        }
        // A missing file gives an empty string.
        return String.Empty;
    }
    public static WWW LoadingLocalFile(String path)
    {
        // In the Windows editor dataPath starts with a drive letter, so three slashes are written;
        // the other branches rely on the base path starting with a slash.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = "file:///" + Application.dataPath + "/" + path;
        }
        else if (Application.platform == RuntimePlatform.Android ||
             Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file://" + Application.persistentDataPath + "/" + path;
        }
        else
        {
            path = "file://" + Application.dataPath + "/" + path;
        }

        // Returned before loading finishes; the caller has to yield on it or check isDone before
        // reading.
        WWW www = new WWW(path);
        return www;

    }

    #region External

    public static void SaveJsonFile(string fileName, string content)
    {
        // Same File/Data folder and .json extension that ReadJsonFile(fileName) reads from.
        WriteFile(content, fileName, "json", "/File/Data/");
    }

    public static string ReadJsonFile(string fileName)
    {
        return ReadFile(fileName, "json", "File/Data");
    }

    public static void Log(string logMessage)
    {

        // Stamps the message with the current local time.
        Log(logMessage, DateTime.Now);
    }

    public static void Log(string logMessage, DateTime time)
    {
    }

    public static string DumpLog()
    {
        StringBuilder sb = new StringBuilder();
        string path = String.Empty;

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/" + "File/Log/";
        }
        else
        {
            path = Application.dataPath + "/" + "File/Log/";
        }

        // Reads File/Log/Log.txt under the base folder, joined without line breaks; empty when
        // absent.
        if (File.Exists(path + "Log.txt"))
        {
            StreamReader sr = File.OpenText(path + "Log.txt");
            String info;
            while ((info = sr.ReadLine()) != null)
            {
                sb.Append(info);
            }

            sr.Close();
        }
        return sb.ToString();
    }


    #endregion

    #region Internal
    public static string ReadJsonFile(string fileName, string path)
    {
        string filePath = String.Empty;

        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.persistentDataPath + "/" + path + "/";
        }
        else
        {
            filePath = Application.dataPath + "/" + path + "/";
        }

        if (File.Exists(filePath + fileName + ".json"))
        {
            StreamReader sr = File.OpenText(filePath + fileName + ".json");
            String info = String.Empty;
            StringBuilder sb = new StringBuilder();
            while ((info = sr.ReadLine()) != null)
            {
                sb.Append(info);
            }

            sr.Close();
            return sb.ToString();
        }
        return String.Empty;
    }
    public static string ReadTxtFile(string fileName, string path)
    {
        // Resources paths take no extension, so ("a", "Text") loads the asset Text/a.
        TextAsset bindata = Resources.Load(path + "/" + fileName) as TextAsset;
        return bindata.text;
    }

    public static string ReadConfigFile(string fileName, string filePath)
    {
        // Looks under File: ("items", "Config") reads base/File/Config/items.json.
        String data = UFile.ReadJsonFile(fileName, "File/" + filePath);
        return data;
    }

    public static string ReadLocalFile(string name, string path, string extention)
    {
        string filePath = String.Empty;
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.persistentDataPath + "/" + path + "/";
        } else {
            filePath = Application.dataPath + "/" + path + "/";
        }
        string local = filePath + name + "." + extention;

        // Logs the full path before checking that it exists.
        Debug.Log(">>>> Load Battle File: " + local);
        if (File.Exists(local))
        {

            StreamReader sr = File.OpenText(local);
            String info = String.Empty;
            StringBuilder sb = new StringBuilder();
            while ((info = sr.ReadLine()) != null)
            {
                sb.Append(info);
            }

            sr.Close();
            return sb.ToString();
        }
        return String.Empty;
    }


    #endregion


}
