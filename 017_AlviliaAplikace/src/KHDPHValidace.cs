/*
 * Keeps a new KontrolniHlaseniDPH consistent by reacting to the framework's change notifications
 * in OnChanged. On creation it sets fixed defaults and places the record in the period after the
 * latest existing one. It fills the header by copying the latest header, from this type or else
 * from PriznaniKDPH, and falls back to the program's company data when neither exists. While the
 * record is still new, a change to Obdobi or TypObdobi recomputes the month range and the next
 * free version. A Check pass reports an error when the period or the year is zero.
 */
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
   [AXProxy(typeof(KontrolniHlaseniDPH))]
   public class KHDPHValidace : AXDataRule<KontrolniHlaseniDPH>
   {
      public KHDPHValidace(AXSpace dataSpace) : base(dataSpace)
      {
      }

      /// <summary>
      /// The three reason branches below are independent if blocks, and base.OnChanged runs first
      /// for every reason.
      /// </summary>
      public override void OnChanged(KontrolniHlaseniDPH data, IAXObjectChangedEventArgs e)
      {
         base.OnChanged(data, e);

         if (e.Reason == IAXObjectChangedReasonEnum.Created && data.IsNew)
         {
            // The header object is created first because hlavFS below refers to it; both branches
            // then fill this same instance rather than replacing it.
            data.HlavickoveUdaje = new HlavickoveUdajeProFU(data.Session);

            // nastav specificke klicove
            data.TypPriznani = TypHlaseniDPHEnum.Řádné;
            data.TypObdobi = TypObdobíDHEnum.Měsíční;
            data.DatumSestaveni = DateTime.Today;
            data.RychlaOdpoved = RychlaOdpovedKHDPHENum.Není_rychlá_odpověď;

            // Dopni hlavicku FŠ podle posledního přiznání nebo statických údajů firmy
            var hlavFS = data.HlavickoveUdaje;
            HlavickoveUdajeProFU kopiePrepsat = null;
            // Sorting by Rok, then MesicOd, then Verze, all descending, picks the latest period,
            // and within that period its highest version supplies the header.
            var lastFS = data.Session.Query<KontrolniHlaseniDPH>().OrderByDescending(x => x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
            if (lastFS != null)
            {
               // Example: a latest record with Rok 2023 and MesicDo 12 gives Rok 2024 and Obdobi
               // 1; one with Obdobi 4 and MesicDo 4 gives Obdobi 5 in the same year. When no
               // record is found, Rok and Obdobi keep their initial values, which the Check branch
               // rejects if they are zero.
               if (lastFS.MesicDo == 12)
               {
                  data.Rok = lastFS.Rok + 1;
                  data.Obdobi = 1;
               }
               else
               {
                  data.Rok = lastFS.Rok;
                  data.Obdobi = lastFS.Obdobi + 1;
               }
               kopiePrepsat = lastFS.HlavickoveUdaje;
            }
            else
            {
               var lastDPH = data.Session.Query<PriznaniKDPH>().OrderByDescending(x=> x.Rok).ThenByDescending(x => x.MesicOd).ThenByDescending(x => x.Verze).FirstOrDefault();
               kopiePrepsat = lastDPH?.HlavickoveUdaje;
            }

            if (kopiePrepsat != null)
            {
               hlavFS.KopirujZ(kopiePrepsat);
            }
            else
            {
               // Reached only when no earlier header exists; payer and subject type are fixed
               // values, and the null-conditional reads leave email, phone and address fields null
               // when the company has no default contact or seat.
               Firma firma = SupervisorKlasikCore.DejFirmuProgramu(data.Session);
               hlavFS.TypPlatce = TypPlatceDPHEnum.Plátce_daně;
               hlavFS.TypSubjektu = TypDanovehoSubjektuEnum.Právnická_osoba;
               hlavFS.ObchodniJmenoPlatce = firma.Nazev;
               hlavFS.DIC = firma.Dic;
               hlavFS.Email = firma.VychoziEmail?.Email;
               hlavFS.Telefon = firma.VychoziTelefon?.Cislo;
               hlavFS.Ulice = firma.Sidlo?.Ulice;
               hlavFS.PSC = firma.Sidlo?.PSC;
               hlavFS.Obec = firma.Sidlo?.Obec;
            }
         }

         if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted && data.IsNew)
         {
            if (e.PropertyName == "Obdobi" || e.PropertyName == "TypObdobi")
            {
               // nastav mesicod mesicdo
               if (data.TypObdobi == TypObdobíDHEnum.Měsíční)
               {
                  data.MesicOd = data.Obdobi;
                  data.MesicDo = data.Obdobi;
               }
               else
               {
                  // Quarterly case: Obdobi is a quarter, so Obdobi 2 gives MesicDo 6 and MesicOd
                  // 4.
                  data.MesicDo = data.Obdobi * 3;
                  data.MesicOd = data.MesicDo - 2;
               }

               // The version follows the highest control statement version for the same year and
               // period; Max over an empty sequence of int throws in LINQ.
               int maxverze = data.Session.Query<KontrolniHlaseniDPH>().Where(x=> x.Rok == data.Rok && x.Obdobi == data.Obdobi).Max(x => (int?)x.Verze) ?? 0;
               // Example: stored versions 1 and 2 for this Rok and Obdobi give Verze 3, and none
               // give 1. Changing Rok alone does not rerun this, because only Obdobi and TypObdobi
               // are watched.
               data.Verze = maxverze + 1;
            }
         }

         if (e.Reason == IAXObjectChangedReasonEnum.Check)
         {
            if (data.Obdobi == 0 || data.Rok == 0)
               e.Error = "Nezadáno období přiznání DPH";
         }
      }

      /// <summary>
      /// Names the same two properties that the PropertyChanged branch reacts to.
      /// </summary>
      public override Collection<string> PropertiesToValidate
      {
         get
         {
            return new Collection<string> { "Obdobi", "TypObdobi" };
         }
      }
   }

}
