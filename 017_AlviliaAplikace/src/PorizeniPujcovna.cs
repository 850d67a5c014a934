/*
 * Defines a rental acquisition document. It has its own lines and links to stock documents and to
 * a received invoice. A goods receipt can be loaded into it: the receipt is linked once as a stock
 * document, its invoice is copied, and one line is added for each purchased stock movement.
 * Recalculating the document sets CastkaBezDPH from the goods-receipt lines only. Several
 * non-persistent fields and the price list to update exist only in memory and are not stored with
 * the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Pořízení půjčovny")]
    [Zkratka("PU")]
    public class PorizeniPujcovna : Doklad
    {
        public PorizeniPujcovna(Session session) : base(session) { }

        public PorizeniPujcovna(AXSpace dataSpace) : base(dataSpace) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Sets the validation group index to -100 for every newly constructed document.
            ValidationGroupIndex = -100;
        }

        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var vysledek = base.DejObjektyKlicovychSlov(detailni);
            // Keyword search objects include every line, then the linked invoice, the description
            // and the note, added after the base list.
            vysledek.AddRange(Radky.ToArray());

            vysledek.AddRange([FakturaDosla, Popis, Poznamka]);
            return vysledek;
        }

        [AXBindable("Faktura")]
        public FakturaDosla FakturaDosla
        {
            get { return GetMemberValue<FakturaDosla>(nameof(FakturaDosla)); }
            set { SetMemberValue(value, nameof(FakturaDosla)); }
        }

        private FakturaDosla _FakturaDosla;

        [DevExpress.Xpo.NonPersistent]
        public DruhPorizeniPujcovnyEnum PosledniDruhPorizeni;
        [DevExpress.Xpo.NonPersistent]
        public Produkt PosledniProduktPujcovna;
        [DevExpress.Xpo.NonPersistent]
        public Produkt PosledniProduktZbozi;
        [DevExpress.Xpo.NonPersistent]
        public DateTime? PosledniDatumPrevod;
        [DevExpress.Xpo.NonPersistent]
        public DateTime? PosledniDatumPrijemPujcovna;


        [AXBindable("CenikKAktualizaci")]
        [NonPersistent]
        public CenikNaObdobi CenikKAktualizaci { get; set; }

        /// <summary>
        /// Kód centrálního skladu zboží
        /// </summary>
        [AXBindable("Centralni sklad zbozi")]
        public string KodCentralniSkladZbozi
        {
            // Returns a fixed code. It has no setter and nothing is stored.
            get { return "502"; }
        }

        /// <summary>
        /// Kód centrálního skladu půjčovny
        /// </summary>
        [AXBindable("KodCentralniSkladPujcovna")]
        public string KodCentralniSkladPujcovna
        {
            get { return GetMemberValue<string>(nameof(KodCentralniSkladPujcovna)); }
            set { SetMemberValue(value, nameof(KodCentralniSkladPujcovna)); }
        }

        private string _KodCentralniSkladPujcovna;

        [Association("Pujcovna-RadkyPujcovny"), AXBindable("Řádky"), Alvilia.Aplikace.PevnaVazba]
        public XPCollection<RadekPorizeniPujcovny> Radky
        {
            get { return GetCollection<RadekPorizeniPujcovny>(nameof(Radky)); }
        }

        [Association("PorizeniPujcovny-Doklady"), AXBindable("Skladové doklady"), PevnaVazba]
        public XPCollection<DokladPorizeniPujcovny> SkladoveDoklady
        {
            get { return GetCollection<DokladPorizeniPujcovny>(nameof(SkladoveDoklady)); }
        }

        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();
            // Only lines flagged as goods receipt count, each rounded to 2 decimals. For example,
            // lines of 2.5 × 4.10 and 1 × 3.00 that are both goods receipts give 10.25 + 3.00 =
            // 13.25.
            this.CastkaBezDPH = Radky.Sum(x => x.JePrijemZbozi ? AXMath.Round(Convert.ToDecimal(x.Mnozstvi) * x.Cena, 2) : 0);
        }

        public void NactiPrijemku(int oidPrijemky, ref string chyba)
        {
            // Only one goods receipt can be linked. A second attempt sets the error and changes
            // nothing.
            if (SkladoveDoklady.Any(x => x.DruhDokladu == DruhDokladuPorizeniPujcovnyEnum.Příjem_zboží))
            {
                chyba = "Doklad pořízení je již napojen na příjemku zboží";
                return;
            }
            // The receipt is looked up by its Oid. If none is found, the error is set and nothing
            // is linked or copied.
            var prijemka = Session.Query<Prijemka>().Where(x => x.Oid == oidPrijemky).FirstOrDefault();
            if (prijemka == null)
            {
                chyba = "Příjemka nebyla načtena";
                return;
            }
            SkladoveDoklady.Add(new DokladPorizeniPujcovny(Session) { DruhDokladu = DruhDokladuPorizeniPujcovnyEnum.Příjem_zboží, Doklad = prijemka });
            this.FakturaDosla = prijemka.FakturaDosla;
            // Only stock items whose movement type is a purchase produce lines. Each line takes
            // the product, price, quantity and source movement, and is added to Radky before its
            // values are set. On success the error text is left untouched.
            foreach (var ttt in prijemka.PohybyProduktu.Where(x => x.JeSkladovaPolozka && x.DP != null && x.DP.JeNakup))
            {
                var r = new RadekPorizeniPujcovny(Session);
                this.Radky.Add(r);
                r.JePrijemZbozi = true;
                r.ProduktZbozi = ttt.Produkt;
                r.Cena = ttt.CenaVynos;
                r.Mnozstvi = ttt.Mnozstvi;
                r.PohybNakup = ttt;
            }
        }
    }
}
