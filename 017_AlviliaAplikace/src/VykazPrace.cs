/*
 * A work report document (VykazPrace) holds one employee or subcontractor, and totals and averages
 * over its PohybyPrace rows. Each persisted alias has a getter that computes the same value in
 * memory. Posting runs in this order: ZuctujDoklad uses NastavUcetniDoklad to decide whether the
 * report is an accounting document. It then deletes the old ledger entries and rebuilds them
 * through ZuctujPraci, then ZuctujStroje, with automatic entry completion suppressed. On failure
 * it deletes the entries it made. Both builders follow the same pattern: one credit header per
 * grouping key and one debit line per source row, posted to a fixed pair of accounts looked up by
 * code.
 */
using Torravio.Framework;
using Torravio.Model;
using Torravio.WMS;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;


namespace Alvilia.Aplikace
{
    [DataInfo("Výkaz práce")]
    [Zkratka("PA")]
    public class VykazPrace(Session session) : Doklad(session)
    {
        /// <summary>
        /// True when a StatniSvatek exists with the same Datum as this document.
        /// </summary>
        [AXBindable("Je svátek")]
        [PersistentAlias("[<StatniSvatek>][Datum=^.Datum].Exists()")]
        public bool JeSvatek
        {
            get { return this.AXEvaluateAliasCached(nameof(JeSvatek), false); }
        }

        private string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        private Zamestnanec _Zamestnanec;
        [AXBindable("Zamestnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue(ref _Zamestnanec); }
            set { SetMemberValue(value, ref _Zamestnanec); }
        }

        /// <summary>
        /// Takes the latest arrival record that day (Max of Cas), so a second arrival replaces the
        /// first.
        /// </summary>
        [AXBindable("Bouda zacatek")]
        [PersistentAlias($"[<ZaznamDochazky>][Kdo.Oid == ^.Zamestnanec.Uzivatel.Oid and getdate(Cas) = ^.Datum and JePrichod].max(Cas)")]
        public DateTime? BoudaZacatek
        {
            // Returns null when the employee or the employee's user is null, as the alias does.
            get
            {
                var uzivatel = Zamestnanec?.Uzivatel;
                if (uzivatel == null) return null;
                return Session.Query<ZaznamDochazky>().Where(x => x.Kdo.Oid == uzivatel.Oid && x.Cas.Date == Datum && x.JePrichod).Max(x => (DateTime?)x.Cas);
            }
        }

        /// <summary>
        /// Latest departure of the employee's user on Datum, or null if there is none or no user is
        /// set.
        /// </summary>
        [AXBindable("Bouda konec")]
        [PersistentAlias($"[<ZaznamDochazky>][Kdo.Oid == ^.Zamestnanec.Uzivatel.Oid and getdate(Cas) = ^.Datum and JeOdchod].max(Cas)")]
        public DateTime? BoudaKonec
        {
            get
            {
                var uzivatel = Zamestnanec?.Uzivatel;
                if (uzivatel == null) return null;
                return Session.Query<ZaznamDochazky>().Where(x => x.Kdo.Oid == uzivatel.Oid && x.Cas.Date == Datum && x.JeOdchod).Max(x => (DateTime?)x.Cas);
            }
        }

        private Subdodavatel _Subdodavatel;
        [AXBindable("Subdodavatel")]
        public Subdodavatel Subdodavatel
        {
            get { return GetMemberValue(ref _Subdodavatel); }
            set { SetMemberValue(value, ref _Subdodavatel); }
        }

        private PolozkaPrace _Prace;
        [AXBindable("Prácee")]
        public PolozkaPrace Prace
        {
            get { return GetMemberValue(ref _Prace); }
            set { SetMemberValue(value, ref _Prace); }
        }

        private double _Dny;
        [AXBindable("Dny")]
        public double Dny
        {
            get { return GetMemberValue(ref _Dny); }
            set { SetMemberValue(value, ref _Dny); }
        }

        private double _Hodin;
        [AXBindable("Hodin")]
        public double Hodin
        {
            get { return GetMemberValue(ref _Hodin); }
            set { SetMemberValue(value, ref _Hodin); }
        }

        [AXBindable("Hodin celkem", "n2")]
        [PersistentAlias("PohybyPrace[].Sum(Hodin)")]
        public double HodinCelkemDoklad
        {
            // Sums every row, including rows without an employee, unlike PrumerHodin.
            get { return PohybyPrace.Sum(x => x.Hodin); }
        }

        [AXBindable("Hodin průměr", "n1")]
        [PersistentAlias("PohybyPrace[Zamestnanec is not null and Hodin > 0].Avg(Hodin)")]
        public double PrumerHodin
        {
            // Without DefaultIfEmpty, Average would throw on an empty sequence; with it, no
            // qualifying rows gives 0. For example, employee rows with 8, 0 and 6 hours give (8 +
            // 6) / 2 = 7, because the zero row is excluded.
            get { return PohybyPrace.Where(x => x.Zamestnanec != null && x.Hodin > 0).Select(x => x.Hodin).DefaultIfEmpty().Average(); }
        }


        private int _Poradi;
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue(ref _Poradi); }
            set { SetMemberValue(value, ref _Poradi); }
        }

        [AXBindable("Typ úkolu")]
        public TypUkolu TypUkolu
        {
            // Stored through the named-member overload, with no backing field.
            get { return GetMemberValue<TypUkolu>(nameof(TypUkolu)); }
            set { SetMemberValue(value, nameof(TypUkolu)); }
        }

        private double _FakturovatJakoViceprace;
        [AXBindable("FakturovatJakoViceprace")]
        public double FakturovatJakoViceprace
        {
            get { return GetMemberValue(ref _FakturovatJakoViceprace); }
            set { SetMemberValue(value, ref _FakturovatJakoViceprace); }
        }

        public override string DejDlouhyPopis()
        {
            // A null employee or subcontractor concatenates as an empty string, so only the one
            // that is set shows after the dash.
            return ThisString + " - " + Zamestnanec?.ThisString + Subdodavatel?.ThisString;
        }

        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            if (detailni)
            {
                var pp = this.PohybyPrace;
                // Union drops duplicates, so repeated texts or notes across rows are listed once.
                return base.DejObjektyKlicovychSlov(detailni).Union([Zamestnanec]).Union(pp.Select(x => x.Text)).Union(pp.Select(x => x.Poznamka)).ToList();
            }
            return base.DejObjektyKlicovychSlov(detailni);
        }

        private bool _JeVnitroFaktura;
        [AXBindable("Vnitrofaktura?")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool JeVnitroFaktura
        {
            get { return GetMemberValue(ref _JeVnitroFaktura); }
            set { SetMemberValue(value, ref _JeVnitroFaktura); }
        }

        /// <summary>
        /// Only an internal invoice with at least one work row is an accounting document. When it
        /// is, DUUP follows Datum and JeZuctovan reflects whether any ledger entries exist. For a
        /// non-accounting report, JeZuctovan and DUUP are left unchanged.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = false;

            if (JeVnitroFaktura && PohybyPrace.Any())
            {
                JeUcetniDoklad = true;
            }

            if (JeUcetniDoklad)
            {
                DUUP = Datum;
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
        /// Returns false with a message when the report is not an accounting document even after
        /// NastavUcetniDoklad. The result of the base call is not used; the outcome depends only on
        /// the two builders.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            chyby = "";
            bool vrat = true;

            if (!JeUcetniDoklad)
            {
                NastavUcetniDoklad();
            }
            if (JeUcetniDoklad)
            {
                base.ZuctujDoklad(ref chyby);

                // The old flag value is kept so it can be restored after the rebuild, whatever the
                // result.
                var potlacit = PotlacitDoplneniUcetnichZapisu;
                PotlacitDoplneniUcetnichZapisu = true;

                // Old entries are removed first, so repeated posting does not stack entries.
                Session.Delete(UcetniZapisy);

                // Compound &= evaluates the right-hand side, so ZuctujStroje still runs when
                // ZuctujPraci failed.
                vrat &= ZuctujPraci(ref chyby);
                vrat &= ZuctujStroje(ref chyby);

                PrepoctiModryUcetniZapis(-1);

                JeZuctovan = vrat;
                PotlacitDoplneniUcetnichZapisu = potlacit;

                if (!vrat)
                {
                    Session.Delete(UcetniZapisy);
                }
            }
            else
            {
                vrat = false;
                chyby = $"Není účetní doklad {Environment.NewLine}";
            }

            return vrat;
        }

        /// <summary>
        /// Posts labour cost (CastkaNaklad) as credit headers on one account and debit lines on
        /// another. It returns false only when the document's accounting month or either account is
        /// missing. A row whose own date has no month is skipped, and its date is appended to
        /// chyby.
        /// </summary>
        public bool ZuctujPraci(ref string chyby)
        {
            bool dohromady = false;
            bool vrat = true;

            // Only monthly-turnover periods count. The period must contain the document's Datum,
            // compared by date only.
            UcetniMesic ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
            if (ucetniMesic == null)
            {
                chyby += $"Nenalezeno účetní období pro datum {Datum}";
                return false;
            }

            var mena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            // New headers get entry numbers after the highest existing one. For example, with none
            // present, the first new header is Zapis 1 and the next is Zapis 2.
            int maxZapis = UcetniZapisy.Max(x => (int?)x.Zapis) ?? 0;

            Ucet ucetModry = Session.Query<Ucet>().Where(x => x.Kod == "699100").FirstOrDefault();
            Ucet ucetFialovy = Session.Query<Ucet>().Where(x => x.Kod == "599100").FirstOrDefault();

            if (ucetModry == null)
            {
                chyby = $"Nenalezen účet 699100";
                return false;
            }

            if (ucetFialovy == null)
            {
                chyby = $"Nenalezen účet 599100";
                return false;
            }

            int radek = 0;

            // Rows with neither an employee nor a subcontractor, or with zero cost, produce no
            // entries. Ordering by date keeps header numbers ascending by day.
            foreach (var pohyb in PohybyPrace.Where(x => (x.Zamestnanec != null || x.Subdodavatel != null) && x.CastkaNaklad != 0).OrderBy(x => x.Datum))
            {
                var stranaModra = StranaObratuUctuEnum.Dal;
                var stranaFialova = StranaObratuUctuEnum.MD;

                Subjekt subjektModry = null;
                // The employee takes precedence. A subcontractor's Subjekt is used only when no
                // employee is set.
                if (pohyb.Zamestnanec != null)
                {
                    subjektModry = pohyb.Zamestnanec.Osoba;
                }
                else if (pohyb.Subdodavatel?.Subjekt != null)
                {
                    subjektModry = pohyb.Subdodavatel.Subjekt;
                }

                Stredisko strediskoModre = null;
                if (pohyb.Zamestnanec?.Stredisko != null)
                {
                    strediskoModre = pohyb.Zamestnanec.Stredisko;
                }
                else if (pohyb.Subdodavatel?.Stredisko != null)
                {
                    strediskoModre = pohyb.Subdodavatel.Stredisko;
                }

                Cinnost cinnostModry = null;
                Zakazka zakazkaModra = null;
                Stroj strojModry = null;

                // The period is queried again only when a row falls outside the current one, so
                // rows in the same month share one lookup.
                if (ucetniMesic == null || (pohyb.Datum.Date < ucetniMesic.DatumOd.Date || pohyb.Datum.Date > ucetniMesic.DatumDo.Date))
                {
                    ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= pohyb.Datum.Date && x.DatumDo.Date >= pohyb.Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
                }
                if (ucetniMesic == null)
                {
                    chyby += $"Nenalezeno účetní období pro datum {pohyb.Datum.Date}";
                    continue;
                }

                var ucetniDatum = pohyb.Datum.Date;
                if (dohromady)
                {
                    if (DatumDo != null) ucetniDatum = DatumDo.Value.Date;
                }

                // The header is reused when account, side, Stredisko and date all match. Subjekt
                // is not part of the key, so a reused header keeps the Subjekt of the row that
                // created it.
                var modry = UcetniZapisy.Where(x => x.Ucet == ucetModry && x.Strana == stranaModra
               && x.Stredisko == strediskoModre && x.Datum == ucetniDatum).FirstOrDefault();

                if (modry == null)
                {
                    maxZapis += 1;

                    modry = new(Session);
                    modry.Zapis = maxZapis;
                    // The header is line 0 and its debit lines count up from 1, each taking the
                    // next number after the highest line already under its header. For example,
                    // rows on 1 May, 2 May and 1 May again give lines 1, 1 and 2.
                    modry.Radek = 0;
                    modry.Datum = ucetniDatum;
                    modry.Mena = mena;
                    modry.KurzMeny = 1;
                    modry.UcetniMesic = ucetniMesic;

                    modry.Ucet = ucetModry;
                    modry.Strana = stranaModra;
                    modry.Subjekt = subjektModry;
                    modry.Stredisko = strediskoModre;
                    modry.Cinnost = cinnostModry;
                    modry.Zakazka = zakazkaModra;
                    modry.Stroj = strojModry;

                    UcetniZapisy.Add(modry);
                    radek = 0;
                }
                var fialovy = new UcetniZapis(Session);

                fialovy.Zapis = modry.Zapis;
                fialovy.UcetniMesic = modry.UcetniMesic;
                // Taken from the lines already under this header rather than from the local
                // counter, so a reused header continues its own numbering.
                radek = (UcetniZapisy.Where(x => x.Zapis == modry.Zapis).Max(x => (int?)x.Radek) ?? 0) + 1;
                fialovy.Radek = radek;
                fialovy.Datum = modry.Datum;
                fialovy.Mena = mena;
                fialovy.KurzMeny = 1;
                fialovy.UcetniMesic = ucetniMesic;

                fialovy.Ucet = ucetFialovy;
                fialovy.Strana = stranaFialova;

                UcetniZapisy.Add(fialovy);

                Subjekt subjektFialovy = null;
                Stredisko strediskoFialove = null;
                Cinnost cinnostFialova = null;
                Zakazka zakazkaFialova = null;
                Stroj strojFialovy = null;


                // Debit lines carry the document's Subjekt and the row's Zakazka. Stredisko comes
                // from the Zakazka when one is set, otherwise from the row.
                subjektFialovy = this.Subjekt;
                zakazkaFialova = pohyb.Zakazka;
                if (zakazkaFialova != null)
                {
                    strediskoFialove = zakazkaFialova.Stredisko;
                }
                else
                {
                    strediskoFialove = pohyb.Stredisko;
                }

                fialovy.Subjekt = subjektFialovy;
                fialovy.Stredisko = strediskoFialove;
                fialovy.Cinnost = cinnostFialova;
                fialovy.Zakazka = zakazkaFialova;
                fialovy.Stroj = strojFialovy;

                // Added to a newly created entry, so each debit line holds exactly one row's cost.
                fialovy.CastkaKC += pohyb.CastkaNaklad;
                fialovy.Castka += pohyb.CastkaNaklad;
            }

            return vrat;
        }

        /// <summary>
        /// Posts machine cost (CastkaNakladStroj) the same way as ZuctujPraci, but to a second
        /// account pair. Headers are grouped by machine as well as by Stredisko and date. When no
        /// row has a machine and non-zero cost, it returns true without querying anything.
        /// </summary>
        public bool ZuctujStroje(ref string chyby)
        {
            bool vrat = true;

            if (PohybyPrace.Where(x => x.Stroj != null && x.CastkaNakladStroj != 0).Any())
            {
                bool dohromady = false;

                UcetniMesic ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
                if (ucetniMesic == null)
                {
                    chyby += $"Nenalezeno účetní období pro datum {Datum}";
                    return false;
                }

                var mena = Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                int maxZapis = UcetniZapisy.Max(x => (int?)x.Zapis) ?? 0;

                Ucet ucetModry = Session.Query<Ucet>().Where(x => x.Kod == "699200").FirstOrDefault();
                Ucet ucetFialovy = Session.Query<Ucet>().Where(x => x.Kod == "599200").FirstOrDefault();

                if (ucetModry == null)
                {
                    chyby = $"Nenalezen účet 699200";
                    return false;
                }

                if (ucetFialovy == null)
                {
                    chyby = $"Nenalezen účet 599200";
                    return false;
                }

                int radek = 0;
                foreach (var pohyb in PohybyPrace.Where(x => x.Stroj != null && x.CastkaNakladStroj != 0).OrderBy(x => x.Datum))
                {
                    var stranaModra = StranaObratuUctuEnum.Dal;
                    var stranaFialova = StranaObratuUctuEnum.MD;

                    Subjekt subjektModry = null;
                    Stredisko strediskoModre = null;
                    Cinnost cinnostModry = null;
                    Zakazka zakazkaModra = null;
                    // Header Subjekt stays null here, and Stredisko comes from the machine itself,
                    // not from an employee or subcontractor.
                    var strojModry = pohyb.Stroj;

                    strediskoModre = pohyb.Stroj.Stredisko;

                    if (ucetniMesic == null || (pohyb.Datum.Date < ucetniMesic.DatumOd.Date || pohyb.Datum.Date > ucetniMesic.DatumDo.Date))
                    {
                        ucetniMesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= pohyb.Datum.Date && x.DatumDo.Date >= pohyb.Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
                    }
                    if (ucetniMesic == null)
                    {
                        // Rows whose date falls in no monthly-turnover period are skipped, and
                        // nothing is added to chyby.
                        continue;
                    }

                    var ucetniDatum = pohyb.Datum;
                    if (dohromady)
                    {
                        if (DatumDo != null) ucetniDatum = DatumDo.Value;
                    }

                    // Including Stroj in the match gives each machine its own header, even when
                    // two machines share a Stredisko and date.
                    var modry = UcetniZapisy.Where(x => x.Ucet == ucetModry && x.Strana == stranaModra
                   && x.Stredisko == strediskoModre && x.Stroj == strojModry && x.Datum == ucetniDatum).FirstOrDefault();

                    if (modry == null)
                    {
                        maxZapis += 1;

                        modry = new(Session);
                        modry.Zapis = maxZapis;
                        modry.Radek = 0;
                        modry.Datum = ucetniDatum;
                        modry.Mena = mena;
                        modry.KurzMeny = 1;
                        modry.UcetniMesic = ucetniMesic;

                        modry.Ucet = ucetModry;
                        modry.Strana = stranaModra;
                        modry.Subjekt = subjektModry;
                        modry.Stredisko = strediskoModre;
                        modry.Cinnost = cinnostModry;
                        modry.Zakazka = zakazkaModra;
                        modry.Stroj = strojModry;

                        UcetniZapisy.Add(modry);
                        radek = 0;
                    }
                    var fialovy = new UcetniZapis(Session);

                    fialovy.Zapis = modry.Zapis;
                    fialovy.UcetniMesic = modry.UcetniMesic;
                    radek = (UcetniZapisy.Where(x => x.Zapis == modry.Zapis).Max(x => (int?)x.Radek) ?? 0) + 1;
                    fialovy.Radek = radek;
                    fialovy.Datum = modry.Datum;
                    fialovy.Mena = mena;
                    fialovy.KurzMeny = 1;
                    fialovy.UcetniMesic = ucetniMesic;

                    fialovy.Ucet = ucetFialovy;
                    fialovy.Strana = stranaFialova;

                    UcetniZapisy.Add(fialovy);

                    Subjekt subjektFialovy = null;
                    Stredisko strediskoFialove = null;
                    Cinnost cinnostFialova = null;
                    Zakazka zakazkaFialova = null;
                    Stroj strojFialovy = null;


                    subjektFialovy = this.Subjekt;
                    zakazkaFialova = pohyb.Zakazka;
                    if (zakazkaFialova != null)
                    {
                        strediskoFialove = zakazkaFialova.Stredisko;
                    }
                    else
                    {
                        strediskoFialove = pohyb.Stredisko;
                    }

                    fialovy.Subjekt = subjektFialovy;
                    fialovy.Stredisko = strediskoFialove;
                    fialovy.Cinnost = cinnostFialova;
                    fialovy.Zakazka = zakazkaFialova;
                    fialovy.Stroj = strojFialovy;

                    // Each debit line carries the row's Zakazka and the document's Subjekt, but
                    // its Stroj stays null; the machine appears only on the credit header.
                    fialovy.CastkaKC += pohyb.CastkaNakladStroj;
                    fialovy.Castka += pohyb.CastkaNakladStroj;
                }

            }

            return vrat;
        }
    }
}
