/*
 * Removes Size entries with a zero or negative width or height from serialized layout XML and
 * reports which items lost them. It works on elements named property with a name attribute,
 * looking at each item under the top-level Items property. A first pass only collects the invalid
 * sizes. If none are found, the source element itself is returned; otherwise a deep copy is edited
 * and returned, so the caller's tree is not modified.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Torravio.Framework
{
    public static class LayoutXmlSizeMigration
    {
        private static readonly Regex SerializedSize = new Regex(
            @"^@\d+,Width=(?<width>[+-]?\d+)@\d+,Height=(?<height>[+-]?\d+)$",
            RegexOptions.CultureInvariant);

        public sealed class InvalidSize
        {
            internal InvalidSize(string itemName, string originalValue)
            {
                ItemName = itemName;
                OriginalValue = originalValue;
            }

            public string ItemName { get; }
            public string OriginalValue { get; }
        }

        public static XElement RemoveInvalidSizes(XElement source, out IReadOnlyList<InvalidSize> removed)
        {
            var invalid = new List<InvalidSize>();

            var items = Property(source, "Items");
            if (items != null)
            {
                foreach (var item in items.Elements().Where(x => x.Name.LocalName == "property"))
                {
                    var size = Property(item, "Size");
                    // The label comes from the Name property, then from the item's name attribute,
                    // then from "<unknown>".
                    var name = Property(item, "Name")?.Value ?? (string)item.Attribute("name") ?? "<unknown>";
                    if (size != null && IsInvalidSize(size.Value))
                    {
                        invalid.Add(new InvalidSize(name, size.Value));
                    }
                }
            }

            removed = invalid;
            if (invalid.Count == 0)
                return source;

            var result = new XElement(source);
            // Items is known to exist here, because invalid entries were found under it in the
            // source being copied.
            foreach (var item in Property(result, "Items").Elements().Where(x => x.Name.LocalName == "property"))
            {
                var size = Property(item, "Size");
                if (size != null && IsInvalidSize(size.Value))
                {
                    size.Remove();
                }
            }
            return result;
        }

        private static XElement Property(XElement parent, string name)
        {
            return parent.Elements().FirstOrDefault(x =>
                x.Name.LocalName == "property" && (string)x.Attribute("name") == name);
        }

        private static bool IsInvalidSize(string serializedValue)
        {
            var match = SerializedSize.Match(serializedValue);
            // int.TryParse fails on overflow, so a value like Width=99999999999 is not treated as
            // invalid and is kept.
            return match.Success &&
                int.TryParse(match.Groups["width"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int width) &&
                int.TryParse(match.Groups["height"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int height) &&
                (width <= 0 || height <= 0);
        }
    }
}
