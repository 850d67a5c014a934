/*
 * Narrows the lookup used to pick a configurator item's conditional item: when the lookup for that
 * member is defined, a handler is attached that replaces the offered list with the other items of
 * the focused item's main configurator, filtered by the typed text.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// třída chování položek konfigurátoru
    /// </summary>
    [AXProxy(typeof(PolozkaKonfiguratoru))]
    class ChovaniPolozekKonfiguratoru : ChovaniDatVAplikaci
    {
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            AXLookupInfoBase li = base.DefinujInfoHledacku(proPrvek, jakoClen, data);

            //podmíněná položka nabízí jen ostatní položky hlavního konfigurátoru
            if (jakoClen == nameof(PolozkaKonfiguratoru.PodminenaPolozka))
            {
                // Other members keep the base lookup unchanged.
                li.CustomGetDataList += Li_CustomGetDataList;
            }

            return li;
        }

        /// <summary>
        /// filtrace seznamu hledáčku
        /// </summary>
        private void Li_CustomGetDataList(object sender, CustomListEventArgs e)
        {
            HledacekInfo ls = (HledacekInfo)sender;

            if (ls.Control is AXLookupColumn sloupec)
            {
                if (sloupec.View.FocusedDataObject is PolozkaKonfiguratoru pk)
                {
                    // The focused item itself is excluded; a null filter keeps every other item,
                    // while null items or a null ThisString drop out through ?? false.
                    e.List = pk.Konfigurator.DejVsechnyPolozkyNaHlavnimKonfiguratoru().Where(x => x != pk && (e.Filter is null ? true : x?.ThisString?.FullTextContains(e.Filter) ?? false)).ToList();
                    // Set only here, so when no configurator item is focused, e stays untouched.
                    e.Handled = true;
                }
            }
        }
    }
}
