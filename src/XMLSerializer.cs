/*
 * Converts between objects and XML strings with XmlSerializer, reading through a StringReader and
 * writing into a StringWriter.
 */
using System.IO;
using System.Xml.Serialization;

namespace GeneradorCybersource
{
    public static class XMLSerializer
    {
        public static T Deserialize<T>(string input) where T : class
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));

            using (StringReader sr = new StringReader(input))
            {
                return (T)ser.Deserialize(sr);
            }
        }

        public static string Serialize<T>(T ObjectToSerialize)
        {
            // Uses the runtime type rather than T, so a derived instance is written with its own
            // members; a null argument throws here.
            XmlSerializer xmlSerializer = new XmlSerializer(ObjectToSerialize.GetType());

            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, ObjectToSerialize);
                return textWriter.ToString();
            }
        }
    }
}
