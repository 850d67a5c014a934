using System.Collections.Generic;
using System.Xml.Linq;
using Torravio.Framework.Application;
using DevExpress.DashboardCommon;

namespace Torravio.Framework {
    public class AXDashboard : Dashboard {

        /// <summary>
        /// pole dashboardů pro uložení do databáze
        /// </summary>
        /// <returns></returns>
        public virtual ICollection<IAXSerialization> GetDashBoards() {
            // Nothing to store by default; subclasses return the dashboards to save.
            return new List<IAXSerialization>();
        }


        /// <summary>
        /// načtení dashboardu z xml
        /// </summary>
        /// <param name="fromXml"></param>
        public virtual void Load(XElement fromXml) {
            // A null element is ignored and the current layout stays.
            if (fromXml != null)
                LoadFromXml(fromXml.ToStream());
        }

    }
}
