/*
 * Sets up a PriznaniKDPH from within OnChanged, with e.Reason picking the path. On creation it
 * fills defaults, carrying on from the latest stored record or, when there is none, from the
 * program's Firma. On an unsaved record, a change to Obdobi or TypObdobi recomputes MesicOd,
 * MesicDo, Verze and r52k. On validation it rejects a record without Obdobi or Rok.
 * PropertiesToValidate names Obdobi and TypObdobi, the two properties the property-change path
 * reacts to.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PriznaniKDPH))]
    public class PriznaniKDPHValidace : AXDataRule<PriznaniKDPH>
    {
        public PriznaniKDPHValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(PriznaniKDPH data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Runs only for a freshly created object that has not been saved yet.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectCreated && data.IsNew)
            {
                data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);
                data.TypPriznani = TypPriznaniDPHEnum.Řádné;
                data.TypObdobi = TypObdobíDHEnum.Měsíční;
                data.VzniklaPovinnost = true;
                data.DatumSestaveni = DateTime.Today;
                HlavickoveUdajeProFU udaje = data.HlavickoveUdaje;

                // The latest record is found by ordering on Rok, then MesicOd, then Verze. The new
                // record continues from it.
                PriznaniKDPH posledni = data.Session.Query<PriznaniKDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                if (posledni != null)
                {
                    // A predecessor ending in month 12 moves to Rok+1 with Obdobi 1. Otherwise
                    // Obdobi is the previous Obdobi plus one in the same Rok. For example, Obdobi
                    // 5 with MesicDo 5 gives Obdobi 6.
                    if (posledni.MesicDo == 12)
                    {
                        data.Rok = posledni.Rok + 1;
                        data.Obdobi = 1;
                    }
                    else
                    {
                        data.Rok = posledni.Rok;
                        data.Obdobi = posledni.Obdobi + 1;
                    }
                    if (posledni.HlavickoveUdaje != null)
                    {
                        udaje.KopirujZ(posledni.HlavickoveUdaje);
                    }
                    data.r52k = posledni.r52k;
                }
                else
                {
                    // Without any earlier record, the header is seeded from the program's Firma.
                    // The email, telephone and Sidlo values go through ?., so a missing one leaves
                    // the matching header field null.
                    Firma firma = SupervisorKlasikCore.DejFirmuProgramu(data.Session);

                    udaje.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
                    udaje.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
                    udaje.ObchodniJmenoPlatce = firma.Nazev;
                    udaje.DIC = firma.Dic;
                    udaje.Email = firma.VychoziEmail?.Email;
                    udaje.Telefon = firma.VychoziTelefon?.Cislo;
                    udaje.Ulice = firma.Sidlo?.Ulice;
                    udaje.PSC = firma.Sidlo?.PSC;
                    udaje.Obec = firma.Sidlo?.Obec;
                }
            }
            // Only unsaved, non-deleted records are recomputed. Once a record is stored, changing
            // Obdobi or TypObdobi no longer touches the months, Verze or r52k.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted && data.IsNew)
            {
                if (e.PropertyName == nameof(PriznaniKDPH.Obdobi) || e.PropertyName == nameof(PriznaniKDPH.TypObdobi))
                {
                    if (data.TypObdobi == TypObdobíDHEnum.Měsíční)
                    {
                        data.MesicOd = data.Obdobi;
                        data.MesicDo = data.Obdobi;
                    }
                    else
                    {
                        // Quarterly periods map to three months. Obdobi 2 gives MesicDo 6 and
                        // MesicOd 4.
                        data.MesicDo = data.Obdobi * 3;
                        data.MesicOd = data.MesicDo - 2;
                    }
                    // Verze becomes one more than the highest stored Verze for the same Rok and
                    // Obdobi, so each further record for a period gets the next number.
                    int verze = data.Session.Query<PriznaniKDPH>().Where(x => x.Rok == data.Rok && x.Obdobi == data.Obdobi).Max(x => x.Verze);
                    data.Verze = verze + 1;
                    // Rok and Obdobi are packed into one comparable number, Rok*100+Obdobi, so
                    // Obdobi 3 of Rok R becomes R*100+3. The query then finds the latest record at
                    // or before this period and copies its r52k.
                    int pomObdobi = data.Rok * 100 + data.Obdobi;
                    PriznaniKDPH posledni = data.Session.Query<PriznaniKDPH>().Where(x => x.Rok * 100 + x.Obdobi <= pomObdobi).OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
                    if (posledni != null)
                    {
                        data.r52k = posledni.r52k;
                    }
                }
            }
            // Obdobi or Rok left at 0 fails validation with an error message.
            if (e.Reason == IAXObjectChangedReasonEnum.Validate)
            {
                if (data.Obdobi == 0 || data.Rok == 0)
                {
                    e.Error = "Nezadáno období přiznání DPH";
                }
            }
        }

        public override Collection<string> PropertiesToValidate => new Collection<string>() { nameof(PriznaniKDPH.Obdobi), nameof(PriznaniKDPH.TypObdobi) };
    }
}
