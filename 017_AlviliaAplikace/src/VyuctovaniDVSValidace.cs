/*
 * Data rule for VyuctovaniDVS that reacts to lifecycle events in OnChanged. On creation it presets
 * the type, the compile date, the year and period, and header data copied from the latest
 * settlement, the latest VAT return or the program's company, in that fallback order. A change of
 * Rok re-derives the period. Before saving, it sets an error when the year is zero or there are no
 * rows.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace;

[AXProxy(typeof(VyuctovaniDVS))]
public class VyuctovaniDVSValidace(AXSpace dataSpace) : AXDataRule<VyuctovaniDVS>(dataSpace)
{
    public override void OnChanged(VyuctovaniDVS data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);


        // The IsNew check keeps defaults from being reapplied to objects that are already stored.
        if (e.Reason == IAXObjectChangedReasonEnum.ObjectCreated && data.IsNew)
        {
            data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
            data.TypVyuctovani = TypVyuctovaniDVSEnum.Řádné;
            data.DatumSestaveni = DateTime.Today;

            var hu = data.HlavickoveUdaje;

            // Source of the header values to copy; it stays null when neither a previous
            // settlement nor a VAT return provides one.
            HlavickoveUdajeProFU hu2 = null;


            //nastaví rok jako rok posledího + 1, jinak -1 proti GDT
            var poslVyc = data.Session.Query<VyuctovaniDVS>().OrderByDescending(x => x.Rok).FirstOrDefault();
            // With an earlier settlement, the year continues one past the highest existing Rok,
            // and that settlement's header is reused.
            if (poslVyc is not null)
            {
                data.Rok = poslVyc.Rok + 1;
                hu2 = poslVyc.HlavickoveUdaje;
            }
            else
            {
                // With no settlement yet, the year defaults to last year and the header comes from
                // the newest VAT return, ordered by year, starting month, then version.
                data.Rok = DateTime.Today.Year - 1;
                hu2 = data.Session.Query<PriznaniKDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd)
                    .ThenByDescending(x => x.Verze).FirstOrDefault()?.HlavickoveUdaje;
            }

            data.DatumOd = new DateTime(data.Rok, 1, 1);
            // Adding a year and subtracting a day ends the period on 31 December of Rok.
            data.DatumDo = data.DatumOd.AddYears(1).AddDays(-1);


            // Copies contact, address and preparer fields from the source header; CisloFU and
            // PracovisteFU are filled only on this path.
            if (hu2 is not null)
            {
                hu.CisloFU = hu2.CisloFU;
                hu.PracovisteFU = hu2.PracovisteFU;
                hu.TypPlatce = hu2.TypPlatce;
                hu.TypSubjektu = hu2.TypSubjektu;
                hu.DIC = hu2.DIC;
                hu.ObchodniJmenoPlatce = hu2.ObchodniJmenoPlatce;
                hu.PrijmeniPlatce = hu2.PrijmeniPlatce;
                hu.JmenoPlatce = hu2.JmenoPlatce;
                hu.Email = hu2.Email;
                hu.Telefon = hu2.Telefon;
                hu.Ulice = hu2.Ulice;
                hu.CisloPopisne = hu2.CisloPopisne;
                hu.CisloOrientacni = hu2.CisloOrientacni;
                hu.PSC = hu2.PSC;
                hu.Obec = hu2.Obec;
                hu.SestavilJmeno = hu2.SestavilJmeno;
                hu.SestavilPrijmeni = hu2.SestavilPrijmeni;
                hu.SestavilTelefon = hu2.SestavilTelefon;
                hu.JmenoOpravneneOsoby = hu2.JmenoOpravneneOsoby;
                hu.PrijmeniOpravneneOsoby = hu2.PrijmeniOpravneneOsoby;
                hu.VztahOpravneneOsoby = hu2.VztahOpravneneOsoby;
            }
            else
            {
                // Fallback with no source header: the subject is assumed to be a VAT-paying legal
                // person, with name, DIC, contact and address taken from the company.
                var f = SupervisorKlasikCore.DejFirmuProgramu(data.Session);

                hu.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
                hu.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
                hu.ObchodniJmenoPlatce = f.Nazev;

                hu.DIC = f.Dic;

                hu.Email = f.VychoziEmail?.Email;
                hu.Telefon = f.VychoziTelefon?.Cislo;
                hu.Ulice = f.Sidlo?.Ulice;
                hu.PSC = f.Sidlo?.PSC;
                hu.Obec = f.Sidlo?.Obec;
            }
        }

        if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            if (!data.IsDeleted && e.PropertyName == nameof(VyuctovaniDVS.Rok) && data.Rok > 0)
            {
                data.DatumOd = new DateTime(data.Rok, 1, 1);
                data.DatumDo = data.DatumOd.AddYears(1).AddDays(-1);
            }

        if (e.Reason == IAXObjectChangedReasonEnum.ObjectBeforeSave)
        {
            if (data.Rok == 0)
                e.Error = "Nezadán rok vyúčtování";

            // Both checks write the same e.Error, so when both fail the empty-settlement message
            // is the one left.
            if (!data.Radky.Any())
                e.Error = "Vyúčtováni je prázdné";
        }
    }

    public override Collection<string> PropertiesToValidate => ["Obdobi", "TypObdobi", nameof(VyuctovaniDVS.Rok)];
}
