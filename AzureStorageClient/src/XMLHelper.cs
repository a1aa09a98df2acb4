/*
 * Reads text from a Unity Resources TextAsset or from a file under Application.dataPath, and turns
 * XML text into an XmlDocument or a deserialized object of type T. Both parsers run with
 * XmlResolver set to null, so external entities and DTDs named in the text are not fetched.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class XMLHelper
{
    public static XmlDocument LoadResourceDocument(string filename)
    {
        var text = LoadResourceText(filename);
        var xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(text);
        return xml;
    }

    public static string LoadResourceText(string filename)
    {
        var textAsset = (TextAsset)UnityEngine.Resources.Load(filename);
        return textAsset.text;
    }

    public static string LoadAsset(string filepath, string extension = ".xml")
    {
        // For example, filepath "Data/items" with the default extension reads Data/items.xml under
        // the data folder.
        var path = Path.Combine(Application.dataPath, filepath + extension);
        return File.ReadAllText(path);
    }

    public static T FromXml<T>(string xml) where T : class
    {
        var xmlSerializer = new XmlSerializer(typeof(T));
        using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
        using (var xmlReader = new XmlTextReader(memoryStream) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.Significant, Normalization = true })
        {
            return (T)xmlSerializer.Deserialize(xmlReader);
        }
    }
}
