/*
 * Keeps an offset document whose rows net receivables against liabilities, totals them and turns
 * them into accounting entries, with a validator bound to the same type. PrepoctiDoklad sums the
 * rows into CastkaPohledavek and CastkaZavazku. Before a save, the validator calls it, refuses the
 * save when the two totals differ, and otherwise deletes zero-amount rows. ZuctujDoklad clears the
 * document's existing entries and hands over to ZuctujRadkyZapoctu, which posts each row against
 * its ledger item and pairs it with a header line on one linking account. Changing the document
 * date copies the new date onto each row's ledger movement.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using Torravio.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vzájemný zápočet"), Zkratka("VZ")]
    public class VzajemnyZapocet : Doklad
    {
        #region VzajemnyZapocet Constructors

        public VzajemnyZapocet(Session session) : base(session)
        {

        }

        #endregion

        /// <summary>
        /// When detailed, the note of every row is added to the header keywords; Union drops
        /// repeated notes and any note equal to a header keyword.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            if (detailni)
            {
                var x = Radky;

                var y = (from e in x select e.Poznamka).Cast<object>();

                return base.DejObjektyKlicovychSlov(detailni).Union(y).ToList();
            }

            //na hlavičce už máme dostatek informací
            return base.DejObjektyKlicovychSlov(detailni);
        }

        /// <summary>
        /// Sum of row amounts on receivable ledger items, rebuilt by PrepoctiDoklad; it must equal
        /// CastkaZavazku before a save.
        /// </summary>
        private decimal _CastkaPohledavek;
        [AXBindable("Pohledávky")]
        public decimal CastkaPohledavek
        {
            get
            {
                return GetMemberValue("CastkaPohledavek", ref _CastkaPohledavek);
            }
            set
            {
                SetMemberValue("CastkaPohledavek", value, ref _CastkaPohledavek);
            }
        }
        /// <summary>
        /// Sum of row amounts on liability ledger items, rebuilt together with CastkaPohledavek.
        /// </summary>
        private decimal _CastkaZavazku;
        [AXBindable("Závazky")]
        public decimal CastkaZavazku
        {
            get
            {
                return GetMemberValue("CastkaZavazku", ref _CastkaZavazku);
            }
            set
            {
                SetMemberValue("CastkaZavazku", value, ref _CastkaZavazku);
            }
        }

        #region Vazby

        [Association("VZ-Radky"), AXBindable("Řádky"), PevnaVazba, NeKopirovat]
        public XPCollection<RadekZapoctu> Radky
        {
            get
            {
                return GetCollection<RadekZapoctu>("Radky");
            }
        }

        #endregion

        /// <summary>
        /// Totals are reset first so that repeated calls do not accumulate. Rows without a ledger
        /// item or with a zero amount are ignored.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();

            CastkaPohledavek = 0;
            CastkaZavazku = 0;

            // kzuhrade collects negative receivable and positive liability amounts, and kuhrade
            // the opposite signs, both as positive numbers. They matter only when both totals come
            // out zero.
            decimal kzuhrade = new decimal();
            decimal kuhrade = new decimal();

            foreach (var item in Radky.Where(x => x.PolozkaSalda != null && x.Castka != 0))
            {
                if (item.PolozkaSalda.JePohledavka)
                {
                    CastkaPohledavek += item.Castka;

                    if (item.Castka < 0)
                    { kzuhrade -= item.Castka; }
                    else
                    {
                        kuhrade += item.Castka;
                    }
                }

                // This is not an else, so an item flagged both ways is counted in both totals.
                if (item.PolozkaSalda.JeZavazek)
                {
                    CastkaZavazku += item.Castka;

                    if (item.Castka > 0)
                    { kzuhrade += item.Castka; }
                    else
                    {
                        kuhrade -= item.Castka;
                    }
                }
            }



            // Example: a receivable row of 500 and a liability row of 500 give both totals 500 and
            // CastkaBezDPH 500. When the totals differ, CastkaBezDPH is left as it was.
            if (CastkaPohledavek == CastkaZavazku)
            { this.CastkaBezDPH = CastkaPohledavek; }

            // Zero totals occur when signs cancel. For example, receivable rows of +300 and -300
            // give kuhrade 300 and kzuhrade 300, so CastkaBezDPH becomes 300 instead of the 0 set
            // just above.
            if (CastkaPohledavek == 0 && this.CastkaZavazku == 0)
            {
                if (kzuhrade == kuhrade)
                {
                    this.CastkaBezDPH = kuhrade;
                }

            }

        }
               

        /// <summary>
        /// The suppression flag is forced on while the entries are rebuilt and then set back to the
        /// caller's value. An exception in between leaves it on.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            bool potlacitDopln = this.PotlacitDoplneniUcetnichZapisu;
            this.PotlacitDoplneniUcetnichZapisu = true;

            chyby = "";
            bool jeok = true;

            // Old entries are removed first, so posting again replaces them instead of adding a
            // second set.
            Session.Delete(UcetniZapisy);

            jeok &= ZuctujRadkyZapoctu(ref chyby);

            PrepoctiModryUcetniZapis(-1);

            // The document counts as posted only when every row posted without error.
            this.JeZuctovan = jeok;
            this.PotlacitDoplneniUcetnichZapisu = potlacitDopln;
            return jeok;
        }

        /// <summary>
        /// Appends error text to chyby and returns false on failure. The early checks stop before
        /// any entry is created, while an error on one row still lets the other rows post.
        /// </summary>
        public bool ZuctujRadkyZapoctu(ref string chyby)
        {
            bool ok = true;

            if (Datum <= new DateTime(1900, 1, 1))
            {
                chyby = chyby + string.Format("Chybné datum operace {0}", Datum);
                return false;
            }

            // Takes the first monthly-turnover accounting month whose date range includes the
            // document date, comparing dates only.
            UcetniMesic um = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= Datum.Date && x.DatumDo.Date >= Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();

            if (um == null)
            {
                chyby = chyby + string.Format("Nenalezeno účetní období pro datum {0}", Datum);
                return false;
            }

            Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            DateTime datum = this.Datum;
            string kodu = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuZapocty;

            // A blank or empty setting falls back to this account code.
            if (string.IsNullOrWhiteSpace(kodu)) { kodu = "395000"; }

            Ucet spojovaciucet = Session.Query<Ucet>().FirstOrDefault(x => x.Kod == kodu);

            if (spojovaciucet == null)
            {
                chyby = chyby + "Naní nastaven spojovací účet zápočtu";
                return false;
            }

            if (spojovaciucet.JeSaldokontni)
            {
                chyby = chyby + string.Format("Spojovací účet {0} nesmí být saldokontní", spojovaciucet.Kod);
                return false;
            }

            // A rate of 0 or 1 is treated as 1, so national-currency amounts pass through
            // unchanged.
            float kurz = 1;
            if (this.KurzMeny != 0 && this.KurzMeny != 1)
            {
                kurz = this.KurzMeny;
            }

            // Two header lines go on the linking account: entry 1 on the MD side takes receivable
            // rows and entry 2 on the Dal side takes the other rows. Each is deleted at the end if
            // no row joined it.
            UcetniZapis mdzpis = new UcetniZapis(DatovyProstor);

            mdzpis.Datum = datum;
            mdzpis.UcetniMesic = um;
            mdzpis.Zapis = 1;
            mdzpis.Radek = 0;
            mdzpis.Ucet = spojovaciucet;
            mdzpis.Strana = StranaObratuUctuEnum.MD;
            mdzpis.Mena = this.Mena;
            mdzpis.KurzMeny = kurz;

            UcetniZapisy.Add(mdzpis);

            UcetniZapis drzpis = new UcetniZapis(DatovyProstor);

            drzpis.Datum = datum;
            drzpis.UcetniMesic = um;
            drzpis.Zapis = 2;
            drzpis.Radek = 0;
            drzpis.Ucet = spojovaciucet;
            drzpis.Strana = StranaObratuUctuEnum.Dal;
            drzpis.Mena = this.Mena;
            drzpis.KurzMeny = kurz;

            UcetniZapisy.Add(drzpis);

            // Separate counters number the lines of entry 1 and entry 2, each starting from 1.
            int radek = 0;

            int drradek = 0;

            foreach (RadekZapoctu item in Radky.Where(x => x.Castka != 0))
            {
                decimal castkazheo = new decimal();

                // Converts to national currency at two decimals, e.g. 100 at rate 25.3 gives
                // 2530.00. Castka keeps the row's own amount.
                castkazheo = AXMath.Round((item.Castka) * Convert.ToDecimal(kurz), 2);

                Subjekt subjekt = null;
                subjekt = this.Subjekt;

                PolozkaSaldokonta polozkasalda = null;
                PohybSaldokonta pohybsaldokonta = null;
                decimal castkaSalda = new decimal();



                // A row without a ledger movement is reported and skipped, and ok stays false for
                // the rest of the run.
                if (item.PohybSaldokonta != null)
                {
                    pohybsaldokonta = item.PohybSaldokonta;
                    polozkasalda = item.PohybSaldokonta.PolozkaSalda;
                    castkaSalda = item.PohybSaldokonta.Castka;
                }
                else
                {
                    chyby = chyby + "Chybí položka saldokonta";
                    ok = false;
                    continue;
                }

                UcetniZapis item2 = new UcetniZapis(Session);

                // Receivable rows go on the Dal side under entry 1 and all other rows on the MD
                // side under entry 2, opposite to that entry's header line on the linking account.
                if (polozkasalda.JePohledavka)
                {
                    item2.Zapis = mdzpis.Zapis;
                    item2.Strana = StranaObratuUctuEnum.Dal;
                    radek++;
                    item2.Radek = radek;
                }
                else
                {
                    item2.Zapis = drzpis.Zapis;
                    item2.Strana = StranaObratuUctuEnum.MD;
                    drradek++;
                    item2.Radek = drradek;
                }

                item2.Datum = datum;
                item2.UcetniMesic = um;
                item2.Mena = this.Mena;
                item2.KurzMeny = kurz;

                item2.PohybSalda = pohybsaldokonta;
                item2.PolozkaSalda = polozkasalda;

                // The document's subject takes precedence; the ledger item's subject is used only
                // when the document has none.
                if (subjekt != null)
                {
                    item2.Subjekt = subjekt;
                }
                else if (item2.PolozkaSalda.Subjekt != null && item2.Subjekt == null)
                {
                    item2.Subjekt = item2.PolozkaSalda.Subjekt;
                }

                UcetniZapisy.Add(item2);

                item2.Ucet = polozkasalda.Ucet;
                item2.CastkaKC = castkazheo;
                item2.Castka = item.Castka;
                item2.CastkaSalda = castkaSalda;

                // Foreign-currency ledger items are passed to RozepisUhraduSalda after the entry
                // has its account and amounts.
                if (item2.PohybSalda.PolozkaSalda.Mena.JeNarodniMena == false)
                {
                    BLUcetnictvi.RozepisUhraduSalda(item2);
                }



            }

            // An empty header would leave a lone linking-account line with no matching rows, so it
            // is removed.
            if (radek==0)
            {
                mdzpis.Delete();
            }

            if (drradek == 0)
            {
                drzpis.Delete();
            }

            return ok;
        }
    }


    /// <summary>
    /// Validator for VzajemnyZapocet that reacts to its value-change and save events.
    /// </summary>
    [AXProxy(typeof(VzajemnyZapocet))]
    public class VzajemnyZapocetValidace : DokladValidace<VzajemnyZapocet>
    {
        public VzajemnyZapocetValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        public override void OnChanged(VzajemnyZapocet data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Keeps each row's ledger movement dated with the document; rows without a movement
            // are skipped.
            if (e.Reason == IAXObjectChangedReasonEnum.ValueChanged && data.IsDeleted == false && e.PropertyName == "Datum")
            {
                foreach (var item2 in data.Radky)
                {
                    if (item2.PohybSaldokonta != null)
                    { item2.PohybSaldokonta.Datum = data.Datum; }
                }
            }

            // A null PropertyName marks the whole-object save check. Totals are recomputed first
            // so the comparison uses the current rows.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSave && e.PropertyName == null)
            {
                data.PrepoctiDoklad();

                // Setting e.Error and returning rejects the save before any zero rows are removed.
                if (data.CastkaPohledavek != data.CastkaZavazku)
                { e.Error = "Nesouhlasí částky pohledávek a závazků"; return; }

                // The rows are copied to a list so that deleting does not alter the collection
                // being enumerated. Zero rows are already excluded from the totals, so removing
                // them leaves the totals unchanged.
                List<RadekZapoctu> radky = data.Radky.Where(x => x.Castka == 0).ToList();

                foreach (RadekZapoctu item in radky)
                {
                    item.Delete();
                }


            }

        }
    }
}
