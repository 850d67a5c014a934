/*
 * Reads a Pohoda data pack from an XML file with XmlSerializer.
 */
using System.Xml.Serialization;

namespace Alvilia.Aplikace.PohodaXMLSchema;

public class XmlInvoiceLoader
{
    public DataPack? ParseXml(string filePath)
    {
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DataPack));
            using FileStream stream = new FileStream(filePath, FileMode.Open);
            stream.Position = 0;
            // If the file cannot be opened or parsed, the message is printed and null is returned.
            return (DataPack?)serializer.Deserialize(stream);
        }
        catch (System.Exception ex)
        {
            Console.WriteLine("Error parsing XML: " + ex.Message);
            return null;
        }
    }
}
