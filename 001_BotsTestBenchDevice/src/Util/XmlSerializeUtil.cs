/*
 * Reads and writes one object as a whole XML file in the given text encoding, with XmlSerializer
 * built for the requested type on read and for the object's runtime type on write.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Bots.TestBench.Util
{
    public static class XmlSerializeUtil
    {
        public static T XmlDeserializeFromFile<T>(string path, Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(path, encoding))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public static void XmlSerializeToFile(object value, string path, Encoding encoding)
        {
            // Missing parent folders are created first, so a path into a new folder works; the
            // writer then overwrites any existing file rather than appending.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (StreamWriter writer = new StreamWriter(path, false, encoding))
                new XmlSerializer(value.GetType()).Serialize(writer, value);
        }
    }
}
