/*
 * Builds the data for the sickness benefit attachment variant of this report form. It reads the
 * newest payroll-report header, the chosen employee's average-earnings months, any months saved on
 * the selected benefit's attachments, the employee's open code 580 deduction and the employee's
 * record for the current month. From these it fills the form fields, the payment details and
 * MujZamestnanec. Income rows pass from the query through NormalizujPrijmyRozhodnehoObdobi and
 * UpravVylouceneDnyProNastup, are overridden or extended by the saved months, are normalized again
 * and are then summed. Every path ends by returning the listData member, which is replaced only
 * when the whole load succeeds.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;

using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;

using Alvilia.Aplikace.Forms;


using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : Forms.FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Returns the report rows. When the load stops early, or when another variant is chosen,
        /// listData is returned as it already stood, so the report keeps its previous rows.
        /// </summary>
        public override System.Collections.IList DejData()
        {
            // Only this exact variant text triggers the load. Any other variant skips straight to
            // the final return.
            if (ZvolenaVarianta == "Příloha k žádosti o nemocenskou dávku")
            {
                int cisloZamestnance;
                int nemocenskaOid;

                // The newest header by year and then month supplies the preparer, contact and
                // social security office details. With no header at all aktualni is null and these
                // fields are left as they are.
                HlavickaHlaseniMzdy aktualni = ((from x in ((AXSpace)DatovyProstor).Session.Query<HlavickaHlaseniMzdy>()
                                                 orderby x.Rok descending, x.Mesic descending
                                                 select x).ToList().Select(p => p)).FirstOrDefault();

                // The place and date of completion are always set, even when no employee can be
                // resolved later.
                VyplnenoKde.Data = MojeFirma.Company_City;
                VyplnenoDne.Data = DateTime.Today;
                if (aktualni != null)
                {
                    JmenoPracovnika.Data = aktualni.ZpracovalJmeno + " " + aktualni.ZpracovalPrijmeni;
                    Telefon.Data = aktualni.KontaktniTelefon;
                    MojeFirma.NazevCSSZ = aktualni.NazevOSSZ;
                    MojeFirma.CisloCSSZ = aktualni.KodOSSZ;
                    MojeFirma.Company_VS = aktualni.VariabilniSymbolSP;
                    Email.Data = aktualni.KontaktniEmail;
                }

                // A missing or non-numeric employee number shows a message and leaves listData
                // unchanged. The header-based fields above have already been filled by then.
                if (!Int32.TryParse(ZamestnanecCislo.Data?.ToString(), out cisloZamestnance))
                {
                    SupervisorCore.ShowDialogMessage("Není zadán zaměstnanec.");
                }
                else
                {
                    // Picks the employee's monthly averages from two year and month windows, rok1
                    // with mesicOd1 to mesicDo1 and rok2 with mesicOd2 to mesicDo2, so a reference
                    // period that crosses a year boundary is covered by the two windows.
                    IQueryable<ZamestnanecPrumeryNemoc> prumer = from x in ((AXSpace)DatovyProstor).Session.Query<ZamestnanecPrumeryNemoc>()
                                                                 where x.Zamestnanec.OsobniCislo == cisloZamestnance
                                                                   && ((x.Rok == rok1 && x.Mesic >= mesicOd1 && x.Mesic <= mesicDo1)
                                                                        || (x.Rok == rok2 && x.Mesic >= mesicOd2 && x.Mesic <= mesicDo2))
                                                                 select x;

                    IQueryable<ZapocitatelnyPrijem> prijmy = from p in prumer
                                                             select new ZapocitatelnyPrijem
                                                             {
                                                                 CisloZamestnance = p.Zamestnanec.OsobniCislo,
                                                                 Prijem = p.Castka,
                                                                 Dny = p.Dny,
                                                                 Mesic = p.Mesic,
                                                                 Rok = p.Rok,
                                                                 VylucneDny = (int)(DateTime.DaysInMonth(p.Rok, p.Mesic) - p.Dny),
                                                                 DatumNastupu = p.Zamestnanec.DatumNastupu
                                                             };
                    // The list is normalized first, and only then are excluded days adjusted for
                    // the start date. Both steps work on Prijmy, which later steps read and
                    // replace.
                    Prijmy = NormalizujPrijmyRozhodnehoObdobi(prijmy.ToList());
                    UpravVylouceneDnyProNastup(Prijmy);

                    // With no benefit selected, the Oid 0 is used for the query.
                    nemocenskaOid = VybranaDavkaOid ?? 0;
                    // Collects the reference-period items saved on every attachment of the
                    // selected benefit. The JeMesicVRozhodnemObdobi filter runs in memory after
                    // ToList, so only months inside the current period take part.
                    List<RozhodneObdobiPolozka> obdobi = ((from x in ((AXSpace)DatovyProstor).Session.Query<ZamestnanecNemocenska>()
                                                           where x.Oid == nemocenskaOid
                                                           from priloha in x.Prilohy
                                                           from p in priloha.RozhodneObdobi
                                                           select p).ToList()).Where(x => JeMesicVRozhodnemObdobi(x.Rok, x.Mesic)).ToList();

                    if (obdobi != null && obdobi.Count > 0)
                    {
                        foreach (ZapocitatelnyPrijem prijem in Prijmy)
                        {
                            // A saved item for the same year and month wins over the computed
                            // values. Its income and normalized excluded days replace those of the
                            // row.
                            RozhodneObdobiPolozka? puvodniPolozka = obdobi.FirstOrDefault(x => x.Rok == prijem.Rok && x.Mesic == prijem.Mesic);
                            if (puvodniPolozka != null)
                            {
                                prijem.Prijem = puvodniPolozka.Prijem;
                                prijem.VylucneDny = NormalizujVylouceneDny(puvodniPolozka.VylouceneDny);
                            }
                        }

                        // Months that exist only in the saved items borrow the employee number and
                        // start date from the first income row. With no rows they fall back to 0
                        // and DateTime.MinValue.
                        int cislo = Prijmy.FirstOrDefault()?.CisloZamestnance ?? 0;
                        DateTime datumNastupu = Prijmy.FirstOrDefault()?.DatumNastupu ?? DateTime.MinValue;

                        foreach (RozhodneObdobiPolozka obdobiPolozka in obdobi)
                        {
                            // Items with a zero or negative month or year are skipped. This also
                            // keeps DateTime.DaysInMonth from receiving a month it cannot accept.
                            if (!Prijmy.Any(p => p.Rok == obdobiPolozka.Rok && p.Mesic == obdobiPolozka.Mesic)
                                && obdobiPolozka.Mesic > 0
                                && obdobiPolozka.Rok > 0)
                            {
                                Prijmy.Add(new ZapocitatelnyPrijem
                                {
                                    Rok = obdobiPolozka.Rok,
                                    Mesic = obdobiPolozka.Mesic,
                                    Prijem = obdobiPolozka.Prijem,
                                    VylucneDny = NormalizujVylouceneDny(obdobiPolozka.VylouceneDny),
                                    Dny = DateTime.DaysInMonth(obdobiPolozka.Rok, obdobiPolozka.Mesic),
                                    CisloZamestnance = cislo,
                                    DatumNastupu = datumNastupu
                                });
                            }
                        }
                        // Normalizing again is needed because the added months may break the state
                        // the first normalization produced.
                        Prijmy = NormalizujPrijmyRozhodnehoObdobi(Prijmy);
                    }

                    // The totals are taken after all overrides and additions, so they match the
                    // rows shown in TabulkaPrijem.
                    SumaPrijmu = Prijmy.Sum(x => x.Prijem);
                    SumaVylucnychDnu = Prijmy.Sum(x => x.VylucneDny);


                    // Only deductions of wage kind 580 with no end date count. The value of their
                    // BU field is read as the bank account.
                    IQueryable<ZamestnanecSrazka> srazky = from x in ((AXSpace)DatovyProstor).Session.Query<ZamestnanecSrazka>()
                                                           where x.Zamestnanec.OsobniCislo == cisloZamestnance && x.DruhMzdy.Kod == "580" && x.DatumDo == null
                                                           select x;
                    // Takes the BU of the last deduction the query returns. A null BU gives a null
                    // string and leads to the payment-order branch.
                    string cislo580 = srazky.Select(p => p.BU).ToList().LastOrDefault()?.ToString();

                    string cisloUctu = string.Empty;
                    string kodbanky = string.Empty;
                    string sPredcislim = string.Empty;

                    if (cislo580 != null)
                    {
                        // The account text is split as prefix-number/bank. For example,
                        // "12-3456/7890" gives prefix "12", number "3456" and bank code "7890".
                        // Without a dash the prefix stays empty.
                        if (cislo580.Contains('-'))
                        {
                            sPredcislim = cislo580.Split('-')[0];
                            cisloUctu = cislo580.Split('-')[1];
                            MojePlatebniUdaje.PredcisliCZ = sPredcislim;
                        }
                        else
                        {
                            cisloUctu = cislo580;
                            MojePlatebniUdaje.PredcisliCZ = sPredcislim;
                        }

                        // The account number, bank code and account flag are set only when a slash
                        // is present. Otherwise only the prefix is stored.
                        string[] soucastiCisla = cisloUctu.Split('/');
                        if (soucastiCisla.Length > 1)
                        {
                            cisloUctu = soucastiCisla[0];
                            kodbanky = soucastiCisla[1];
                            MojePlatebniUdaje.CisloUctuCZ = cisloUctu;
                            MojePlatebniUdaje.KodBankyCZ = kodbanky;
                            MojePlatebniUdaje.NaUcetCZ = true;
                            // The edit controls are refreshed so they show the payment details
                            // just written.
                            Predcisli.Update();
                            CisloUctu.Update();
                            KodBanky.Update();
                            SpecifickySymbol.Update();
                            MojePlatebniUdaje.NaUcetCZ = true;
                        }
                    }
                    else
                    {
                        // With no open 580 deduction, payment by postal order is marked instead of
                        // a bank account.
                        MojePlatebniUdaje.Poukazkou = true;
                    }

                    // The table is refreshed explicitly after its data is replaced.
                    TabulkaPrijem.Data = Prijmy;
                    TabulkaPrijem.Update();

                    IQueryable<Zamestnanec> qZam = from x in ((AXSpace)DatovyProstor).Session.Query<Zamestnanec>()
                                                   where x.OsobniCislo == cisloZamestnance
                                                   select x;

                    // Pairs the employee with the month record for the employee's own AktualniRok
                    // and the form's AktualniMesic. Only the first joined row is used below.
                    var qZamMesic = from zm in ((AXSpace)DatovyProstor).Session.Query<ZamestnanecMesic>()
                                    join p in qZam on zm.Zamestnanec.Oid equals p.Oid
                                    where zm.Rok == p.AktualniRok && zm.Mesic == AktualniMesic
                                    select new
                                    {
                                        p,
                                        zm
                                    };

                    var iZamestnanec = (from p in qZamMesic
                                         select new
                                         {
                                             DruhDuchodu = p.p.DuchodDruh.Nazev,
                                             DruhDuchoduKod = p.p.DuchodDruh.Kod,
                                             DruhCinnosti = p.p.VydelecnaCinnost.Kod,
                                             PoradiCinnosti = p.p.PoradiCinnosti,
                                             ZamestnanOd = p.p.DatumNastupu,
                                             ZamestnanDo = p.p.DatumUkonceni,
                                             Jmeno = p.p.Osoba.Jmeno,
                                             Prijmeni = p.p.Osoba.Prijmeni,
                                             RodneCislo = p.p.Osoba.RodneCislo,
                                             EvCisloSpCizince = p.zm.EvCisloSPCizince,
                                             DatumNarozeni = p.p.Osoba.DatumNarozeni,
                                             DatumNastupu = p.p.DatumNastupu,
                                             DatumUkonceni = p.p.DatumUkonceni,
                                             Ulice = p.p.Osoba.SoukromaVazba.Sidlo.Ulice,
                                             Obec = p.p.Osoba.SoukromaVazba.Sidlo.Obec,
                                             PSC = p.p.Osoba.SoukromaVazba.Sidlo.PSC,
                                             CisloPopisne = p.p.Osoba.SoukromaVazba.Sidlo.CisloPopisne,
                                             CisloOrientacni = p.p.Osoba.SoukromaVazba.Sidlo.CisloOrientacni
                                         }).ToList().FirstOrDefault();

                    // Without a month record for the current month, the load stops here. The
                    // income table and payment details are already updated, but listData keeps its
                    // previous rows.
                    if (iZamestnanec == null)
                    {
                        SupervisorCore.ShowDialogMessage("Zaměstnanec nemá záznam za aktuální měsíc.");
                        return listData;
                    }

                    // The kind of work is derived from the activity code together with the order
                    // of the activity.
                    MujZamestnanec.DruhCinnosti = UrciDruhPracovniCinnosti(iZamestnanec.DruhCinnosti, iZamestnanec.PoradiCinnosti);
                    MujZamestnanec.ZamestnanOD = iZamestnanec.ZamestnanOd;
                    MujZamestnanec.ZamestnanDO = iZamestnanec.ZamestnanDo;
                    MujZamestnanec.C_Druh = iZamestnanec.DruhDuchodu;
                    MujZamestnanec.C_KodDuchodu = iZamestnanec.DruhDuchoduKod;
                    MujZamestnanec.Jmeno = iZamestnanec.Jmeno;
                    MujZamestnanec.Prijmeni = iZamestnanec.Prijmeni;
                    MujZamestnanec.Prijmy = Prijmy;
                    MujZamestnanec.RC = iZamestnanec.RodneCislo;
                    MujZamestnanec.EvCisloSpCizince = iZamestnanec.EvCisloSpCizince;
                    MujZamestnanec.DatumNarozeni = iZamestnanec.DatumNarozeni;
                    // An empty birth date leaves the report date empty.
                    MujZamestnanec.DatumNarozeniProReport = MujZamestnanec.DatumNarozeni?.ToShortDateString();
                    MujZamestnanec.DatumNastupu = iZamestnanec.DatumNastupu;
                    MujZamestnanec.DatumUkonceni = iZamestnanec.DatumUkonceni;

                    string ulice = string.Empty;
                    string cPop = string.Empty;
                    string cOr = string.Empty;
                    // The street field is split into the street name, the house number and the
                    // orientation number. These go both to the employee object and to the postal
                    // order fields.
                    DejUliciACislaAdresy(iZamestnanec.Ulice, iZamestnanec.CisloPopisne, iZamestnanec.CisloOrientacni, out ulice, out cPop, out cOr);
                    MujZamestnanec.Ulice = ulice;
                    MujZamestnanec.Obec = iZamestnanec.Obec;
                    MujZamestnanec.PSC = iZamestnanec.PSC;

                    // The postal order address mirrors the employee's private address.
                    UlicePoukazky.Data = ulice;
                    ObecPoukazky.Data = iZamestnanec.Obec;
                    PSCPoukazky.Data = iZamestnanec.PSC;

                    MujZamestnanec.CisloPopisne = cPop;
                    MujZamestnanec.CisloOrientacni = cOr;

                    CisloDomuPoukazky.Data = cPop;
                    CisloOrientacniPoukazky.Data = cOr;

                    // The report gets a single row, the employee object that was just filled,
                    // which also carries the income rows.
                    listData = new List<Pracovnik> { MujZamestnanec };
                }
            }

            // This return serves the successful load, a different variant and an unparsable
            // employee number alike.
            return listData;
        }
    }
}
