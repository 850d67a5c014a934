/*
 * Represents an asset change document and turns its change rows into accounting entries.
 * ZuctujDoklad is the posting entry point. It deletes the document's existing entries, then calls
 * ZuctujRadky to build one MD and Dal entry pair per qualifying row, then calls
 * PrepoctiModryUcetniZapis, and finally stores the outcome in JeZuctovan. NastavUcetniDoklad
 * separately uses the same rows to decide whether the document is an accounting document. For each
 * side, the account comes from the row's change kind: either an account from the asset card or,
 * when that is missing, a code derived from the asset's main account code.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The posting methods read only the rows in Radky and the document date; header fields such as
    /// MajetekZ, MajetekNa, CastkaZmeny and DatumZmeny are not used there.
    /// </summary>
    [DataInfo("Změna majetku")]
    [Zkratka("ZM")]
    public class ZmenaMajetku : Doklad
    {
        /// <summary>
        /// Backing field for JeDrobny; the DruhMajetkuNazev alias reads the same flag.
        /// </summary>
        private bool _JeDrobny;
        [AXBindable("Drobný majetek?")]
        public bool JeDrobny { get { return GetMemberValue(nameof(JeDrobny), ref _JeDrobny); } set { SetMemberValue(nameof(JeDrobny), value, ref _JeDrobny); } }

        /// <summary>
        /// Computed by the persistent alias from JeDrobny: true yields 'Drobný', false yields
        /// 'Dlouhodobý'; it has no setter or backing field.
        /// </summary>
        [AXBindable("Druh majetku název")]
        [PersistentAlias("Iif(JeDrobny,'Drobný','Dlouhodobý')")]
        public string DruhMajetkuNazev { get { return AXEvaluateAlias<string>(nameof(DruhMajetkuNazev), true, false); } }

        /// <summary>
        /// DruhDokladu selects the captions returned by MajetekZLabel and MajetekNaLabel.
        /// </summary>
        private DruhZmenovehoDokladuMajetkuEnum _DruhDokladu;
        [AXBindable("Druh dokladu")]
        public DruhZmenovehoDokladuMajetkuEnum DruhDokladu { get { return GetMemberValue(nameof(DruhDokladu), ref _DruhDokladu); } set { SetMemberValue(nameof(DruhDokladu), value, ref _DruhDokladu); } }

        private Majetek _MajetekZ;
        [AXBindable("MajetekZ")]
        public Majetek MajetekZ { get { return GetMemberValue(nameof(MajetekZ), ref _MajetekZ); } set { SetMemberValue(nameof(MajetekZ), value, ref _MajetekZ); } }

        private Majetek _MajetekNa;
        [AXBindable("MajetekNa")]
        public Majetek MajetekNa { get { return GetMemberValue(nameof(MajetekNa), ref _MajetekNa); } set { SetMemberValue(nameof(MajetekNa), value, ref _MajetekNa); } }

        private decimal _CastkaZmeny;
        [AXBindable("Částka změny")]
        public decimal CastkaZmeny { get { return GetMemberValue(nameof(CastkaZmeny), ref _CastkaZmeny); } set { SetMemberValue(nameof(CastkaZmeny), value, ref _CastkaZmeny); } }

        private DateTime? _DatumZmeny;
        [AXBindable("Datum změny")]
        public DateTime? DatumZmeny { get { return GetMemberValue(nameof(DatumZmeny), ref _DatumZmeny); } set { SetMemberValue(nameof(DatumZmeny), value, ref _DatumZmeny); } }

        [AXBindable("MajetekZ label")]
        [NonPersistent()]
        public string MajetekZLabel
        {
            // Not stored; it is recomputed on each read from DruhDokladu, and any kind other than
            // the three listed returns an empty string.
            get
            {
                string LabelText = "";
                switch (DruhDokladu)
                {
                    case DruhZmenovehoDokladuMajetkuEnum.Zařazení:
                        LabelText = "Zařadit majetek";
                        break;
                    case DruhZmenovehoDokladuMajetkuEnum.Technické_zhodnocení:
                        LabelText = "Zhodnotit majetek";
                        break;
                    case DruhZmenovehoDokladuMajetkuEnum.Oddělení:
                        LabelText = "Z majetku";
                        break;
                    default:
                        break;
                }
                return LabelText;
            }
        }

        [AXBindable("MajetekNa label")]
        [NonPersistent()]
        public string MajetekNaLabel
        {
            get
            {
                string LabelText = "";

                // Only Oddělení gets a caption for the target asset; every other kind returns an
                // empty string.
                if (DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Oddělení)
                {
                    LabelText = "Na majetek";
                }

                return LabelText;
            }
        }

        /// <summary>
        /// Document-level key; posting builds clearing items from each row's own KlicSalda instead.
        /// </summary>
        [AXBindable("Klíč saldokonta")]
        public string KlicSalda { get { return GetMemberValue(nameof(KlicSalda), ref _KlicSalda); } set { SetMemberValue(nameof(KlicSalda), value, ref _KlicSalda); } }
        private string _KlicSalda;

        /// <summary>
        /// Change rows; NastavUcetniDoklad and ZuctujRadky decide what to post from this collection
        /// alone.
        /// </summary>
        [Association("ZM-RadkyZM")]
        [AXBindable("Řádky"), PevnaVazba]
        public XPCollection<RadekZmenaMajetku> Radky { get { return GetCollection<RadekZmenaMajetku>(nameof(Radky)); } }

        public ZmenaMajetku(Session session) : base(session) { }

        /// <summary>
        /// JeUcetniDoklad becomes true when at least one row has a change kind not flagged
        /// Neuctovat and a long-term asset. When no row qualifies it becomes false, and DUUP and
        /// JeZuctovan keep their values. ZuctujRadky applies its own filter, based on JeDrobny and
        /// JeUcetniZmena.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = Radky.Any(x => x.DruhZmeny != null && !x.DruhZmeny.Neuctovat && x.Majetek != null && x.Majetek.JeDlouhodoby);

            if (JeUcetniDoklad)
            {
                DUUP = Datum;

                // JeZuctovan here follows only the count of entries: zero entries gives false, one
                // or more gives true.
                if (UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                }
                else
                {
                    JeZuctovan = true;
                }
            }
        }

        /// <summary>
        /// Returns true when every qualifying row was posted; chyby receives the collected
        /// messages.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            // PotlacitDoplneniUcetnichZapisu is raised while the entries are rebuilt, and its
            // earlier value is put back before returning, so the caller's setting is kept.
            bool puvPotlac = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            bool OK = true;
            // Existing entries are deleted first, so rerunning the posting does not leave the old
            // set alongside the new one.
            Session.Delete(UcetniZapisy);

            OK = ZuctujRadky(ref chyby);

            // Runs whether or not the rows posted successfully, so it also sees a partial set of
            // entries.
            PrepoctiModryUcetniZapis();

            // A single failing row leaves the document marked as not posted.
            JeZuctovan = OK;
            PotlacitDoplneniUcetnichZapisu = puvPotlac;
            return OK;
        }

        /// <summary>
        /// Builds an entry pair for each row whose change kind is marked JeUcetniZmena and not
        /// Neuctovat and whose asset is not flagged JeDrobny. The two entries of a pair share a
        /// Zapis number, with Radek 0 on the MD side and Radek 1 on the Dal side. This method
        /// deletes nothing itself; ZuctujDoklad clears the old entries before calling it.
        /// </summary>
        public bool ZuctujRadky(ref string chyby)
        {
            chyby = "";
            bool OK = true;
            // Every entry uses the currency stored under Mena.OidNarodniMeny with exchange rate 1.
            var menaCZK = Session.GetObjectByKey<Mena>(Alvilia.Aplikace.Mena.OidNarodniMeny);

            // Picks the accounting month whose range contains the document date, comparing dates
            // only; if no month matches, UcetniMm is null and the entries get no month.
            var UcetniMm = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date).FirstOrDefault();

            // Pair counter: the first posted row gets 1, the second gets 2, and so on.
            int iZapis = 0;

            // An exception inside the loop becomes a message in chyby instead of propagating to
            // the caller.
            try
            {
                foreach (var radekZmenaMajetku in Radky.Where(x => x.DruhZmeny != null && !x.DruhZmeny.Neuctovat && x.Majetek != null && !x.Majetek.JeDrobny && x.DruhZmeny.JeUcetniZmena))
                {
                    // Every derived account code below is built from Ucet.Kod, so a missing main
                    // account stops the loop at this row; entries added for earlier rows stay in
                    // UcetniZapisy.
                    if (radekZmenaMajetku.Majetek.Ucet == null)
                    {
                        chyby += "Pro majetek " + radekZmenaMajetku.Majetek.ThisString + " nezadán účet na kartě" + Environment.NewLine;
                        OK = false;
                        break;
                    }

                    Ucet ucetMD = null;

                    // For each kind, the account set on the asset card is used when present;
                    // otherwise a derived code or the change kind's UcetMD is used, and kinds
                    // without their own branch use UcetMD directly.
                    if (radekZmenaMajetku.DruhZmeny.ModifikaceMD == ModifikaceUctuMajetekEnum.Účet_majetku)
                    {
                        ucetMD = radekZmenaMajetku.Majetek.Ucet;
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceMD == ModifikaceUctuMajetekEnum.Účet_pořízení)
                    {
                        if (radekZmenaMajetku.Majetek.UcetPorizeni != null)
                        {
                            ucetMD = radekZmenaMajetku.Majetek.UcetPorizeni;
                        }
                        else
                        {
                            // Example: main code 013100 starts with 01 and gives 041000; with
                            // DoplnitAnalytikuKUctuPorizeni the first three characters are kept
                            // and the rest of the main code appended, giving 041100. Codes not
                            // starting with 01 start from 042000.
                            string kodUctu = "042000";
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Substring(0, 2) == "01")
                            {
                                kodUctu = "041000";
                            }
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Length >= 6 && Nastaveni.DoplnitAnalytikuKUctuPorizeni)
                            {
                                kodUctu = kodUctu.Substring(0, 3) + radekZmenaMajetku.Majetek.Ucet.Kod.Substring(3);
                            }

                            // Lookup by exact code; if no account has that code, the result is
                            // null and the row fails with the MD error below.
                            ucetMD = DatovyProstor.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctu);
                        }
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceMD == ModifikaceUctuMajetekEnum.Účet_opravky)
                    {
                        if (radekZmenaMajetku.Majetek.UcetOpravky != null)
                        {
                            ucetMD = radekZmenaMajetku.Majetek.UcetOpravky;
                        }
                        else
                        {
                            // The prefix replaces the first two characters of a main code of six
                            // or more characters, so 013100 becomes 073100 and 022400 becomes
                            // 082400; shorter codes leave just 07 or 08. Unlike the acquisition
                            // branch, no setting is consulted here.
                            string kodUctu = "08";
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Substring(0, 2) == "01")
                            {
                                kodUctu = "07";
                            }
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Length >= 6)
                            {
                                kodUctu = kodUctu + radekZmenaMajetku.Majetek.Ucet.Kod.Substring(2);
                            }

                            ucetMD = DatovyProstor.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctu);
                        }
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceMD == ModifikaceUctuMajetekEnum.Účet_odpisy)
                    {
                        if (radekZmenaMajetku.Majetek.UcetOdpisy != null)
                        {
                            ucetMD = radekZmenaMajetku.Majetek.UcetOdpisy;
                        }
                        else
                        {
                            // Without an asset-specific account, the change kind's UcetMD is used.
                            ucetMD = radekZmenaMajetku.DruhZmeny.UcetMD;
                        }
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceMD == ModifikaceUctuMajetekEnum.Účet_prodej)
                    {
                        if (radekZmenaMajetku.Majetek.UcetProdej != null)
                        {
                            ucetMD = radekZmenaMajetku.Majetek.UcetProdej;
                        }
                        else
                        {
                            ucetMD = radekZmenaMajetku.DruhZmeny.UcetMD;
                        }
                    }
                    else
                    {
                        ucetMD = radekZmenaMajetku.DruhZmeny.UcetMD;
                    }

                    PolozkaSaldokonta ucSaldokontoMD = null;
                    // A missing MD account ends the loop at this row with a message.
                    if (ucetMD == null)
                    {
                        chyby += "Pro majetek " + radekZmenaMajetku.Majetek + " a druh změny" + radekZmenaMajetku.DruhZmeny + " nelze stanovit účet MD" + Environment.NewLine;
                        OK = false;
                        break;
                    }
                    else if (ucetMD.JeSaldokontni && !string.IsNullOrWhiteSpace(radekZmenaMajetku.KlicSalda))
                    {
                        // Example: account 321000 with row key ' A7 ' gives item code J321000-A7.
                        string PolozkaKod = "J" + ucetMD.Kod + "-" + radekZmenaMajetku.KlicSalda?.Trim();
                        // This document's entries are searched first, so rows sharing an account
                        // and key reuse an item created earlier in the same run.
                        ucSaldokontoMD = UcetniZapisy.FirstOrDefault(x => x.PolozkaSalda != null && x.PolozkaSalda.Polozka == PolozkaKod)?.PolozkaSalda;
                        if (ucSaldokontoMD == null)
                        {
                            ucSaldokontoMD = Session.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Polozka == PolozkaKod);
                        }
                        if (ucSaldokontoMD == null)//pokud to neni ani v zapisech ani v databazi, tak zalozit
                        {
                            ucSaldokontoMD = new PolozkaSaldokonta(Session) { Polozka = PolozkaKod, Ucet = ucetMD, Druh = DruhPolozkySaldaEnum.Jiné_saldokonto, Text = radekZmenaMajetku.Majetek?.Cislo };
                        }
                    }

                    StranaObratuUctuEnum smer1 = StranaObratuUctuEnum.MD;
                    iZapis++;

                    // The MD entry is added to UcetniZapisy before the Dal account is resolved.
                    var zapis = new UcetniZapis(Session)
                    {
                        Zapis = iZapis,
                        Radek = 0,
                        Datum = Datum,
                        Mena = menaCZK,
                        KurzMeny = 1,
                        UcetniMesic = UcetniMm,
                        Ucet = ucetMD,
                        Strana = smer1,
                    };
                    // Result accounts take Stredisko, Cinnost and Zakazka from the row and Stroj
                    // from the asset; other accounts leave these fields unset.
                    if (ucetMD.JeVysledkovy)
                    {
                        zapis.Stredisko = radekZmenaMajetku.Stredisko;
                        zapis.Cinnost = radekZmenaMajetku.Cinnost;
                        zapis.Zakazka = radekZmenaMajetku.Zakazka;
                        zapis.Stroj = radekZmenaMajetku.Majetek.Stroj;
                    }
                    // For a clearing account whose row has no key, the item assigned here is null.
                    if (ucetMD.JeSaldokontni)
                    {
                        zapis.PolozkaSalda = ucSaldokontoMD;
                    }
                    zapis.Poznamka = radekZmenaMajetku.Majetek.Cislo + " " + radekZmenaMajetku.Majetek.Nazev;

                    UcetniZapisy.Add(zapis);

                    Ucet ucetDal = null;

                    // The Dal side has fewer branches than MD: Účet_odpisy and Účet_prodej have
                    // none here and, like any other kind, use the change kind's UcetDal.
                    if (radekZmenaMajetku.DruhZmeny.ModifikaceDal == ModifikaceUctuMajetekEnum.Účet_majetku)
                    {
                        ucetDal = radekZmenaMajetku.Majetek.Ucet;
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceDal == ModifikaceUctuMajetekEnum.Účet_pořízení)
                    {
                        if (radekZmenaMajetku.Majetek.UcetPorizeni != null)
                        {
                            ucetDal = radekZmenaMajetku.Majetek.UcetPorizeni;
                        }
                        else
                        {
                            // Same derivation as on the MD side: main code 013100 yields 041000,
                            // or 041100 with DoplnitAnalytikuKUctuPorizeni.
                            string kodUctu = "042000";
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Substring(0, 2) == "01")
                            {
                                kodUctu = "041000";
                            }
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Length >= 6 && Nastaveni.DoplnitAnalytikuKUctuPorizeni)
                            {
                                kodUctu = kodUctu.Substring(0, 3) + radekZmenaMajetku.Majetek.Ucet.Kod.Substring(3);
                            }

                            ucetDal = DatovyProstor.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctu);
                        }
                    }
                    else if (radekZmenaMajetku.DruhZmeny.ModifikaceDal == ModifikaceUctuMajetekEnum.Účet_opravky)
                    {
                        if (radekZmenaMajetku.Majetek.UcetOpravky != null)
                        {
                            ucetDal = radekZmenaMajetku.Majetek.UcetOpravky;
                        }
                        else
                        {
                            // Same derivation as on the MD side, e.g. 022400 becomes 082400.
                            string kodUctu = "08";
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Substring(0, 2) == "01")
                            {
                                kodUctu = "07";
                            }
                            if (radekZmenaMajetku.Majetek.Ucet.Kod.Length >= 6)
                            {
                                kodUctu = kodUctu + radekZmenaMajetku.Majetek.Ucet.Kod.Substring(2);
                            }

                            ucetDal = DatovyProstor.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctu);
                        }
                    }
                    else
                    {
                        ucetDal = radekZmenaMajetku.DruhZmeny.UcetDal;
                    }

                    PolozkaSaldokonta ucSaldokontoDAL = null;
                    // A missing Dal account ends the loop here, after this row's MD entry has
                    // already been added.
                    if (ucetDal == null)
                    {
                        chyby += "Pro majetek " + radekZmenaMajetku.Majetek + " a druh změny" + radekZmenaMajetku.DruhZmeny + " nelze stanovit účet Dal" + Environment.NewLine;
                        OK = false;
                        break;
                    }
                    else if (ucetDal.JeSaldokontni && !string.IsNullOrWhiteSpace(radekZmenaMajetku.KlicSalda))
                    {
                        // Same code scheme and search order as for MD; when both sides share an
                        // account and key, the item just attached to the MD entry is found in
                        // UcetniZapisy and reused.
                        string PolozkaKod = "J" + ucetDal.Kod + "-" + radekZmenaMajetku.KlicSalda?.Trim();
                        ucSaldokontoDAL = UcetniZapisy.FirstOrDefault(x => x.PolozkaSalda != null && x.PolozkaSalda.Polozka == PolozkaKod)?.PolozkaSalda;
                        if (ucSaldokontoDAL == null)
                        {
                            ucSaldokontoDAL = Session.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Polozka == PolozkaKod);
                        }
                        if (ucSaldokontoDAL == null)//pokud to neni ani v zapisech ani v databazi, tak zalozit
                        {
                            ucSaldokontoDAL = new PolozkaSaldokonta(Session) { Polozka = PolozkaKod, Ucet = ucetDal, Druh = DruhPolozkySaldaEnum.Jiné_saldokonto, Text = radekZmenaMajetku.Majetek?.Cislo };
                        }
                    }

                    StranaObratuUctuEnum smer2 = StranaObratuUctuEnum.Dal;

                    // Shares the Zapis number of the MD entry, distinguished by Radek 1.
                    var zapis2 = new UcetniZapis(Session)
                    {
                        Zapis = iZapis,
                        Radek = 1,
                        Datum = Datum,
                        Mena = menaCZK,
                        KurzMeny = 1,
                        UcetniMesic = UcetniMm,
                        Ucet = ucetDal,
                        Strana = smer2,
                    };
                    if (ucetDal.JeVysledkovy)
                    {
                        zapis2.Stredisko = radekZmenaMajetku.Stredisko;
                        zapis2.Cinnost = radekZmenaMajetku.Cinnost;
                        zapis2.Zakazka = radekZmenaMajetku.Zakazka;
                        zapis2.Stroj = radekZmenaMajetku.Majetek.Stroj;
                    }
                    if (ucetDal.JeSaldokontni)
                    {
                        zapis2.PolozkaSalda = ucSaldokontoDAL;
                    }
                    UcetniZapisy.Add(zapis2);

                    // With KurzMeny 1, Castka and CastkaKC both take the row's amount unchanged.
                    zapis2.Castka = radekZmenaMajetku.Castka;
                    zapis2.CastkaKC = radekZmenaMajetku.Castka;
                    zapis2.Poznamka = radekZmenaMajetku.Majetek.Cislo + " " + radekZmenaMajetku.Majetek.Nazev;
                }
            }
            catch (Exception e)
            {
                // An unexpected exception adds its message to chyby and sets OK to false.
                chyby += "Neočekávaná chyba - " + e.Message + Environment.NewLine;
                OK = false;
            }

            // True only when the loop finished without a break or exception, which includes the
            // case where no row qualified.
            return OK;
        }
    }
}
