/*
 * A data rule for VAT summary reports with the same structure as the VAT return rule. When a new
 * report is created, it takes the period type and the next period from the newest stored report.
 * Its header data is copied from that report or, if there is none, from the newest VAT return.
 * Failing both, it comes from the program's firm. While the report is unsaved, a change of Obdobi
 * or TypObdobi recomputes the month range and the version. Validation refuses a zero period or
 * year.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
#line 1 "SHDPHValiadce.adc1"
    [AXProxy(typeof(SouhrnneHlaseniDPH))]
    public class SHDPHValiadce : AXDataRule<SouhrnneHlaseniDPH>
    {
        public SHDPHValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        public override void OnChanged(SouhrnneHlaseniDPH data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Runs once, for a newly created unsaved report.
            if (e.Reason == IAXObjectChangedReasonEnum.Created && data.IsNew)
            {
#line 231 "SHDPHValiadce.adc1"
                data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
                data.FormaHlaseni = FormaSHPHEnum.Řádné;
                data.TypObdobi = TypObdobíDHEnum.Měsíční;
                data.DatumSestaveni = DateTime.Today;
                var hu = data.HlavickoveUdaje;
                HlavickoveUdajeProFU phu = null;
                // The newest report is chosen by year, then starting month, then highest version.
                var pr = data.Session.Query<SouhrnneHlaseniDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                if (pr != null)
                {
                    // Unlike the VAT return, the period type is inherited, so a quarterly series
                    // stays quarterly. Obdobi then advances within that type.
                    data.TypObdobi = pr.TypObdobi;
                    // Ending in month 12 starts Obdobi 1 of the next year. For example, a
                    // quarterly report with Obdobi 4 has MesicDo 12.
                    if (pr.MesicDo == 12)
                    {
                        data.Rok = pr.Rok + 1;
                        data.Obdobi = 1;
                    }
                    else
                    {
                        data.Rok = pr.Rok;
                        data.Obdobi = pr.Obdobi + 1;
                    }
                    phu = pr.HlavickoveUdaje;
                }
                else
                {
                    // With no earlier report, the header comes from the newest VAT return, if one
                    // exists. pr2 may be null, and so may its header.
                    var pr2 = data.Session.Query<PriznaniKDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                    phu = pr2?.HlavickoveUdaje;
                }
                // phu is null when neither source supplied a header. EkonomickaCinnost is not
                // among the copied fields.
                if (phu != null)
                {
                    hu.CisloFU = phu.CisloFU;
                    hu.PracovisteFU = phu.PracovisteFU;
                    hu.TypPlatce = phu.TypPlatce;
                    hu.TypSubjektu = phu.TypSubjektu;
                    hu.DIC = phu.DIC;
                    hu.ObchodniJmenoPlatce = phu.ObchodniJmenoPlatce;
                    hu.PrijmeniPlatce = phu.PrijmeniPlatce;
                    hu.JmenoPlatce = phu.JmenoPlatce;
                    hu.Email = phu.Email;
                    hu.Telefon = phu.Telefon;
                    hu.Ulice = phu.Ulice;
                    hu.CisloPopisne = phu.CisloPopisne;
                    hu.CisloOrientacni = phu.CisloOrientacni;
                    hu.PSC = phu.PSC;
                    hu.Obec = phu.Obec;
                    hu.SestavilJmeno = phu.SestavilJmeno;
                    hu.SestavilPrijmeni = phu.SestavilPrijmeni;
                    hu.SestavilTelefon = phu.SestavilTelefon;
                    hu.JmenoOpravneneOsoby = phu.JmenoOpravneneOsoby;
                    hu.PrijmeniOpravneneOsoby = phu.PrijmeniOpravneneOsoby;
                    hu.VztahOpravneneOsoby = phu.VztahOpravneneOsoby;
                }
                else
                {
                    // The last fallback fills only the basic identification from the firm.
                    // Optional parts go through ?., so they can stay null.
                    var firma = SupervisorKlasikCore.DejFirmuProgramu(data.Session);
                    hu.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
                    hu.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
                    hu.ObchodniJmenoPlatce = firma.Nazev;
                    hu.DIC = firma.Dic;
                    hu.Email = firma.VychoziEmail?.Email;
                    hu.Telefon = firma.VychoziTelefon?.Cislo;
                    hu.Ulice = firma.Sidlo?.Ulice;
                    hu.PSC = firma.Sidlo?.PSC;
                    hu.Obec = firma.Sidlo?.Obec;
                }
            }
            // Only unsaved, undeleted reports are recalculated. Stored ones keep their months and
            // version.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted && data.IsNew)
            {
                if (e.PropertyName == "Obdobi" || e.PropertyName == "TypObdobi")
                {
                    // Monthly: MesicOd = MesicDo = Obdobi. Quarterly: Obdobi 3 gives MesicDo 9 and
                    // MesicOd 7.
                    if (data.TypObdobi == TypObdobíDHEnum.Měsíční)
                    {
                        data.MesicOd = data.Obdobi;
                        data.MesicDo = data.Obdobi;
                    }
                    else
                    {
                        data.MesicDo = data.Obdobi * 3;
                        data.MesicOd = data.MesicDo - 2;
                    }
                    // The version is taken from sales lists with the same year and period.
                    var verze = data.Session.Query<SouhrnneHlaseniDPH>().Where(x => x.Rok == data.Rok && x.Obdobi == data.Obdobi).Max(x => x.Verze);
                    // The new version is one above that highest version, so a second report for
                    // the same period gets the next number.
                    data.Verze = verze + 1;
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.Validating)
            {
                // The previous error is reset before the check, so a corrected period clears the
                // message.
                e.Error = null;
                if (data.Obdobi == 0 || data.Rok == 0)
                {
                    e.Error = "Nezadáno období souhrnného hlášení DPH";
                }
            }
        }
        /// <summary>
        /// Lists the two properties that OnChanged recalculates from.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { "Obdobi", "TypObdobi" };
            }
        }
    }
}
