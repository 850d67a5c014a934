/*
 * Builds payroll documents from earlier data, as part of the validation class for MzdovyDoklad.
 * NactiZakladniMzduPodleVP only forwards to its cumulative variant. NactiRZD takes closed records
 * of the previous year and adds one group per employee to the document, each holding a negated
 * amount on the form row with wage kind 508. Failures come back as text in the ref parameter chyba
 * rather than as exceptions. Nested classes hold data for days of the attendance sheet.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {
        public virtual void NactiZakladniMzduPodleVP(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
        {
            // Passes chyba by reference so the callee's error text reaches this method's caller.
            NactiZakladniMzduPodleVPKumulovane(doklad, zamestnanec, ref chyba);
        }

        public virtual void NactiRZD(MzdovyDoklad doklad, ref string chyba)
        {
            // A read-only data space stops the method before any query runs or any group is added.
            if (doklad.DatovyProstor.ReadOnly)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }

            var formular = doklad.Session.Query<MzdovyFormular>()
                .Where(x => x.Kod == "OPD")
                .FirstOrDefault();

            if (formular == null)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }

            // Every group gets this form, so without a 508 row the amounts would have no row to
            // land on.
            if (!formular.Radky.Where(x => x.DruhMzdy != null && x.DruhMzdy.Kod == "508").Any())
            {
                chyba = "Na formuláři nenalezen řádek s DM=508";
                return;
            }

            // Only records for the year before the document's year whose RZD_uzavreno flag is true
            // qualify.
            var ZamestnanciRokMinuly = doklad.Session.Query<ZamestnanecRok>()
                .Where(x => x.Rok == doklad.Rok - 1 && x.RZD_uzavreno == true);

            // Change events stay paused while groups are added; the early returns above exit
            // before this point.
            doklad.Skupiny.SuspendChangedEvents();
            // The threshold is checked in memory after ToList. Example: 30 + 25 = 55 qualifies,
            // while 30 + 10 = 40 is skipped.
            foreach (var item in ZamestnanciRokMinuly.ToList().Where(x => x.RZD_preplateknedoplatek + x.RZD_kompenzacezvyhodneni >= 50))
            {
                var nSkupina = new SkupinaMzdovehoDokladu(doklad.Session);
                doklad.Skupiny.Add(nSkupina);
                nSkupina.Zamestnanec = item.Zamestnanec;
                nSkupina.Formular = formular;
                var radek = nSkupina.Radky
                    .FirstOrDefault(x => x.RadekFormulare.DruhMzdy != null
                        && x.RadekFormulare.DruhMzdy.Kod == "508");
                // If the new group has no 508 row, the group stays on the document with no amount
                // set.
                if (radek != null)
                {
                    // Stores the negated sum, so 30 + 25 gives -55.
                    radek.Castka = -item.RZD_preplateknedoplatek - item.RZD_kompenzacezvyhodneni;
                }
            }

            SupervisorCore.HideWaitForm();
            doklad.Skupiny.ResumeChangedEvents();
        }

        /// <summary>Rest of a day of the attendance sheet; the members it shares with MzdovyDokladValidace.VPKumulovane.cs stand there.</summary>
        public partial class DenSichtovnice
        {
            public ZamestnanecDovolena Dovolena { get; set; }
            public PracovniSmena Smena { get; set; }
            public VykazPrace VP { get; set; }
            public List<PohybPrace> Pohybyprace { get; set; }
            public string chyba { get; set; }
        }

        /// <summary>Rest of a detail of a day of the attendance sheet; the members it shares with MzdovyDokladValidace.VPKumulovane.cs stand there.</summary>
        public partial class DenSichtovniceDetail
        {
            public decimal Dny2 { get; set; }
            public decimal Dny6 { get; set; }
            public decimal Dny7 { get; set; }
            public decimal Dny8 { get; set; }
            public decimal hodiny2 { get; set; }
            public decimal mnozstvi { get; set; }
            public decimal mnozstvi3 { get; set; }
            public decimal mnozstvi4 { get; set; }
            public decimal mnozstvi5 { get; set; }
            public decimal mnozstvi6 { get; set; }
            public decimal mnozstvi7 { get; set; }
            public decimal mnozstvi8 { get; set; }
        }

        /// <summary>
        /// Explicit values, with 9 after 1, keep the stored numbers fixed if members are reordered.
        /// </summary>
        public enum TypSmenyZakladniDokladEnum
        {
            PracovniDen = 0,
            Svatek = 1,
            Volno = 9
        }
    }
}
