/*
 * Extension methods that read XML text by local name, ignoring namespaces, and take the first
 * match or null or default when none exists.
 */
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Komunikace
{
    public static class Helpers
    {
        public static string GetElementValue(this XElement element, string name) { return element.Elements().FirstOrDefault(x => x.Name.LocalName == name)?.Value; }
        public static T GetElementValue<T>(this XElement element, string name)
        {
            return element.Elements().FirstOrDefault(x => x.Name.LocalName == name) != null
                ? (T)System.Convert.ChangeType(element.GetElementValue(name), typeof(T))
                : default;
        }
        /// <summary>
        /// Searches all nested levels, not only direct children as GetElementValue does.
        /// </summary>
        public static string GetDescendantValue(this XElement element, string name) { return element.Descendants().FirstOrDefault(x => x.Name.LocalName == name)?.Value; }
    }
}
