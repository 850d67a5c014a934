/*
 * Lets XPO persist XElement properties as string columns. Saving writes the element's XML text and
 * loading parses it back; any other value type maps to null.
 */
using DevExpress.Xpo;
using System.Xml.Linq;

namespace Torravio.Framework;

public class XMLConverter : DevExpress.Xpo.Metadata.ValueConverter
{
    public override Type StorageType => typeof(string);

    public override object ConvertFromStorageType(object value)
    {
        if (value is string)
            return XElement.Parse((string)value);
        return null;
    }

    public override object ConvertToStorageType(object value)
    {
        if (value is XElement)
            return ((XElement)value).ToString();
        return null;
    }
}
