/*
 * Keeps a name-to-version table for bundles in an XML file under persistentDataPath. Instance
 * creates it lazily, and Init loads the file or builds an empty document. Reads go through
 * FindNodeByName, and every update saves the whole file.
 */
using UnityEngine;
using System.Xml;
using System.IO;


// 维持本地资源Bundle 的版本信息
public class BundleVersion {
    // Version XML结构
    private const string KEY_BUNDLE = "bundle";
    private const string KEY_NAME = "name";
    private const string KEY_VERSION = "ver";
    private const string KEY_ROOT = "data";

    /// <summary>
    /// Appended to Application.persistentDataPath to form the file path.
    /// </summary>
    private const string LocalFilePath = "/bundleVersion.xml";

    private XmlDocument xmlDoc;
    private static BundleVersion instance;
    private string filePath;

    public static BundleVersion Instance {
        get {
            if (instance == null) {
                instance = new BundleVersion();
                instance.Init();
            }
            return instance;
        }
    }

    public void Init() {
        filePath = Application.persistentDataPath + LocalFilePath;
        Load();
    }

    public void Load() {
        Debug.Log("Load BundleVersion : " + filePath);

        xmlDoc = new XmlDocument();
        // With no resolver, the document does not fetch external DTDs or entities during Load.
        xmlDoc.XmlResolver = null;
        if (File.Exists(filePath)) {
            xmlDoc.Load(filePath);
        } else {
            // The new document exists only in memory until the first Save.
            CreateNewDoc();
        }
    }

    private void CreateNewDoc() {
        XmlNode declaration = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
        xmlDoc.AppendChild(declaration);

        XmlElement root = xmlDoc.CreateElement(KEY_ROOT);
        xmlDoc.AppendChild(root);
    }

    public void Save() {
        xmlDoc.Save(filePath);
        Debug.Log("Save Bundle Version");
    }

    /// <summary>
    /// Returns -1 when no entry exists. An unparsable value returns 0, because TryParse overwrites
    /// result.
    /// </summary>
    public int GetBundleVersion(string name) {
        XmlElement element = FindNodeByName(name);
        if (element != null) {
            int result = -1;
            int.TryParse(element.Attributes[KEY_VERSION].Value, out result);
            return result;
        } else {
            return -1;
        }
    }

    /// <summary>
    /// Adds or overwrites the entry, then writes the file immediately.
    /// </summary>
    public void UpdateBundleVersion(string name, int version) {
        XmlElement element = FindNodeByName(name);
        if (element == null) {
            element = xmlDoc.CreateElement(KEY_BUNDLE);
            element.SetAttribute(KEY_NAME, name);
            element.SetAttribute(KEY_VERSION, version.ToString());
            xmlDoc.DocumentElement.AppendChild(element);
        } else {
            element.SetAttribute(KEY_VERSION, version.ToString());
        }
        Save();
    }

    private XmlElement FindNodeByName(string name) {
        XmlElement root = xmlDoc.DocumentElement;
        // A file whose root is not "data" behaves as if it held no entries.
        if (root == null || root.Name != KEY_ROOT) {
            return null;
        }
        foreach (XmlNode node in root.ChildNodes) {
            XmlElement element = node as XmlElement;
            // Returns the first match, so later duplicates are ignored.
            if (element != null && element.Name == KEY_BUNDLE && element.HasAttribute(KEY_NAME) && element.GetAttribute(KEY_NAME) == name) {
                return element;
            }
        }
        return null;
    }
}
