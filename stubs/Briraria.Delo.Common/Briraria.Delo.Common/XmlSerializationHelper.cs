// Replacement for the framework library Briraria.Delo.Common (not served by any registry): writes
// an object as XML through System.Xml.Serialization.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Briraria.Delo.Common
{
    public static class XmlSerializationHelper
    {
        /// <summary>Writes the object to the file (created or overwritten) as indented UTF-8 XML.</summary>
        public static void SerializeToFile(object obj, string fileName)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) });
            serializer.Serialize(writer, obj);
        }
    }
}
