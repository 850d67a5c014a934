/*
 * Holds one receipt document (Prijemka) being created or edited on the terminal, kept in the
 * static DotykackaWinSupervisor.PrijemKostry slot. VyvorPrijemKostry starts a new document in a
 * fresh data space. OpravPrijemKostry loads an existing one and rebuilds product, pattern and
 * per-cycle piece counts from its movements. Ulozit adds the missing pieces per cycle, saves,
 * prints labels and releases the data space; Prerusit discards. Both clear the static slot.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using Alvilia.ZalriVel;
using Alvilia.ZalriVel.DotykovyTerminal;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework.Core;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class DataHelperPrijemKostry
    {
        public Prijemka Prijemka { get; set; }

        /// <summary>
        /// Null until Prijemka is set.
        /// </summary>
        public DatovyProstor DatovyProstor => Prijemka?.DatovyProstor;

        /// <summary>
        /// A null or non-positive subjekt leaves the document without a subject; the result reports
        /// whether Doklad.Poridit produced a document.
        /// </summary>
        public static bool VyvorPrijemKostry(int? subjekt = null)
        {
            DatovyProstor<Prijemka> datovyProstorPK = new DatovyProstor<Prijemka>();
            DotykackaWinSupervisor.PrijemKostry = new DataHelperPrijemKostry();
            Prijemka pk = DotykackaWinSupervisor.PrijemKostry.Prijemka = Doklad.Poridit<Prijemka>(datovyProstorPK, DotykackaWinSupervisor.Stredisko.KodRadyPR);
            if (subjekt > 0)
                pk.Subjekt = datovyProstorPK.Session.GetObjectByKey<Subjekt>(subjekt.Value);
            DotykackaWinSupervisor.PrijemKostry.ParametrDezenu = datovyProstorPK.Query<ParametrProduktu>().FirstOrDefault(x => x.Kod == "profile");
            return pk != null;

        }
        public static bool OpravPrijemKostry(int oid)
        {
            DatovyProstor<Prijemka> datovyProstorPK = new DatovyProstor<Prijemka>();
            DotykackaWinSupervisor.PrijemKostry = new DataHelperPrijemKostry();
            // Loaded in a new data space of its own.
            Prijemka pk = DotykackaWinSupervisor.PrijemKostry.Prijemka = datovyProstorPK.Session.GetObjectByKey<Prijemka>(oid); ;
            if (pk == null)
            {
                // Nothing to edit: the helper is let go with its data space, so the caller has nothing to discard.
                DotykackaWinSupervisor.PrijemKostry = null;
                datovyProstorPK.Prerusit();
                return false;
            }
            DotykackaWinSupervisor.PrijemKostry.ParametrDezenu = datovyProstorPK.Query<ParametrProduktu>().FirstOrDefault(x => x.Kod == "profile");
            // Product and pattern come from the first movement only.
            DotykackaWinSupervisor.PrijemKostry.Produkt = pk.PohybyProduktu.FirstOrDefault()?.Produkt;
            DotykackaWinSupervisor.PrijemKostry.Dezen = pk.PohybyProduktu.FirstOrDefault()?.Serie?.HodnotyParametru.FirstOrDefault()?.HodnotaVybrana;
            // Movements are counted by their series' RezervaInt; for example, values 1, 1, 2 give
            // cycle I = 2, II = 1 and III = 0, and other values count nowhere.
            DotykackaWinSupervisor.PrijemKostry.PocetKusuCyklusI = pk.PohybyProduktu.Count(x => x.Serie?.RezervaInt == 1);
            DotykackaWinSupervisor.PrijemKostry.PocetKusuCyklusII = pk.PohybyProduktu.Count(x => x.Serie?.RezervaInt == 2);
            DotykackaWinSupervisor.PrijemKostry.PocetKusuCyklusIII = pk.PohybyProduktu.Count(x => x.Serie?.RezervaInt == 3);
            // The result comes from ZablokujKOprave, which locks the document for editing.
            return pk?.ZablokujKOprave() ?? false;
        }

        public bool Ulozit()
        {
            if (Prijemka != null)
            {
                List<PohybProduktu> zpracovane = new List<PohybProduktu>();
                try
                {
                    // Cycles are written in order 1, 2, 3; an error stops the later ones and skips
                    // saving, and what earlier cycles added stays in the data space.
                    ZapisPP(1, PocetKusuCyklusI, zpracovane);
                    ZapisPP(2, PocetKusuCyklusII, zpracovane);
                    ZapisPP(3, PocetKusuCyklusIII, zpracovane);
                }
                catch (InvalidOperationException ex)
                {
                    SupervisorCore.ShowException(ex);
                    return false;
                }
                bool ulozil = DatovyProstor.Ulozit();
                if (ulozil)
                {
                    //vytisknout štítky
                    FormTiskStitkuPrijemky form = new FormTiskStitkuPrijemky(null);
                    form.Run();
                    form.NastavData(new[] { Prijemka });
                    form.Tisknout(false);

                    // After a successful save the helper and its data space are released; on
                    // failure both remain so the user can retry or cancel.
                    DotykackaWinSupervisor.PrijemKostry = null;
                    DatovyProstor.Prerusit();
                    return true;
                }
                else
                    SupervisorCore.ShowException(DatovyProstor.Exception);
            }
            return false;
        }
        public void Prerusit()
        {
            DatovyProstor.Prerusit();
            DotykackaWinSupervisor.PrijemKostry = null;
        }


        ParametrProduktu ParametrDezenu { get; set; }

        void ZapisPP(int cyklus, int pocet, List<PohybProduktu> jizZpracovane)
        {
            // Only the difference from movements already in this cycle is requested; 5 loaded and
            // 8 entered gives 3, while a lower entry gives a negative number.
            pocet = pocet - Prijemka.PohybyProduktu.Count(x => x.Serie?.RezervaInt == cyklus);
            //pro cyklus
            string chyba = null;
           BLSolrozo.DoplnPRoKostry(Prijemka,new List<DataProPrijemKosterSolrozo>() { new DataProPrijemKosterSolrozo() { Kostra = Produkt, Dezen = Dezen, PocetCyklu=cyklus, Kusu=pocet }}, ref chyba);
            // A non-empty error text becomes an exception, which Ulozit catches and shows.
            if (!string.IsNullOrEmpty(chyba))
                throw new InvalidOperationException(chyba);

        }


        public Produkt Produkt { get; set; }
        public PripustnaHodnotaParametruProduktu Dezen { get; set; }
        public int PocetKusuCyklusI { get; set; }
        public int PocetKusuCyklusII { get; set; }
        public int PocetKusuCyklusIII { get; set; }
    }
}
