/*
 * Builds a VAT check report that compares VAT records against the accounting ledger, in one of
 * three variants chosen from DejVarianty. Init adds an account filter and two month pickers, and
 * OdData and PoDatum read those pickers back. DejData turns the picked months into a VAT month
 * range and an accounting month range, then runs the chosen variant's queries and returns the list
 * the report binds to. The two dejPoznamku helpers run only while rows are being joined, to
 * explain entries that exist on one side only. DejObjektPopisu repeats the chosen filters in the
 * report header.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using DevExpress.XtraPrinting;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using System.Linq;
using Torravio.Framework.Application;
using MimeKit;
using System.Net.Mail;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Report form whose rows are built by DejData. The PolozkaSaldokonta type argument is not what
    /// the variants return.
    /// </summary>
    public class FormSestavaKontrolaZuctovaniDPH : FormSestavaTyp2<PolozkaSaldokonta>
    {
        /// <summary>
        /// Start-month picker. OdData casts its Data to DateTime, so it must hold a date before
        /// DejData runs.
        /// </summary>
        AXDateTimeDataField lookUpMesicRokDPHOd;
        /// <summary>
        /// End-month picker, read through PoDatum.
        /// </summary>
        AXDateTimeDataField lookUpMesicRokDPHDo;

        public FormSestavaKontrolaZuctovaniDPH(AXFormTask task = null)
            : base(task)
        {
        }
        /// <summary>
        /// Adds the filters after base.Init, so the base setup is in place before anything is added
        /// to it.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Lets the user narrow the report by account.
            Podminky.PridejPodminku<Ucet>("Ucet", "Ucet", "Účet", VariantaPodminkySestavyEnum.Where);

            // The "MMMM yyyy" mask shows only month and year. DejData uses only the Year and Month
            // of the value.
            lookUpMesicRokDPHOd = new AXDateTimeDataField(this,"mesicRok") {
                Caption = "Od měsíce",
                Enabled = true,
                Mask = "MMMM yyyy"        
            };
            // Both pickers default to the previous month, so a report opened without changes
            // covers a single month.
            lookUpMesicRokDPHOd.Data = DateTime.Now.AddMonths(-1);
            this.Add(lookUpMesicRokDPHOd);

            lookUpMesicRokDPHDo = new AXDateTimeDataField(this, "mesicRokDo")
            {
                Caption = "Po měsíc",
                Enabled = true,
                Mask = "MMMM yyyy"
            };
            lookUpMesicRokDPHDo.Data = DateTime.Now.AddMonths(-1);
            this.Add(lookUpMesicRokDPHDo);


        }
        /// <summary>
        /// Each string must match a case label in DejData exactly. If the two differ, DejData
        /// matches no case and returns null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "DPH povinnost", "DPH odpočet","Základ povinnost x Výnosy" };
        }

        public DateTime OdData => (DateTime)lookUpMesicRokDPHOd.Data;
        public DateTime PoDatum => (DateTime)lookUpMesicRokDPHDo.Data;

        /// <summary>
        /// Converts the picked months into two ranges. One is a range of VAT months within one
        /// calendar year. The other is a range of accounting month numbers within the accounting
        /// year of the start month.
        /// </summary>
        public override System.Collections.IList DejData()
        {

            // Stays null unless ZvolenaVarianta matches one of the case labels.
            System.Collections.IList zaDokladyDleUcto = null;

            // Finds the VAT month for the start picker's year and month. Its Rok and UcetniRok set
            // the year for every query below.
            MesicDPH mesicOd = DatovyProstor.Query<MesicDPH>().Where(x => x.Rok == OdData.Year && x.Mesic == OdData.Month).OrderByDescending(x => x.Mesic).FirstOrDefault();       

            int zaRok = mesicOd.Rok;

            int zaKalendarniMesicOd = mesicOd.Mesic;
            // Only the Mesic of the end VAT month is used. Its year is not read.
            MesicDPH mesicDo = DatovyProstor.Query<MesicDPH>().Where(x => x.Rok == PoDatum.Year && x.Mesic == PoDatum.Month).OrderByDescending(x => x.Mesic).FirstOrDefault();
            int zaKalendarniMesicDo = mesicDo.Mesic;

            // The first day of the start month. Both ends of the range use zaRok.
            DateTime odDne = new DateTime(zaRok, zaKalendarniMesicOd, 1);
            // Example: months 3 to 5. poDen is the 1st of month 5 plus one month, which is the 1st
            // of month 6, minus one day. That gives the last day of month 5.
            DateTime poDen = new DateTime(zaRok, zaKalendarniMesicDo, 1).AddMonths(1).AddDays(-1);

            // Takes the highest number among monthly-turnover accounting months whose period
            // contains odDne. The next line does the same for poDen.
            int ucetniMesicOd = DatovyProstor.Query<UcetniMesic>().Where(x => x.DatumOd <= odDne && x.DatumDo >= odDne && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).Max(x => x.Cislo);
            int ucetniMesicDo = DatovyProstor.Query<UcetniMesic>().Where(x => x.DatumOd <= poDen && x.DatumDo >= poDen && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).Max(x => x.Cislo);
             

            switch (ZvolenaVarianta)
            {
                case "DPH povinnost":
                    // Sums the output VAT in CZK per document and per output-VAT account, for
                    // approved rows in the VAT month range.
                    var zaDokladyDleDPHPovinnost = DataSpace.Query<RadekDPH>().Where(x => x.MesicDPH.Rok == zaRok && x.MesicDPH.Mesic >= zaKalendarniMesicOd && x.MesicDPH.Mesic <= zaKalendarniMesicDo && x.SkupinaDPH.JePovinnost == true && x.SkupinaDPH.UcetPovinnost != null && x.CekaNaSchvaleni==false)
                    .GroupBy(dan => new { DokladOid = dan.Doklad.Oid, ucetOid = dan.SkupinaDPH.UcetPovinnost.Oid })
                    .Select(gdan => new { dokladOid = gdan.Key.DokladOid, ucetOid = gdan.Key.ucetOid, dokladEvidence = gdan.Max(x => x.Doklad.ThisString), ucetEvidence = gdan.Max(x => x.SkupinaDPH.UcetPovinnost.Kod), danEvidence = gdan.Sum(x => x.DanPovinnostKC) });

                    // Lists every account used as an output-VAT account in any VAT group. The
                    // ledger query keeps only entries posted to these accounts.
                    List<int> uctyDPHPovinostZaDokladyDleDph = DataSpace.Query<SkupinaDPH>().Where(skupina => skupina.JePovinnost && skupina.UcetPovinnost != null).Select(skupina => skupina.UcetPovinnost.Oid).ToList();

                    // Sums the credit side (CastkaDAL) per document and account, for accounting
                    // months in range within the start month's accounting year.
                    var zaDokladyDleUctoDPHPovinnost = DataSpace.Query<UcetniZapis>().Where(
                        zapis => (zapis.UcetniMesic.Cislo >= ucetniMesicOd && zapis.UcetniMesic.Cislo <= ucetniMesicDo) && (zapis.UcetniMesic.UcetniRok == mesicOd.UcetniRok) && uctyDPHPovinostZaDokladyDleDph.Contains(zapis.Ucet.Oid)).
                        GroupBy(zapis => new { DokladOid = zapis.Doklad.Oid, ucetOid = zapis.Ucet.Oid }).
                        Select(gzapis => new { dokladOid = gzapis.Key.DokladOid, ucetOid = gzapis.Key.ucetOid, dokladUcto = gzapis.Max(x => x.Doklad.ThisString), ucetUcto = gzapis.Max(x => x.Ucet.Kod), danUcto = gzapis.Sum(x => x.CastkaDAL) });

                    // Joins the two sides on document and account. A dokladOid of 0, as set in the
                    // default objects, marks a side with no match. For such a row the helper looks
                    // up where the missing side's entry actually lies.
                    zaDokladyDleUcto = zaDokladyDleDPHPovinnost.ToList().FullOuterJoin(zaDokladyDleUctoDPHPovinnost.ToList(), dph => new { dph.dokladOid, dph.ucetOid }, ucto => new { ucto.dokladOid, ucto.ucetOid }, (dph, ucto, klic) => new { dokladEvidence = dph.dokladEvidence, ucetEvidence = dph.ucetEvidence, danEvidence = dph.danEvidence, dokladUcto = ucto.dokladUcto, ucetUcto = ucto.ucetUcto, danUcto = ucto.danUcto, poznamkaDPH = dph.dokladOid == 0 ? dejPoznamkuNenalezenDokladEvidence(ucto.dokladOid, ucto.ucetOid, true) : null, poznamkaUcto = ucto.dokladOid == 0 ? dejPoznamkuNenalezenUcetniDoklad(dph.dokladOid, dph.ucetOid, true) : null }, ucto => new { dokladOid = 0, ucetOid = 0, dokladEvidence = (string)null, ucetEvidence = (string)null, danEvidence = (decimal)0 }, dph => new { dokladOid = 0, ucetOid = 0, dokladUcto = (string)null, ucetUcto = (string)null, danUcto = (decimal)0 })
                        .ToList();
                    break;

                case "DPH odpočet":
                    // Same steps as the output-VAT variant, but uses the input-VAT account,
                    // DanOdpocetKC, and the debit side (CastkaMD).
                    var zaDokladyDleDPHOdpocet = DataSpace.Query<RadekDPH>().Where(x => x.MesicDPH.Rok == zaRok && x.MesicDPH.Mesic >= zaKalendarniMesicOd && x.MesicDPH.Mesic <= zaKalendarniMesicDo && x.SkupinaDPH.JeOdpocet == true && x.SkupinaDPH.UcetOdpocet != null && x.CekaNaSchvaleni == false)
                    .GroupBy(dan => new { DokladOid = dan.Doklad.Oid, ucetOid = dan.SkupinaDPH.UcetOdpocet.Oid })
                    .Select(gdan => new { dokladOid = gdan.Key.DokladOid, ucetOid = gdan.Key.ucetOid, dokladEvidence = gdan.Max(x => x.Doklad.ThisString), ucetEvidence = gdan.Max(x => x.SkupinaDPH.UcetOdpocet.Kod), danEvidence = gdan.Sum(x => x.DanOdpocetKC) });

                    List<int> uctyDPHpPovinostZaDokladyDleDphOdpocet = DataSpace.Query<SkupinaDPH>().Where(skupina => skupina.JeOdpocet && skupina.UcetOdpocet != null).Select(skupina => skupina.UcetOdpocet.Oid).ToList();

                    // Input VAT is posted on the debit side, so this sums CastkaMD, where the
                    // output-VAT variant sums CastkaDAL.
                    var zaDokladyDleUctoDPHOdpocet = DataSpace.Query<UcetniZapis>().Where(
                        zapis => (zapis.UcetniMesic.Cislo >= ucetniMesicOd && zapis.UcetniMesic.Cislo <= ucetniMesicDo) && (zapis.UcetniMesic.UcetniRok == mesicOd.UcetniRok) && uctyDPHpPovinostZaDokladyDleDphOdpocet.Contains(zapis.Ucet.Oid)).
                        GroupBy(zapis => new { DokladOid = zapis.Doklad.Oid, ucetOid = zapis.Ucet.Oid }).
                        Select(gzapis => new { dokladOid = gzapis.Key.DokladOid, ucetOid = gzapis.Key.ucetOid, dokladUcto = gzapis.Max(x => x.Doklad.ThisString), ucetUcto = gzapis.Max(x => x.Ucet.Kod), danUcto = gzapis.Sum(x => x.CastkaMD) });

                    // The defaults here are plain objects with "-" as the document text, where the
                    // output-VAT variant uses lambdas and null text.
                    zaDokladyDleUcto = zaDokladyDleDPHOdpocet.ToList().FullOuterJoin(zaDokladyDleUctoDPHOdpocet.ToList(), dph => new { dph.dokladOid, dph.ucetOid }, ucto => new { ucto.dokladOid, ucto.ucetOid }, (dph, ucto, klic) => new { dokladEvidence = dph.dokladEvidence, ucetEvidence = dph.ucetEvidence, danEvidence = dph.danEvidence, dokladUcto = ucto.dokladUcto, ucetUcto = ucto.ucetUcto, danUcto = ucto.danUcto, poznamkaDPH = dph.dokladOid == 0 ? dejPoznamkuNenalezenDokladEvidence(ucto.dokladOid, ucto.ucetOid, false) : null, poznamkaUcto = ucto.dokladOid == 0 ? dejPoznamkuNenalezenUcetniDoklad(dph.dokladOid, dph.ucetOid, false) : null }, new { dokladOid = 0, ucetOid = 0, dokladEvidence = "-", ucetEvidence = (string)null, danEvidence = (decimal)0 }, new { dokladOid = 0, ucetOid = 0, dokladUcto = "-", ucetUcto = (string)null, danUcto = (decimal)0 })
                        .ToList();
                    break;


                case "Základ povinnost x Výnosy":
                    // Sums the net revenue (credit minus debit) per document for accounts whose
                    // code starts with 601, 602, 604, 641 or 642.
                    var zaDokladyDleUctoVynosy =
                        from zapis in DataSpace.Query<UcetniZapis>()
                        where zapis.UcetniMesic.UcetniRok == mesicOd.UcetniRok && 
                              zapis.UcetniMesic.Cislo >= ucetniMesicOd && 
                              zapis.UcetniMesic.Cislo <= ucetniMesicDo && 
                              (zapis.Ucet.Kod.Substring(0, 3) == "601" ||
                               zapis.Ucet.Kod.Substring(0, 3) == "602" || 
                               zapis.Ucet.Kod.Substring(0, 3) == "604" ||
                               zapis.Ucet.Kod.Substring(0, 3) == "641" ||
                               zapis.Ucet.Kod.Substring(0, 3) == "642")

                        group zapis by new { DokladOid = zapis.Doklad.Oid } into gzapis
                        select new
                        {
                            dokladOid = gzapis.Key.DokladOid,
                            dokladKod = gzapis.Max(x => x.Doklad.ThisString),
                            datum = gzapis.Max(x => x.Doklad.Datum),
                            castkaUcto = gzapis.Sum(x => x.CastkaDAL - x.CastkaMD),
                            castkaDPH = 0.0m
                        };

                    // Copies the rows into mutable cursor objects, so the VAT bases can be added
                    // to them below.
                    List<CursorKontrolaDPHnaVynosy> kontrolaDPH = zaDokladyDleUctoVynosy.ToList().Select(x => new CursorKontrolaDPHnaVynosy()
                    {
                        dokladOid = x.dokladOid,
                        dokladKod = x.dokladKod,
                        datum = x.datum,
                        castkaUcto = x.castkaUcto,
                        castkaDPH = x.castkaDPH
                    }).ToList();

                    // Sums the tax base in CZK per document for VAT groups that are output-only,
                    // in the VAT month range. This query does not check CekaNaSchvaleni.
                    var zaDPHsDlePovinnosti =
                        from dph in DataSpace.Query<RadekDPH>()
                        where dph.MesicDPH.Rok == zaRok && 
                              dph.MesicDPH.Mesic >= zaKalendarniMesicOd && 
                              dph.MesicDPH.Mesic <= zaKalendarniMesicDo && 
                              dph.SkupinaDPH.JePovinnost == true && 
                              dph.SkupinaDPH.JeOdpocet == false 
                        group dph by new { DokladOid = dph.Doklad.Oid } into gdan
                        select new
                        {
                            dokladOid = gdan.Key.DokladOid,
                            dokladKod = gdan.Max(x => x.Doklad.ThisString),
                            datum = gdan.Max(x => x.Doklad.Datum),
                            castkaDPH = gdan.Sum(x => x.ZakladKC)
                        };

                    // Skips rows with document id 0.
                    var items = zaDPHsDlePovinnosti.ToList().Where(x => x.dokladOid != 0);

                    foreach (var item in items)
                    {
                        // This is a linear search, so the merge costs revenue rows times VAT rows.
                        var row = kontrolaDPH.FirstOrDefault(x => x.dokladOid == item.dokladOid);
                        // A document with a VAT base but no revenue entries gets its own row with
                        // castkaUcto 0.
                        if (row == null)
                        {
                            row = new CursorKontrolaDPHnaVynosy();
                            kontrolaDPH.Add(row);
                            row.dokladOid = item.dokladOid;
                            row.dokladKod = item.dokladKod;
                            row.datum = item.datum;
                            row.castkaDPH = 0.0M;
                            row.castkaUcto = 0.0M;
                        }
                        // Adds the VAT base, so a row shows revenue and base side by side.
                        row.castkaDPH = row.castkaDPH + item.castkaDPH;
                    }
                    zaDokladyDleUcto = kontrolaDPH;
                    break;
            }

            return zaDokladyDleUcto;
        }

        /// <summary>
        /// The month texts follow the current culture, the same as the picker mask.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { PovinnosteVariant = DejPopisCriteria(), PovinnostiOd = OdData.ToString("MMMM yyyy"), PovinnostiDo = PoDatum.ToString("MMMM yyyy") };
        }

        /// <summary>
        /// Returns the first ledger entry for the document and account, from any period, as "month,
        /// amount" text. Returns "Nenalezeno" if there is none.
        /// </summary>
        private string dejPoznamkuNenalezenUcetniDoklad(int dokladOid, int ucetOid, bool povinnost)
        {
            string vystup = "";
            
            // There is no period filter, so an entry in another month is reported where it was
            // found.
            var par = DataSpace.Query<UcetniZapis>().Where(x => x.Doklad.Oid == dokladOid && x.Ucet.Oid == ucetOid).FirstOrDefault();
            if (par != null)
            {
                vystup = string.Format("V měsíci {0}, částka {1:n2}", par.UcetniMesic, par.CastkaKC);
            }
            else
            {
                vystup = "Nenalezeno";
            }
            return vystup;
        }

        /// <summary>
        /// Looks up the first VAT row for the document on the given account. The flag chooses the
        /// output-VAT or the input-VAT account.
        /// </summary>
        private string dejPoznamkuNenalezenDokladEvidence(int dokladOid, int ucetOid, bool povinnost)
        {
            string vystup = "";
            RadekDPH dan;
            if (povinnost)
            {
                 dan = DataSpace.Query<RadekDPH>().Where(x => x.Doklad.Oid == dokladOid && x.SkupinaDPH.UcetPovinnost.Oid == ucetOid).FirstOrDefault();
            }
            else
            {
                dan = DataSpace.Query<RadekDPH>().Where(x => x.Doklad.Oid == dokladOid && x.SkupinaDPH.UcetOdpocet.Oid == ucetOid).FirstOrDefault();
            }
            if (dan != null)
            {
                // Shows the tax amount that matches the flag, so the note uses the same measure as
                // the joined column.
                vystup = string.Format("V měsíci {0}, částka {1:n2}", dan.MesicDPH, povinnost ? dan.DanPovinnostKC : dan.DanOdpocetKC);
            }
            else
            {
                vystup = "Nenalezeno";
            }
            return vystup;
        }



    }
}
