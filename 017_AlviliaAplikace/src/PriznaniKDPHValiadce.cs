/*
 * A data rule for VAT return records that reacts to the framework's change events. When a new
 * return is created, it fills in defaults and continues from the newest stored return: the
 * following period, a copy of that return's header data and its r52k value. If no return exists
 * yet, the header data comes from the program's firm. While the record is still unsaved, a change
 * of Obdobi or TypObdobi recomputes the month range, the version and r52k. Validation refuses a
 * zero period or year.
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
#line 1 "PriznaniKDPH.adc1"
    [AXProxy(typeof(PriznaniKDPH))]
    public class PriznaniKDPHValiadce : AXDataRule<PriznaniKDPH>
    {
        public PriznaniKDPHValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        public override void OnChanged(PriznaniKDPH data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Defaults are applied only to an unsaved object at creation, so reloading a stored
            // return never overwrites its values.
            if (e.Reason == IAXObjectChangedReasonEnum.Created && data.IsNew)
            {
#line 340 "PriznaniKDPH.adc1"
                data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
                data.TypPriznani = TypPriznaniDPHEnum.Řádné;
                data.TypObdobi = TypObdobíDHEnum.Měsíční;
                data.VzniklaPovinnost = true;
                data.DatumSestaveni = DateTime.Today;
                var hu = data.HlavickoveUdaje;
                // The newest return is ordered by year, then by starting month, then by the
                // highest version, so a corrected return wins over the original of the same
                // period.
                var pr = data.Session.Query<PriznaniKDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                if (pr != null)
                {
                    // A predecessor ending in month 12 rolls over to the next year: Rok Y with
                    // MesicDo 12 gives Rok Y+1 and Obdobi 1.
                    if (pr.MesicDo == 12)
                    {
                        data.Rok = pr.Rok + 1;
                        data.Obdobi = 1;
                    }
                    else
                    {
                        data.Rok = pr.Rok;
                        // Otherwise only the period number advances. TypObdobi stays at the
                        // monthly value set above and is not copied from the predecessor.
                        data.Obdobi = pr.Obdobi + 1;
                    }
                    // The predecessor may have no header object, and then the new header keeps its
                    // defaults. EkonomickaCinnost is copied here too.
                    if (pr.HlavickoveUdaje != null)
                    {
                        var phu = pr.HlavickoveUdaje;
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
                        hu.EkonomickaCinnost = phu.EkonomickaCinnost;
                    }
                    data.r52k = pr.r52k;
                }
                else
                {
                    // With no earlier return, the header is seeded from the firm. Missing e-mail,
                    // phone or seat yields null fields through ?., but firm itself is dereferenced
                    // directly.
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
            // Recalculation runs only on unsaved, undeleted returns, so changes to stored returns
            // leave their months and version alone.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted && data.IsNew)
            {
                if (e.PropertyName == "Obdobi" || e.PropertyName == "TypObdobi")
                {
                    // A monthly Obdobi is the month itself. A quarterly Obdobi q covers months
                    // 3q-2 to 3q, so Obdobi 2 gives MesicOd 4 and MesicDo 6.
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
                    var verze = data.Session.Query<PriznaniKDPH>().Where(x => x.Rok == data.Rok && x.Obdobi == data.Obdobi).Max(x => x.Verze);
                    // The version is one above the highest version among returns with the same Rok
                    // and Obdobi.
                    data.Verze = verze + 1;
                    // Year and period are folded into one sortable key: Rok Y and Obdobi 3 give
                    // 100·Y+3. r52k is then taken from the newest return at or before that key.
                    int pomObdobi = 100 * data.Rok + data.Obdobi;
                    var pr = data.Session.Query<PriznaniKDPH>().Where(x => (100 * x.Rok + x.Obdobi) <= pomObdobi).OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                    if (pr != null)
                    {
                        data.r52k = pr.r52k;
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.Validating)
            {
                e.Error = null;
                // The error is cleared first, so a message from an earlier validation does not
                // remain once both values are set.
                if (data.Obdobi == 0 || data.Rok == 0)
                {
                    e.Error = "Nezadáno období přiznání DPH";
                }
            }
        }
        /// <summary>
        /// Names the two properties that OnChanged tests by name for recalculation.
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
