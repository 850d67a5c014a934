/*
 * Closing accounting document whose revaluation rows (PreceneniSalda) are turned into accounting
 * entries. ZuctujDoklad handles only the revaluation kind. It suppresses automatic entry
 * completion, deletes the existing entries and calls ZuctujRadkyPreceneni. That method checks its
 * preconditions, then builds one collective loss entry and one collective gain entry, plus one
 * counter entry for each nonzero row amount. Afterwards the posted flag is set from the combined
 * result, and the suppression flag is restored.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using System.Data;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Uzávěrkový účetní doklad")]
    [Zkratka("UZ")]
    public class UzaverkovyUcetniDoklad : Doklad
    {
        private DruhyUzaverkovychDokladuEnum _Druh;
        [AXBindable("Druh")]
        public DruhyUzaverkovychDokladuEnum Druh
        {
            get => GetMemberValue<DruhyUzaverkovychDokladuEnum>(nameof(Druh), ref _Druh);
            set => SetMemberValue(nameof(Druh), value, ref _Druh);
        }

        private UcetniMesic _UcetniMesic;
        [AXBindable("Účetní měsíc")]
        public UcetniMesic UcetniMesic
        {
            get => GetMemberValue(nameof(UcetniMesic), ref _UcetniMesic);
            set => SetMemberValue(nameof(UcetniMesic), value, ref _UcetniMesic);
        }

        /// <summary>
        /// Rows of this document through the "UZ-Radky" association; ZuctujRadkyPreceneni walks
        /// them in collection order.
        /// </summary>
        [Association("UZ-Radky"), AXBindable("Přecenění položek"), PevnaVazba]
        public XPCollection<RadekPreceneniSalda> PreceneniSalda
        {
            get
            {
                return GetCollection<RadekPreceneniSalda>(nameof(PreceneniSalda));
            }
        }

        public UzaverkovyUcetniDoklad(Session session) : base(session)
        {

        }

        /// <summary>
        /// Any Druh other than the revaluation kind returns true without touching entries or
        /// JeZuctovan.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            bool ok = true;

            if (Druh == DruhyUzaverkovychDokladuEnum.Přecenění_pohledávek_závazků)
            {
                // The previous suppression setting is saved here and written back at the end, so
                // the caller's value survives posting.
                bool potlacit = PotlacitDoplneniUcetnichZapisu;
                PotlacitDoplneniUcetnichZapisu = true;
                // The error text is reset before posting, so messages from an earlier run do not
                // carry over.
                chyby = "";
                // Existing entries are deleted first, so posting again rebuilds them instead of
                // adding duplicates.
                Session.Delete(UcetniZapisy);
                ok &= ZuctujRadkyPreceneni(ref chyby);
                PrepoctiModryUcetniZapis();
                JeZuctovan = ok;
                PotlacitDoplneniUcetnichZapisu = potlacit;
            }

            return ok;
        }

        /// <summary>
        /// Returns false with a message in chyby when the date, accounting month or accounts are
        /// not usable. Otherwise it appends entries to UcetniZapisy, and returns false only if an
        /// exception is caught.
        /// </summary>
        public bool ZuctujRadkyPreceneni(ref string chyby)
        {
            bool ok = true;

            // Any date up to 1 January 1900, such as an unset DateTime.MinValue, is rejected
            // before any query runs.
            if (Datum <= new DateTime(1900, 1, 1))
            {
                chyby += $"Chybné datum operace {Datum}";
                return false;
            }

            // Picks the first month of type MěsíčníObrat whose date range covers the document's
            // date, comparing dates only. It also stores that month on the document, and every
            // entry below is dated to its DatumDo.
            UcetniMesic = new XPQuery<UcetniMesic>(Session).Where(x => x.DatumOd.Date <= Datum.Date && x.DatumDo.Date >= Datum.Date
            && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();

            if (this.UcetniMesic == null)
            {
                chyby += $"Nenalezen účetní měsíc";
                return false;
            }

            // Currency loaded by Mena.OidNarodniMeny; every entry below uses it with rate 1.
            Mena eurMena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            // An empty or whitespace setting falls back to a fixed account code.
            var kodSpojovacikoUctu = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuZapocty;
            if(string.IsNullOrWhiteSpace(kodSpojovacikoUctu))
            {
                kodSpojovacikoUctu = "395000";
            }

            // The account must exist and must not be saldokontní, or posting stops with a message.
            var spojovaciUcet = new XPQuery<Ucet>(Session).FirstOrDefault(x => x.Kod == kodSpojovacikoUctu);
            if (spojovaciUcet == null)
            {
                chyby += $"Naní nastaven spojovací účet zápočtu";
                return false;

            }
            if (spojovaciUcet.JeSaldokontni)
            {
                chyby += $"Spojovací účet {spojovaciUcet.Kod} nesmí být saldokontní";
                return false;
            }

            try
            {
                var dataSpace = DatovyProstor;
                // A missing gain or loss account replaces chyby rather than appending to it.
                Ucet kurzovyZisk = Ucet.DejUcetPodleKodu(SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZisky, dataSpace);
                if (kurzovyZisk == null)
                {
                    chyby = "Účet pro kurzové zisky nenalezen v osnově";
                    return false;
                }

                Ucet kurzovaZtrata = Ucet.DejUcetPodleKodu(SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZtraty, dataSpace);
                if (kurzovaZtrata == null)
                {
                    chyby = "Účet pro kurzové ztráty nenalezen v osnově";
                    return false;
                }

                var uzaverkovyDoklad = this;

                int radek = 1;
                int radekPridavatJakoD = 1;
                UcetniZapis pridatZapisJakoD = null;
                UcetniZapis pridatZapisJakoM = null;
                foreach (var radek1 in PreceneniSalda)
                {

                    if( radek1.DouctovatDal != 0)
                    {
                        // The MD-side collective entry on the loss account is created lazily,
                        // once, when the first nonzero Dal amount appears. No amount is set on it
                        // here.
                        if (pridatZapisJakoD == null)
                        {
                            pridatZapisJakoD = new UcetniZapis(dataSpace);
                            uzaverkovyDoklad.UcetniZapisy.Add(pridatZapisJakoD);
                            pridatZapisJakoD.Zapis = 0;
                            pridatZapisJakoD.UcetniMesic = this.UcetniMesic;
                            pridatZapisJakoD.Datum = this.UcetniMesic.DatumDo;
                            pridatZapisJakoD.Mena = eurMena;
                            pridatZapisJakoD.Radek = 0;
                            pridatZapisJakoD.KurzMeny = 1;
                            pridatZapisJakoD.Ucet = kurzovaZtrata;
                            pridatZapisJakoD.Strana = StranaObratuUctuEnum.MD;

                        }
                        // Counter entry on the Dal side, booked to the account of the row's saldo
                        // item, or to null when the row has no item.
                        UcetniZapis zapisJakoMAL = new UcetniZapis(dataSpace);
                        zapisJakoMAL.Strana = StranaObratuUctuEnum.Dal;
                        zapisJakoMAL.Zapis = 0;
                        zapisJakoMAL.UcetniMesic = this.UcetniMesic;
                        zapisJakoMAL.Datum = this.UcetniMesic.DatumDo;
                        zapisJakoMAL.Mena = eurMena;
                        zapisJakoMAL.KurzMeny = 1;
                        uzaverkovyDoklad.UcetniZapisy.Add(zapisJakoMAL);
                        zapisJakoMAL.Radek = radek;
                        radek++;
                        zapisJakoMAL.PolozkaSalda = radek1.PolozkaSalda;
                        zapisJakoMAL.Ucet = radek1.PolozkaSalda?.Ucet;
                        zapisJakoMAL.Castka = radek1.DouctovatDal;
                        // Both amounts get the same value, consistent with rate 1 in the national
                        // currency.
                        zapisJakoMAL.CastkaKC = radek1.DouctovatDal;                                               
                        // The note records the old and new rates taken from the row.
                        zapisJakoMAL.Poznamka = $"Z kurzu {radek1.Kurz_puvodni} na kurz {radek1.Kurz_novy}";

                    }

                    if(radek1.DouctovatMD != 0)
                    {
                        // The Dal-side collective entry on the gain account is created once, when
                        // the first nonzero MD amount appears. It is entry group 1, separate from
                        // the loss side's group 0.
                        if (pridatZapisJakoM == null)
                        {
                            pridatZapisJakoM = new UcetniZapis(dataSpace);
                            uzaverkovyDoklad.UcetniZapisy.Add(pridatZapisJakoM);
                            pridatZapisJakoM.Zapis = 1;
                            pridatZapisJakoM.UcetniMesic = this.UcetniMesic;
                            pridatZapisJakoM.Datum = this.UcetniMesic.DatumDo;
                            pridatZapisJakoM.Mena = eurMena;
                            pridatZapisJakoM.Radek = 0;
                            pridatZapisJakoM.KurzMeny = 1;
                            pridatZapisJakoM.Ucet = kurzovyZisk;
                            pridatZapisJakoM.Strana = StranaObratuUctuEnum.Dal;

                        }

                        // Counter entry on the MD side, in entry group 1, numbered by its own
                        // counter.
                        UcetniZapis zapisJakoDAL = new UcetniZapis(dataSpace);
                        zapisJakoDAL.Strana = StranaObratuUctuEnum.MD;
                        zapisJakoDAL.Zapis = 1;
                        zapisJakoDAL.UcetniMesic = this.UcetniMesic;
                        zapisJakoDAL.Datum = this.UcetniMesic.DatumDo;
                        zapisJakoDAL.Mena = eurMena;
                        zapisJakoDAL.KurzMeny = 1;
                        uzaverkovyDoklad.UcetniZapisy.Add(zapisJakoDAL);
                        zapisJakoDAL.Radek = radekPridavatJakoD;
                        radekPridavatJakoD++;
                        zapisJakoDAL.PolozkaSalda = radek1.PolozkaSalda;
                        zapisJakoDAL.Ucet = radek1.PolozkaSalda?.Ucet;
                        zapisJakoDAL.Castka = radek1.DouctovatMD;
                        zapisJakoDAL.CastkaKC = radek1.DouctovatMD;                                                
                        zapisJakoDAL.Poznamka = $"Z kurzu {radek1.Kurz_puvodni} na kurz {radek1.Kurz_novy}";
                    }

                }

                if (radek == 0)
                {
                    pridatZapisJakoD.Delete();
                }

                if (radekPridavatJakoD == 0)
                {
                    pridatZapisJakoM.Delete();
                }
            }
            catch (Exception ex)
            {
                // Appends the full exception text and returns false. Entries added before the
                // failure stay in the collection.
                chyby += $"Neočkávané chyby při zpracování{Environment.NewLine}{ex}";
                ok = false;
            }


            return ok;
        }
    }


    /// <summary>
    /// Validation proxy for the closing document; its change handler only delegates to the base
    /// class.
    /// </summary>
    [AXProxy(typeof(UzaverkovyUcetniDoklad))]
    public class UzaverkovyUcetniDokladValidace : DokladValidace<UzaverkovyUcetniDoklad>
    {
        public UzaverkovyUcetniDokladValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(UzaverkovyUcetniDoklad data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
        }

    }
}
