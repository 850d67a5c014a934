/*
 * Gives the SlozkySynchronizace member of OutlookSchemaSynchronizace a checked-values lookup whose
 * list comes from OutlooklHelper.GetFolders for the record in the event args. Every other member
 * uses the base lookup.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(OutlookSchemaSynchronizace))]
    public class ChovaniOutlookSchemaSynchronizace : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Defines lookup for a specified value(member\field). If lookup is not defined for a member, returns null. 
        /// </summary>
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {

            if (jakoClen == nameof(OutlookSchemaSynchronizace.SlozkySynchronizace))
            {
                AXLookupInfoBase li = new AXCheckedLookupValuesInfo(proPrvek);
                // Each lookup built here gets its own subscription, and the handler takes the
                // record from the event args, not from proPrvek or data.
                li.CustomGetDataList += li_CustomGetDataList;
                return li;
            }
            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }

        void li_CustomGetDataList(object sender, CustomListEventArgs e)
        {
            if (e.Data is OutlookSchemaSynchronizace)
            {
                // Without Outlook the handler returns with Handled still false, so no helper call
                // is made and the list is left to the framework.
                if (!OutlookSchemaSynchronizace.JeOutlookNainstalovan) return;
                
                OutlookSchemaSynchronizace data = e.Data as OutlookSchemaSynchronizace;
                if (data != null)
                {
                    e.List = OutlookSchemaSynchronizace.OutlooklHelper.GetFolders(data);
                    e.Handled = true;
                }
            }
        }
    }
}
