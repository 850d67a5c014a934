/*
 * This partial class holds flat holder classes for series, machines, products, companies, persons
 * and material groups, each pairing an Oid and raw column values with a reference to the matching
 * persistent object, plus repair routines. OpravSlozkyAFotky merges duplicate folders under
 * objects whose DataInfo Oid is 87 into one folder, re-linking their files and deleting the
 * extras. OpravUcetniMesicVUcetnichZapisech moves accounting entries from a fixed start date onto
 * the monthly-turnover month whose date range covers them, then shows a summary. The last two
 * methods pass straight through to SelectRowExtensions.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Alvilia.Aplikace
{
    public partial class BLOpravyDat
    {
       

        #region TmpSerie
        /// <summary>
        /// Products and machines are kept here as nullable integers, not object references;
        /// LocalSerie is the only member typed as a persistent object.
        /// </summary>
        private class TmpSerie
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            public string KlicovaSlova { get; set; }
            public int? Produkt { get; set; }
            public string Cislo { get; set; }
            public string VyrobniCislo { get; set; }
            public int? Stroj { get; set; }
            public bool SkupinaVC { get; set; }
            public Serie LocalSerie { get; set; }

        }
        #endregion


        /// <summary>
        /// The region opens inside the class body and closes before its closing brace, so it wraps
        /// only the property list.
        /// </summary>
        public class TmpStroj
        {
            #region TmpStroj

                    public int Oid { get; set; }
        public string ThisString { get; set; }
        public string KlicovaSlova { get; set; }
        public string Kod { get; set; }
        public string Nazev { get; set; }
        public int? Serie { get; set; }
        public decimal? PorizovaciCena { get; set; }
        public DateTime? DatumKoupe { get; set; }
        public DateTime? DatumVyroby { get; set; }
        public DateTime? DatumPristiServisniProhlidky { get; set; }
        public DateTime? DatumJineKontroly1 { get; set; }
        public int? Subjekt { get; set; }
        public string RegZnacka { get; set; }
        public string VyrobniCislo { get; set; }
        public bool? CiziStroj { get; set; }
        public string Popis { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public int? Stredisko { get; set; }
        public string Nosnost { get; set; }
        public string Pohon { get; set; }
        public string Zdvih { get; set; }
        public string VyskaPrujezdu { get; set; }
        public string PneuPredni { get; set; }
        public string PneuZadni { get; set; }
        public string Hmotnost { get; set; }
        public string Vidle { get; set; }
        public string TypZdvihacky { get; set; }
        public string CisloZdvihacky { get; set; }
        public string BocniPosuvTyp { get; set; }
        public string BocniPosuvCislo { get; set; }
        public string BocniPosuvSirka { get; set; }
        public string Deska { get; set; }
        public string BaterieTyp { get; set; }
        public string BaterieRozmer { get; set; }
        public string BaterieZasuvka { get; set; }
        public string Nabijecka { get; set; }
        public string Sedacka { get; set; }
        public string Klicek { get; set; }
        public string CisloATypMotoru { get; set; }
        public string MothodNakup { get; set; }
        /// <summary>
        /// This is the only property typed as a persistent class; every other member is a plain
        /// value or a nullable integer key.
        /// </summary>
        public Stroj LocalStroj { get; set; }
        #endregion

        }

        #region TmpProdukt
        /// <summary>
        /// MS and Jednotka are nullable integers rather than references, and LocalProdukt carries
        /// the persistent object.
        /// </summary>
        public class TmpProdukt
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            public decimal? PosledniNakupCena { get; set; }
            public DateTime? PosledniNakupDatum { get; set; }
            public string EAN { get; set; }
            public int? Jednotka { get; set; }
            public string KlicovaSlova { get; set; }
            public string Kod { get; set; }
            public string KodDodavatele { get; set; }
            public int? MS { get; set; }
            public string Nazev { get; set; }

            public Produkt LocalProdukt { get; set; }

        }
        #endregion

        #region TmpFirma
        /// <summary>
        /// TmpFirma starts with the same members as TmpOsoba, from Oid through ObjectType, and then
        /// adds tax and registration columns.
        /// </summary>
        public class TmpFirma
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            public string KlicovaSlova { get; set; }
            public bool? JeDodavatel { get; set; }
            public string Popis { get; set; }
            public int? VychoziVazba { get; set; }
            public string Zkratka { get; set; }
            public int ObjectType { get; set; }
            public string Ico { get; set; }
            public string Dic { get; set; }
            public string Nazev { get; set; }
            public string Nazev1 { get; set; }
            public string ObchodniRejstrik { get; set; }
            public bool? PlatceDPH { get; set; }
            public int VysledekKontrolyDPH { get; set; }
            public DateTime? PoslKontrolaDPH { get; set; }
            public string DicLokalni { get; set; }
            public Firma LocalFirma { get; set; }

        }
        #endregion

        #region TmpOsoba
        /// <summary>
        /// ObjectType is a non-nullable int, so a missing value reads as zero.
        /// </summary>
        public class TmpOsoba
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            public string KlicovaSlova { get; set; }
            public bool? JeDodavatel { get; set; }
            public string Popis { get; set; }
            public int? VychoziVazba { get; set; }
            public string Zkratka { get; set; }
            public int ObjectType { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string Titul { get; set; }
            public string TitulPred { get; set; }
            public string TitulZa { get; set; }

            public Osoba LocalOsoba { get; set; }

        }
        #endregion

        #region TmpMs
        /// <summary>
        /// Ucet and UcetVynos are nullable keys, while SystemovyDruhProduktu is always set because
        /// it is not nullable.
        /// </summary>
        public class TmpMs
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            public string Kod { get; set; }
            public string Nazev { get; set; }
            public int SystemovyDruhProduktu { get; set; }
            public int? Ucet { get; set; }
            public int? UcetVynos { get; set; }
            public MaterialovaSkupina LocalMs { get; set; }

        }
        #endregion

        /// <summary>
        /// The work runs synchronously, and the method returns an already completed task.
        /// </summary>
        [GodFunction]
        public static Task OpravSlozkyAFotky()
        {
            using (DatovyProstor session = new DatovyProstor())
            {
                // The Slozka == null filter means that once an object gets its folder link, a
                // later run skips that object. ToList brings the results into memory so the
                // grouping below is not sent to the database.
                var mainKatalog = session.Query<Slozka>().Where(x => x.Nadslozka.Objekt != null && x.Nadslozka.Objekt.Slozka == null && x.Nadslozka.Objekt.DataInfo.Oid == 87).ToList();
                // Each group holds every matching folder under one object. For example, an object
                // with three folders gives one group of three: one folder is kept and two are
                // merged into it.
                var group = mainKatalog.GroupBy(x => x.Nadslozka.Objekt.GUID);
                foreach (var item in group)
                {
                    int pocet = item.Count();
                    // The query has no ordering, so which folder is kept depends on the order the
                    // rows come back.
                    Slozka mainSklad = item.FirstOrDefault();
                    if (mainSklad != null)
                    {
                        // This links the object to the kept folder's parent, which takes the
                        // object out of the query's Slozka == null set.
                        mainSklad.Nadslozka.Objekt.Slozka = mainSklad.Nadslozka;
                        List<Slozka> otherSlozky = item.ToList();
                        // The loop starts at index 1 because index 0 is the kept folder.
                        for (int i = 1; i < pocet; i++)
                        {
                            // A new SouborVeSlozce row is created for each file, pointing at the
                            // same Soubor. The old link rows are not moved.
                            mainSklad.Soubory.AddRange(otherSlozky[i].Soubory.Select(x => new SouborVeSlozce(session) { Soubor = x.Soubor }));
                            // The files are copied before this delete, while the duplicate's
                            // Soubory can still be read.
                            otherSlozky[i].Nadslozka.Delete();
                            otherSlozky[i].Delete();
                        }
                    }
                }
                // When the save fails, the exception is only logged. It is not rethrown, and the
                // method still returns a completed task.
                if (!session.Save(true))
                {
                    SupervisorCore.LogException(session.Exception);
                }
            }

            return Task.CompletedTask;
        }

        [GodFunction]
        public static void OpravUcetniMesicVUcetnichZapisech() 
        {
            // s collects the error lines for the dialog, and i counts how many entries were
            // reassigned.
            string s = "";
            // Entries dated before this fixed start are never examined.
            DateTime datumOd = new DateTime(2025, 4, 1);
            int i = 0;
            
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    // The monthly-turnover months are loaded once, so matching each entry below
                    // needs no further query.
                    List<UcetniMesic> aktualniMesice = session.Query<UcetniMesic>().Where(x => x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).ToList();
                    foreach (UcetniZapis item in session.Query<UcetniZapis>().Where(x => x.Datum.Date >= datumOd.Date))
                    {
                        // Only entries already on a monthly-turnover month are reconsidered. An
                        // entry with no month throws here, and the catch ends the whole loop.
                        if (item.UcetniMesic.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                        {
                            // The range check is inclusive at both ends. For example, an entry on
                            // the 15th matches a month running from the 1st to the 30th. If
                            // several months overlap the date, the first one in the list wins.
                            UcetniMesic aktualni = aktualniMesice.FirstOrDefault(x => x.DatumOd.Date <= item.Datum.Date && x.DatumDo.Date >= item.Datum.Date);
                            if (aktualni == null)
                            {
                                // The entry is left unchanged and only noted in the message.
                                s += string.Format("Nenalezen mesic pro {0}{1}", item.Datum, Environment.NewLine);
                            }
                            else
                            {
                                // Entries are saved one by one, and only when the month actually
                                // differs, so i counts real changes only.
                                if (item.UcetniMesic != aktualni)
                                {
                                    item.UcetniMesic = aktualni;
                                    item.Save();
                                    i++;
                                }
                                
                            }
                                
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends processing. Entries saved before it stay saved.
                    s += string.Format("spadlo {0}{1}",ex.Message,Environment.NewLine);
                }
            }

            // "OK" appears only when no message was collected, but the count line is always added.
            // For example, no errors and 5 changes give "OK" followed by "Opraveno 5".
            if (string.IsNullOrWhiteSpace(s))
            {
                s = string.Format("OK {0}", Environment.NewLine);
            }
            s += string.Format("Opraveno {0}{1}", i, Environment.NewLine);

            SupervisorCore.ShowDialogMessage(s);
        }

        public static  void DoplneniVazbyVyuctovaniZapujcky() 
        {
            SelectRowExtensions.DoplneniVazbyVyuctovaniZapujcky();
        }

        /// <summary>
        /// The string comes back unchanged from SelectRowExtensions for the given Oid.
        /// </summary>
        public static string OpravaVazebVyuctovaniZapujcky(int zapujckaOid) 
        {
            return SelectRowExtensions.OpravaVazebVyuctovaniZapujcky(zapujckaOid);
        }

    }
}
