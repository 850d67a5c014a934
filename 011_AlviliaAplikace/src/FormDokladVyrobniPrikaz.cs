/*
 * Form for a production order that, after loading, fills the document from whole received orders
 * and then from single order lines passed in as parameters. Each key list is set to null once it
 * has been loaded, so a later PoNacti does not load it again.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;

using System.Collections;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    public class FormDokladVyrobniPrikaz : FormDoklad<VyrobniPrikaz>
    {

        public FormDokladVyrobniPrikaz(AXFormTask task = null) : base(task)
        {
        }

        [Parameter]
        public IEnumerable<IAXDataDescription> KliceObjednavekKNacteni { get; set; }

        [Parameter]
        public IEnumerable<IAXDataDescription> KliceRadkuObjednavekKNacteni { get; set; }

        public override void PoNacti()
        {
            base.PoNacti();

            NactiObjednavky();
        }

        /// <summary>
        /// Both lists can be set at the same time, and each is loaded independently. The messages
        /// the loads fill in are not shown.
        /// </summary>
        void NactiObjednavky()
        {

            if (KliceObjednavekKNacteni != null && ((VyrobniPrikaz)Doklad) != null)
            {
                string message = "";

                ((VyrobniPrikaz)Doklad).NactiZObjednavekDoslych(KliceObjednavekKNacteni, ref message);
                KliceObjednavekKNacteni = null;
            }
            if (KliceRadkuObjednavekKNacteni != null && ((VyrobniPrikaz)Doklad) != null)
            {
                string message = "";

                ((VyrobniPrikaz)Doklad).NactiZRadkuObjednavekDoslych(KliceRadkuObjednavekKNacteni, ref message);
                KliceRadkuObjednavekKNacteni = null;
            }
        }
    }
}
