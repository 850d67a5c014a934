// Stand-in for DevExpress.Utils.Html (DevExpress isn't served): HTML templates of tiles and their
// elements; styles set on an element are kept by property name.
using System.Collections.Generic;

namespace DevExpress.Utils.Html
{
    public class HtmlTemplate
    {
        public string Name { get; set; }
        public string Template { get; set; } = "";
        public string Styles { get; set; } = "";
    }

    public class DxHtmlElement
    {
        private readonly Dictionary<string, DxHtmlElement> children = new Dictionary<string, DxHtmlElement>();

        public DxHtmlElement(string id) { Id = id; }

        public string Id { get; }

        public DxHtmlStyle Style { get; } = new DxHtmlStyle();

        /// <summary>The element of that id below this one (kept from then on, so styles set on it stay).</summary>
        public DxHtmlElement FindElementById(string id)
        {
            if (id == Id) return this;
            if (!children.TryGetValue(id, out var e)) children[id] = e = new DxHtmlElement(id);
            return e;
        }
    }

    public class DxHtmlStyle
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public void SetProperty(string name, string value) => properties[name] = value;

        public string GetProperty(string name) => properties.TryGetValue(name, out var v) ? v : null;
    }
}
