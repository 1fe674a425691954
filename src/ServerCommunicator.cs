/*
 * Keeps one persistent ServerCommunicator across scene loads and turns XML level strings into
 * LevelEditorContainer objects through XmlSerializer.
 */
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class ServerCommunicator : MonoBehaviour
{
    private static ServerCommunicator instance;
    public string uniqueID;
    public string name3;
    int score;
    public string[] allLevelData;

    public static ServerCommunicator Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Marks the object persistent first, then destroys any later copy. The first instance to wake
    /// therefore stays and Instance points to it.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (instance == null)
        {
            instance = this;

        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }



    /// <summary>
    /// Writes the string with StreamWriter's default UTF-8 encoding and rewinds to position 0 so a
    /// reader starts at the beginning. The writer is not disposed, because disposing it would close
    /// the stream.
    /// </summary>
    public static Stream GenerateStreamFromString(string s)
    {
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Input containing a DTD makes the reader throw an XmlException, and external resources are
    /// not resolved. The 'as' cast yields null if the result is not a LevelEditorContainer.
    /// </summary>
    public LevelEditorContainer CreateConainerOfXmlString(string _xmlString)
    {

        LevelEditorContainer data = new LevelEditorContainer();
        XmlSerializer xmlConverter = new XmlSerializer(typeof(LevelEditorContainer));
        Stream stream = GenerateStreamFromString(_xmlString);
        using (stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                data = xmlConverter.Deserialize(reader) as LevelEditorContainer;
            }

        }

        return data;
    }
}
