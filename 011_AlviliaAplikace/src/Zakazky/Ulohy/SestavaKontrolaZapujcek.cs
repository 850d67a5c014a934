/*
 * Report for checking loan settlement. The task opens the form without a form task. The form
 * offers one variant, takes a start date and optionally a set of loan keys. For each matching loan
 * it fills a cursor through BLZakazky.ZkontrolujVyuctovaniZapujcky.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public class SestavaKontrolaZapujcek : Uloha
    {
        public SestavaKontrolaZapujcek()
        {
            Caption = "Kontrola zápůjček";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaKontrolaZapujcek(null);
        }
    }
    public class FormSestavaKontrolaZapujcek : FormSestavaTyp2<Zapujcka>
    {
        /// <summary>
        /// Keys of the loans chosen in the book. DejData reads them only when dleVyberuzKnihy is
        /// true.
        /// </summary>
        [Parameter] public IEnumerable<object> OidZapujcek { get; internal set; }
        AXDateTimeDataField datetimeEditControlOd;
        AXLabelControl labelPodleKnihy;
        public bool dleVyberuzKnihy;

        public FormSestavaKontrolaZapujcek(AXFormTask task = null) : base(task)
        { }

        protected override void Init()
        {
            base.Init();
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOd");
            datetimeEditControlOd.Caption = "Od data";
            // Defaults to January 1 of the current year. DejData casts this value to DateTime.
            datetimeEditControlOd.Data = new DateTime(DateTime.Today.Year, 1,1);
            datetimeEditControlOd.Enabled = true;
            this.Add(datetimeEditControlOd);

            labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy");
            labelPodleKnihy.Caption = " ";
            this.Add(labelPodleKnihy);
        }

        public override List<string> DejVarianty()
        {
            return new List<string>()
                {
                        "Kontrola vyúčtování"
                };
        }

        /// <summary>
        /// Returns null for any variant other than the single one offered by DejVarianty.
        /// </summary>
        public override IList DejData()
        {
            IList list = null;
            var datum = (DateTime)datetimeEditControlOd.Data;
            if (this.ZvolenaVarianta == "Kontrola vyúčtování")
            {
                // Selects loans started on or after the chosen date that have PrubezneDLpoDen set
                // and KonecneDLpoDen empty.
                var filtr = DejQuery().Where(x => x.DatumZahajeni >= datum
                                && x.PrubezneDLpoDen != null && x.KonecneDLpoDen == null);
                var q = filtr.Select(p => new { Zapujcka = p });
                // Replaced on each call, so the returned list holds only this run's cursors.
                listZapujcky = new List<BLZakazky.CursorKontrolaVyuctovaniZapujcky>();
                if (dleVyberuzKnihy == true) {
                    q = q.Where(x => OidZapujcek.Contains(x.Zapujcka.Oid));
                        }
                foreach (var x in q)
                {
                    var cursor = new BLZakazky.CursorKontrolaVyuctovaniZapujcky();
                    cursor.Zapujcka = x.Zapujcka;
                    // The cursor is passed by ref and filled by the check before it is added.
                    BLZakazky.ZkontrolujVyuctovaniZapujcky(cursor.Zapujcka, ref cursor);
                    listZapujcky.Add(cursor);
                }
                
                list = listZapujcky;
            }
            return list;
        }

    List<BLZakazky.CursorKontrolaVyuctovaniZapujcky> listZapujcky = new List<BLZakazky.CursorKontrolaVyuctovaniZapujcky>();

        public override object DejObjektPopisu()
        {
            var datumOd = (DateTime)datetimeEditControlOd.Data;
            return new { Popis = DejPopisCriteria(), Od = datumOd };
        }

        /// <summary>
        /// Limits the form to the loans marked in the book. OidZapujcek should hold their keys
        /// before DejData runs. Nothing here sets the flag back to false.
        /// </summary>
        public void NastavitPodleKnihy()
        {
            labelPodleKnihy.Caption = "Jen označené zápůjčky z knihy";
            dleVyberuzKnihy = true;
        }
    }
}
