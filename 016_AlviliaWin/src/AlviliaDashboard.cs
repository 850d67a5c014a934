using System.IO;
using System.Xml.Linq;
using DevExpress.DashboardCommon;

namespace Alvilia.Win
{
    /// <summary>
    /// The program's dashboard (a dashboard control's Nastenka): the dashboard its stored XML layout describes.
    /// </summary>
    public class AlviliaDashboard : Dashboard
    {
        /// <summary>Loads the layout; without one the dashboard stays empty.</summary>
        public void Load(XElement layout)
        {
            if (layout == null)
                return;
            using (var stream = new MemoryStream())
            {
                layout.Save(stream);
                stream.Position = 0;
                LoadFromXml(stream);
            }
        }
    }
}
