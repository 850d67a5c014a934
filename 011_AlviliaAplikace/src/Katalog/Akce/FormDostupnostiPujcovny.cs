/*
 * Shows rental availability for one record as a summary list and a change list. Init creates and
 * registers the "sumar" and "detail" data sources, and SetFiltr fills them, so SetFiltr relies on
 * Init having run first. SetFiltr passes the first filter key, cast to int, and the form's
 * DataSpace, cast to Session, to BLZakazky.NaplnCursorDostupnostPujcovny. An empty filter leaves
 * both lists empty. OpenLink opens the loan behind the focused change row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections.ObjectModel;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Akce
{
    public class FormDostupnostiPujcovny : FormKlasik,IAkceForm
    {
        private AXDataSource dataSourceSumar;
        private AXDataSource dataSourceDetail;

        public FormDostupnostiPujcovny() : base(null)
        {
        }

        public void SetFiltr(IEnumerable<IAXDataDescription> filtr)
        {
            var cursorZmeny = new Collection<CursorDostupnostPujcovnyZmeny>();
            var cursorSumar = new Collection<CursorDostupnostPujcovnySumar>();

            // Only the first description is used; any further ones are ignored.
            if (filtr.Any())
            {
                BLZakazky.NaplnCursorDostupnostPujcovny(
                  (int)(filtr.First().Key),
                  (Session)(DataSpace),
                  ref cursorZmeny,
              ref cursorSumar);
            }

            dataSourceSumar.Data = cursorSumar;
            dataSourceDetail.Data = cursorZmeny;
        }

        protected override void Init()
        {
            base.Init();
            dataSourceSumar = new AXDataSource(this);
            dataSourceSumar.Name = "sumar";
            this.DataSources.Add(dataSourceSumar);
            dataSourceDetail = new AXDataSource(this);
            dataSourceDetail.Name = "detail";
            this.DataSources.Add(dataSourceDetail);
        }


        /// <summary>
        /// Handles only column links whose focused row is a change row, opening its Zapujcka by
        /// ZapujckaOid. Any other control falls back to the base behaviour.
        /// </summary>
        public override bool OpenLink(IAXInteractive forControl)
        {
            var kolona = forControl as AXColumnBase;
            if (kolona != null)
            {
                var radek = kolona.View?.FocusedObject as CursorDostupnostPujcovnyZmeny;
                if (radek != null)
                {
                    ChovaniAplikace.ZobrazData(typeof(Zapujcka), radek.ZapujckaOid);
                    return true;
                }
            }
            return base.OpenLink(forControl);
        }
    }
}
