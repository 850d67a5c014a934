/*
 * Builds a dialog that prints labels for goods receipts, batches or products, with one or two
 * selectable price lists filling the label prices. NastavData turns the incoming items into label
 * rows and stores them in the viewer. UpdateCeny then overwrites their prices from the selected
 * lists, and it runs again after the dialog starts and whenever either list changes. DejData
 * expands the rows into the list passed to the report: first any requested blank labels, then each
 * row repeated by its count.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.LookAndFeel;
using DevExpress.Xpo;
using MimeKit.Cryptography;
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public partial class FormTiskStitkuPrijemky : Forms.FormSestava
    {
        private Torravio.Framework.Application.AXViewerControl Tabulka;
        /// <summary>
        /// Its value is read in DejData as the number of empty labels placed before the first real
        /// one.
        /// </summary>
        private Torravio.Framework.Application.AXSpinControl PocetStitku;
        private Torravio.Framework.Application.AXLookUpControl Cenik;
        private Torravio.Framework.Application.AXLookUpControl Cenik2;
        public FormTiskStitkuPrijemky(AXFormTask task = null) : base(task)
        {
        }
        protected override void Init()
        {
            Tabulka = new AXViewerControl(this, "tabulka") { Enabled = true };
            Add(Tabulka);
            PocetStitku = new AXSpinControl(this, "pocetStitku") { Caption = "Vynechat", Mask = "n0" };
            Add(PocetStitku);
            // Both lookups offer records of the same class and share one change handler, so
            // switching either list recalculates both price columns.
            Cenik = new AXLookUpControl(this, "cenik") { Caption = "Ceník", LookupClassinfo = DatovyProstor.Session.GetClassInfo<Cenik>() };
            this.Cenik.DataChanged += Cenik_DataChanged;
            Cenik2 = new AXLookUpControl(this, "cenikakce") { Caption = "Ceník 2", LookupClassinfo = DatovyProstor.Session.GetClassInfo<Cenik>() };
            this.Cenik2.DataChanged += Cenik_DataChanged;
            AsDialog = true;
            Add(this.Cenik);
            Add(Cenik2);
            base.Init();
        }

        /// <summary>
        /// Marked for serialization so a stored price list code can preselect the first lookup when
        /// the dialog runs.
        /// </summary>
        [AXSerializable]
        public string KodVychozihoCeniku { get; set; }
        /// <summary>
        /// A matching code takes priority; otherwise the list flagged as default is used. If
        /// neither query finds a record, the lookup gets null and UpdateCeny leaves the first price
        /// column untouched.
        /// </summary>
        public override void AfterRun()
        {
            base.AfterRun();
            if (!string.IsNullOrWhiteSpace(KodVychozihoCeniku))
            {
                this.Cenik.Data = DataSpace.Query<Cenik>().FirstOrDefault(x => x.Kod == KodVychozihoCeniku);
            }
            else
            {
                this.Cenik.Data = DataSpace.Query<Cenik>().FirstOrDefault(x => x.Vychozi);
            }
            UpdateCeny();
        }
        private void Cenik_DataChanged(object sender, EventArgs e)
        {
            UpdateCeny();
        }
        /// <summary>
        /// Returns one price per product code for the given price list, looking only at periods
        /// marked valid. Rows are fetched first, and only then grouped in memory. If several valid
        /// periods price the same code, the first returned row wins, because the query sets no
        /// order.
        /// </summary>
        private Dictionary<string, decimal> dejceny(UpdatabelCollection<DataProStitky> coll, int cenikOid)
        {
            var kody = coll.Select(x => x.Kod).Distinct().ToArray();
            return DatovyProstor.Query<CenaProduktu>().Where(x => x.CenikNaObdobi.Cenik.Oid == cenikOid && x.CenikNaObdobi.JePlatny == true && kody.Contains(x.Produkt.Kod))
                .Select(x => new { x.Produkt.Kod, x.Cena }).ToArray().GroupBy(x => x.Kod).ToDictionary(x => x.Key, x => x.First().Cena);
        }
        /// <summary>
        /// Does nothing until the viewer holds label rows. Each selected list fully rewrites its
        /// column: a code the list does not price becomes null. An unselected list leaves its
        /// column as it was, so Cena keeps the value copied in NastavData.
        /// </summary>
        private void UpdateCeny()
        {
            var coll = Tabulka?.Data as UpdatabelCollection<DataProStitky>;
            if (coll != null)
            {
                var cenik = this.Cenik?.Data as Cenik;
                if (cenik != null)
                {
                    var ceny = dejceny(coll, cenik.Oid);
                    foreach (var item in coll)
                    {
                        if (ceny.TryGetValue(item.Kod, out var cena))
                        {
                            item.Cena = cena;
                        }
                        else
                        {
                            item.Cena = null;
                        }
                    }
                }
                var cenik2 = this.Cenik2?.Data as Cenik;
                if (cenik2 != null)
                {
                    var ceny = dejceny(coll, cenik2.Oid);
                    foreach (var item in coll)
                    {
                        if (ceny.TryGetValue(item.Kod, out var cena))
                        {
                            item.Cena2 = cena;
                        }
                        else
                        {
                            item.Cena2 = null;
                        }
                    }
                }
                // Signals the collection after all assignments so the viewer shows the new prices.
                coll.Update();
            }
        }

        /// <summary>
        /// Selects the first price list by code and recalculates at once; a code with no match
        /// clears the selection.
        /// </summary>
        internal void updatecenik(string kod)
        {
            this.Cenik.Data = DataSpace.Query<Cenik>().FirstOrDefault(x => x.Kod == kod);
            UpdateCeny();
        }

        /// <summary>
        /// A null input clears the table, while an empty one gives an empty collection. Each item
        /// is matched by its declared data type, and any other type adds no rows.
        /// </summary>
        public void NastavData(IEnumerable zdat)
        {
            if (zdat == null)
            {
                this.Tabulka.Data = null;
                return;
            }
            var data = new UpdatabelCollection<DataProStitky>();

            foreach (var item in zdat)
            {
                IEnumerable<PohybProduktu> pohyby = null;
                if (item is IAXDataDescription description && description.Key is int oid)
                {
                    // For a batch, only one movement is used: the earliest receipt of that batch
                    // that has no links to issues. If every receipt is already linked, the item
                    // adds no label.
                    if (description.DataType == typeof(Serie))
                    {
                        var klic = SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka));
                        pohyby = DatovyProstor.Query<PohybProduktu>().Where(x => x.Serie.Oid == oid && x.Strana == DruhPrijemVydejEnum.Příjem && !x.VazbyPrijmuNaVydeje.Any()).OrderBy(x => x.Datum).Take(1).ToArray();
                    }
                }
                if (item is IAXDataDescription description2 && description2.DataType == typeof(Prijemka))
                {
                    Prijemka doklad;
                    // The item may be the document itself or only a description that must be
                    // loaded from the data space.
                    if (item is Prijemka)
                    {
                        doklad = (Prijemka)item;

                    }
                    else
                    {
                        doklad = description2.GetDataObject(DatovyProstor) as Prijemka;
                    }
                    pohyby = doklad?.PohybyProduktu;
                }

                if (pohyby != null)
                {
                    foreach (var pohyb in pohyby)
                    {
                        // Barcode precedence is the batch's internal code, then the product's
                        // internal code, then the product EAN. A blank value counts as missing.
                        var caropsmu = string.IsNullOrWhiteSpace(pohyb.Serie?.InterniCarovyKod) ?
                        string.IsNullOrWhiteSpace(pohyb.Produkt?.InterniCarovyKod) ?
                        pohyb.Produkt?.EAN : pohyb.Produkt.InterniCarovyKod : pohyb.Serie.InterniCarovyKod;

                        data.Add(new DataProStitky
                        {
                            Kod = pohyb.Produkt?.Kod,
                            Nazev = pohyb.Produkt?.Nazev,
                            Nazev2 = pohyb.Produkt?.Nazev2,
                            CarovyKod = caropsmu,
                            EAN = pohyb.Produkt?.EAN,
                            Pocet = System.Convert.ToInt16(pohyb.Serie == null ? pohyb.Mnozstvi : 1),
                            Text1 = pohyb.Produkt?.Text1,
                            Text2 = pohyb.Produkt?.Text2,
                            Text3 = pohyb.Produkt?.Text3,
                            MS = pohyb.Produkt?.MS?.Kod,
                            Sklad = pohyb.Sklad?.Nazev,
                            NeucetniSklad = pohyb.Sklad?.Skupina?.JeNeucetni ?? false,
                            SkladSubjekt = pohyb.Sklad?.Subjekt?.ThisString,
                            Lokace = pohyb.Lokace?.Nazev,
                            Poznamka = pohyb.Poznamka,
                            Expirace = pohyb.Serie?.Trvanlivost,
                            KatalogoveCislo = pohyb.Produkt?.KodDodavatele,
                            Stav = pohyb.Serie?.Stav?.Nazev,
                            Dodavatel = pohyb.Doklad.Subjekt != null ? pohyb.Doklad?.Subjekt.ThisString : pohyb.Produkt?.Dodavatel?.ThisString,
                            SerioveCislo = pohyb.Serie?.Cislo,
                            VyrobniCislo = pohyb.Serie?.VyrobniCislo,
                            PosledniNakupDatum = pohyb.Doklad?.Datum,
                            PosledniNakupCena = pohyb.CenaBezDphPoSleveKc,
                            Zakazka = pohyb.Zakazka?.Kod,
                            Cena = pohyb.CenaVynos
                        });
                    }
                }
                // A product yields exactly one label, filled from the product's own purchase data
                // instead of a movement.
                if (item is IAXDataDescription description3 && description3.DataType == typeof(Produkt))
                {
                    Produkt produkt;
                    if (item is Produkt)
                    {
                        produkt = (Produkt)item;
                    }
                    else
                    {
                        produkt = description3.GetDataObject(DatovyProstor) as Produkt;
                    }
                    if (produkt != null)
                    {
                        var caropsmu = string.IsNullOrWhiteSpace(produkt.InterniCarovyKod) ? produkt.EAN : produkt.InterniCarovyKod;
                        data.Add(new DataProStitky
                        {
                            Kod = produkt.Kod,
                            Nazev = produkt.Nazev,
                            CarovyKod = caropsmu,
                            Nazev2 = produkt.Nazev2,
                            Pocet = 1,
                            Text1 = produkt.Text1,
                            Text2 = produkt.Text2,
                            Text3 = produkt.Text3,
                            MS = produkt.MS?.Kod,
                            EAN = produkt.EAN,
                            KatalogoveCislo = produkt.KodDodavatele,
                            Dodavatel = produkt.Dodavatel?.ThisString,
                            PosledniNakupDatum = produkt.PosledniNakupDatum,
                            PosledniNakupCena = produkt.PosledniNakupCena,
                        });
                    }

                }
            }
            this.Tabulka.Data = data;
            // Runs after the rows are in place because UpdateCeny reads them from the viewer.
            UpdateCeny();
        }
        /// <summary>
        /// Example: with 2 blanks requested and rows A (count 3) and B (count 1), the result is
        /// blank, blank, A, A, A, B. The same row instance repeats, and a row with count 0 or less
        /// is left out.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            if (this.Tabulka.Data is UpdatabelCollection<DataProStitky> coll)
            {
                var data = new UpdatabelCollection<DataProStitky>();
                int? pocetstitku = this.PocetStitku.Data as int?;
                if (pocetstitku.HasValue && pocetstitku != 0)
                {
                    for (int i = 0; i < pocetstitku; i++)
                    {
                        data.Add(new DataProStitky());
                    }

                }
                foreach (var datum in coll.ToArray())
                {
                    for (int i = 0; i < datum.Pocet; i++)
                    {
                        data.Add(datum);
                    }
                }
                return data;
            }
            // Falls back to the base data when the viewer holds no label rows.
            return base.DejData();
        }


        public override bool RozhodniOTiskuBezVyberu()
        {
            return true;
        }

        /// <summary>
        /// Names the stored report layout that this form uses.
        /// </summary>
        public override string DejVariantuSerializaceReportu()
        {
            return "formTiskStitku";
        }
    }
}
