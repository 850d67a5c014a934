/*
 * Fills the report header Hlavicka. It keeps or creates a submission id, sets the period, and
 * copies the company's name, ID and address. It then takes the office, pay-day, bank and contact
 * values from the latest stored HlavickaHlaseniMzdy record. ZmenaDatHlavicka then calls Update on
 * each header member. ZmenaDatSouhrn does the same for the summary members and is not called from
 * here.
 */
using System;
using System.Linq;
using Torravio.Framework.Application;
using Torravio.Framework;
using Torravio.Model;
using Alvilia.Aplikace.Core;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
    {
        void NactiHlavickoveUdaje()
        {
            // An existing submission id is kept. Only a null, empty or whitespace id is replaced
            // with a new GUID, so loading again does not change it.
            if (String.IsNullOrWhiteSpace(Hlavicka.IdPodani))
            {
                Hlavicka.IdPodani = Guid.NewGuid().ToString();
            }
            NastavObdobiAktualnihoIdPodani();
            Hlavicka.NazevOrganizace1 = Company_Name;
            Hlavicka.ICO = Company_ID;
            Hlavicka.Cislo = Company_Street_Number;
            Hlavicka.Ulice = Company_Street;
            Hlavicka.Mesto = Company_City;
            Hlavicka.Stat = Company_Country;
            Hlavicka.PSC = Company_Postal_Code;
            // Both stay 0. The first query below therefore matches only records with Rok 0 and
            // Mesic at most 0, or with a negative Rok.
            int rok = 0;
            int mesic = 0;
            HlavickaHlaseniMzdy predchoziMH = null;

            using (var dp = new DatovyProstor<Torravio.Model.HlavickaHlaseniMzdy>(null, true))
            {
                // Sorted newest first, by year and then by month, so FirstOrDefault returns the
                // latest match.
                var predchozi = dp.Session.Query<Torravio.Model.HlavickaHlaseniMzdy>().Where(x => (x.Rok == rok && x.Mesic <= mesic) || x.Rok < rok).Select(p => p).OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList();
                predchoziMH = predchozi.FirstOrDefault();
                if (predchoziMH == null)
                {
                    // With no match, the newest record overall is used. This query loads every
                    // record and sorts them in memory.
                    predchoziMH = dp.Session.Query<Torravio.Model.HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).ToList().FirstOrDefault();
                }
                // If no record is stored at all, these header fields keep their current values.
                if (predchoziMH != null)
                {
                    Hlavicka.NazevOSSZ = predchoziMH.NazevOSSZ;
                    Hlavicka.KodOSSZ = predchoziMH.KodOSSZ;
                    Hlavicka.VyplatniDen = predchoziMH.VyplatniDen;
                    Hlavicka.BU = predchoziMH.BU;
                    Hlavicka.ZpracovalPrijmeni = predchoziMH.ZpracovalPrijmeni;
                    Hlavicka.ZpracovalJmeno = predchoziMH.ZpracovalJmeno;
                    Hlavicka.ZpracovalTelefon = predchoziMH.KontaktniTelefon;
                    Hlavicka.ZpracovalEmail = predchoziMH.KontaktniEmail;
                    Hlavicka.VariabilniSymbol = predchoziMH.VariabilniSymbolSP;
                }
                // Runs after all Hlavicka values are set, so each header member is updated once
                // with the final data.
                ZmenaDatHlavicka();
            }
        }

        void ZmenaDatHlavicka()
        {
            Ossz.Update();
            Kod.Update();
            IDPodani.Update();
            TypPodani.Update();
            DenVyplaty.Update();
            Nazev1.Update();
            Nazev2.Update();
            Ulice.Update();
            Cislo.Update();
            Psc.Update();
            Mesto.Update();
            Stat.Update();
            VS.Update();
            KodSazby.Update();
            PocetZamestnancu.Update();
            Ico.Update();
            DenPlatby.Update();
            BankovniUcet.Update();
            DatumSestaveni.Update();
            Jmeno.Update();
            Prijmeni.Update();
            Telefon.Update();
            Email.Update();
        }

        void ZmenaDatSouhrn()
        {
            danZalohaPoSleve.Update();
            danBonus.Update();
            danPreplatek.Update();
            danBonusDoplatek.Update();
            chkZahrnoutRocniDanoveUdaje.Update();
            podilZamZTP.Update();
            zecPocetPrepRok.Update();
            zecPocetPrepOzpRok.Update();
            kolektivniSmlouva.Update();
            formaVlastnictvi.Update();
            typSpecSkutecnosti.Update();
            datumSpecSkutecnosti.Update();
        }
    }
}
