/*
 * Extends XML signature reference lookup: when the base search finds no element for an Id, it
 * tries the KeyInfo block, then an Id attribute search over the document holding the element
 * passed to the second constructor.
 */
using System;
using System.Xml;

using System.Security.Cryptography.Xml;

public class CustomIdSignedXml : SignedXml
{
    private XmlElement obj;
    public CustomIdSignedXml(XmlDocument doc) : base(doc)
    {

    }
    public CustomIdSignedXml(XmlDocument doc,XmlElement obj) : base(doc)
    {
        this.obj = obj;
    }

    public override XmlElement GetIdElement(XmlDocument doc, string id)
    {
        XmlElement elem = base.GetIdElement(doc, id);
        if (elem != null)
        {
            return elem;
        }

        if (String.Compare(id, KeyInfo.Id, StringComparison.OrdinalIgnoreCase) == 0)
        {
            return KeyInfo.GetXml();
        }

        // Ids containing an apostrophe would end the quoted XPath literal, so they skip this
        // search and return null.
        if (id == null || id.IndexOf('\'') < 0)
        {
            XmlNode node=obj.SelectSingleNode("//*[@Id = '" + id + "']");
            if(node != null)
            {
                return (XmlElement)node;
            }
        }

        return null;
    }
}
