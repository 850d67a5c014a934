/*
 * Builds a report of asset changes. Init adds filter conditions and three lookups (year, month
 * from, month to) plus an asset-type combo. Changing the year moves both months into that year,
 * and the month-to list is limited to that year. Changing the report variant enables or locks
 * controls. DejData reads these controls, narrows the base query from DejQuery, and returns either
 * one aggregated row per asset ("Účetní změny") or one row per change ("Evidenční změny"). Init
 * must run first, because the handlers and DejData use the control fields it assigns.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaZmenyMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        public FormSestavaZmenyMajetku() : base(null)
        {
        }

        /// <summary>
        /// The description object shows only the end month as the period, taken from the month-to
        /// lookup, which must hold a value here because ToString is called on it directly.
        /// </summary>
        public override object DejObjektPopisu()
        {

            UcetniMesic mesd = (UcetniMesic)hledacekMesicDo.Data;

            return new
            {
                Podminka = DejPopisCriteria(),
                Obdobi = mesd.ToString()                
            };

        }

        protected override void Init()
        {
            base.Init();

            // The three item texts are compared as exact strings in DejData and
            // ComboVarianty_DataChanged, so renaming an item means changing those comparisons too.
            comboDruhMajetku = new AXComboEdit(this, "comboVariantaUhrazene")
            {
                Caption = "Druh majetku",
                Enabled = true
            };

            comboDruhMajetku.Items.Add("Jen drobný");
            comboDruhMajetku.Items.Add("Jen dlouhodobý");
            comboDruhMajetku.Items.Add("Drobný i dlouhodobý");
            Add(comboDruhMajetku);

            // Starts with no asset-type restriction; in DejData this text matches neither filter
            // case.
            comboDruhMajetku.Data = "Drobný i dlouhodobý";

            // Each condition gets a key, a property path on RadekZmenaMajetku, a caption and the
            // Where variant; paths such as "Majetek.Ucet" filter through the related asset.
            Podminky.PridejPodminku<Majetek>("Majetek", "Majetek", "Majetek", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<string>("MajetekNazev", "Majetek.Nazev", "Název majetku", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<Ucet>("Ucet", "Majetek.Ucet", "Účet", VariantaPodminkySestavyEnum.Where, null, null);

            // Kept in a field so ComboVarianty_DataChanged can turn this condition on or off.
            podminkaDP = Podminky.PridejPodminku<DruhZmenyMajetku>("DruhZmeny", "DruhZmeny", "DP", VariantaPodminkySestavyEnum.Where, null, null);


            hledacekRok = new AXLookUpControl(this, "hledacekRok")
            {
                LookupClassinfo = DataSpace.Session.GetClassInfo<UcetniRok>(),
                Caption = "Rok",
                Data = UcetniRok.DejAktualniRok(DataSpace),
                Enabled = true                
            };

            hledacekRok.DataChanged += HledacekRok_DataChanged;                       
            Add(hledacekRok);

            // The first month numbered 1 found in any year; UpdateMesice replaces it with the
            // first month of the selected year.
            hledacekMesicOd = new AXLookUpControl(this, "hledacekMesicOd")
            {
                LookupClassinfo = DataSpace.Session.GetClassInfo<UcetniMesic>(),
                Caption = "Měsíc od",
                Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1),
                Enabled = true
            };

            hledacekMesicOd.CustomCriteria += HledacekMesicOd_CustomCriteria;
            Add(hledacekMesicOd);

            hledacekMesicDo = new AXLookUpControl(this, "hledacekMesicDo")
            {
                LookupClassinfo = DataSpace.Session.GetClassInfo<UcetniMesic>(),
                Caption = "Po měsíc",
                Enabled = true
            };
            // Called only after hledacekMesicDo exists, because UpdateMesice writes to both month
            // lookups.
            UpdateMesice();

            hledacekMesicDo.CustomCriteria += HledacekMesicDo_CustomCriteria;
            Add(hledacekMesicDo);

            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<UmisteniMajetku>("Umisteni", "Umisteni", "Místo", VariantaPodminkySestavyEnum.Where, null, null);
            Podminky.PridejPodminku<Osoba>("Osoba", "Osoba", "Osoba", VariantaPodminkySestavyEnum.Where, null, null);

            

            // Attached last, once every control the handler touches has been created.
            ComboVarianty.DataChanged += ComboVarianty_DataChanged;
        }



        private void HledacekMesicOd_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        private void HledacekRok_DataChanged(object sender, EventArgs e)
        {
            UpdateMesice();
        }

        /// <summary>
        /// If a year is selected, month-from becomes its month 1 and month-to becomes the month
        /// whose Cislo equals today's calendar month, e.g. run in month 3, it picks month 3 of that
        /// year. If no such month exists, FirstOrDefault leaves the lookup null. With no year
        /// selected, both months stay unchanged.
        /// </summary>
        private void UpdateMesice()
        {
            if (hledacekRok?.Data is UcetniRok)
            {
                int rok = ((UcetniRok)hledacekRok.Data).Oid;
                hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1  && x.UcetniRok.Oid == rok);
                hledacekMesicDo.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == DateTime.Now.Month && x.UcetniRok.Oid == rok);

            }
        }

        /// <summary>
        /// Offers only months whose UcetniRok Oid equals the selected year. With no year, the
        /// lookup keeps its default criteria.
        /// </summary>
        private void HledacekMesicDo_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (hledacekRok?.Data is UcetniRok)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", ((UcetniRok)hledacekRok.Data).Oid);
            }           
        }

        /// <summary>
        /// These strings must match the case labels in DejData and the comparison in
        /// ComboVarianty_DataChanged.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>()
            {
               "Evidenční změny",
               "Účetní změny",
               "Daňové změny"
            };
        }

        /// <summary>
        /// "Evidenční změny" unlocks the asset-type combo and resets it to both types. It also
        /// unlocks month-from, but only when a year is set, and enables the DP condition. Every
        /// other variant forces "Jen dlouhodobý", pins month-from to month 1 of the year and locks
        /// it, and disables the DP condition.
        /// </summary>
        private void ComboVarianty_DataChanged(object sender, EventArgs e)
        {
            if (ComboVarianty.Data.ToString() == "Evidenční změny")
            {
                comboDruhMajetku.Enabled = true;
                comboDruhMajetku.Data = "Drobný i dlouhodobý";

                if(hledacekRok.Data != null)
                {
                    hledacekMesicOd.Enabled = true; 
                }

                podminkaDP.Enabled = true;
            }
            else
            {  
                comboDruhMajetku.Enabled = false;
                comboDruhMajetku.Data = "Jen dlouhodobý";

                if (hledacekRok?.Data is UcetniRok rok)
                {
                    hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid == rok.Oid);
                    hledacekMesicOd.Enabled = false;
                }



                podminkaDP.Enabled = false;
            }
        }

        public override IList DejData()
        {

            IQueryable<RadekZmenaMajetku> zmenyMajetku = DejQuery();
            IList seznam = null;
            

            // Uses the year lookup first and falls back to the year of month-to. The aggregated
            // variant splits amounts at this year's DatumOd.
            var ucetniRok = (UcetniRok)hledacekRok.Data ?? ((UcetniMesic)hledacekMesicDo.Data)?.UcetniRok;
            var ucetniMesicOd = (UcetniMesic)hledacekMesicOd.Data;
            var ucetniMesicDo = (UcetniMesic)hledacekMesicDo.Data;


            switch (ZvolenaVarianta)
            {
                                
                case "Účetní změny":
                    // Keeps long-term assets, accounting-relevant change kinds, and rows with a
                    // document dated up to the end of month-to. Month-from is not used, so amounts
                    // accumulate from all earlier years.
                    zmenyMajetku = zmenyMajetku.Where(x => !x.Majetek.JeDrobny && x.DruhZmeny.JeUcetniZmena && x.Doklad != null && x.Doklad.Datum.Date <= ucetniMesicDo.DatumDo.Date);

                    // Groups by asset Oid. Max pulls the asset's own fields, which are equal
                    // within the group. Sums by DruhZmenyUcetni: codes 1 or 2 go to VstupniCena, 3
                    // to Odpisy, 6 to VstupniCenaVyrazen and 7 to ZustatkovaCenaVyrazeni. Each is
                    // split into Drive (document before the year start) and Letos (on or after
                    // it). After ToList, an asset is kept if it has any Letos amount, or if
                    // earlier input differs from earlier disposed input, or if earlier
                    // depreciation plus disposal residual differs from earlier input.
                    seznam = zmenyMajetku.GroupBy(z => new { kartaOid = z.Majetek.Oid }).Select(g => new
                    {
                        InventarniCislo = g.Max(x => x.Majetek.Cislo),
                        MajetekOid = g.Key.kartaOid,
                        Nazev = g.Max(x => x.Majetek.Nazev),
                        UcetKod = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Kod : ""),
                        UcetNazev = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Nazev : ""),
                        OdpisovaSkupinaNazev = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.OdpisovaSkupina.Nazev : ""),

                        VstupniCenaDrive = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) && x.Doklad.Datum.Date < ucetniRok.DatumOd.Date ? x.Castka : 0),
                        OdpisyDrive = g.Sum(x => (int)x.DruhZmeny.DruhZmenyUcetni == 3 && x.Doklad.Datum.Date < ucetniRok.DatumOd.Date ? x.Castka : 0),



                        VstupniCenaLetos = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) && x.Doklad.Datum.Date >= ucetniRok.DatumOd.Date ? x.Castka : 0),
                        OdpisyLetos = g.Sum(x => (int)x.DruhZmeny.DruhZmenyUcetni == 3 && x.Doklad.Datum.Date >= ucetniRok.DatumOd.Date ? x.Castka : 0),

                        ZustatkovaCenaVyrazeniLetos = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 7) && x.Doklad.Datum.Date >= ucetniRok.DatumOd.Date ? x.Castka : 0),
                        ZustatkovaCenaVyrazeniDrive = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 7) && x.Doklad.Datum.Date < ucetniRok.DatumOd.Date ? x.Castka : 0),

                        VstupniCenaVyrazenLetos = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 6) && x.Doklad.Datum.Date >= ucetniRok.DatumOd.Date ? x.Castka : 0),
                        VstupniCenaVyrazenDrive = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 6) && x.Doklad.Datum.Date < ucetniRok.DatumOd.Date ? x.Castka : 0),

                        DatumZarazeni = g.Max(x => (DateTime?)(x.DruhZmeny.JeZarazeni ? x.DatumZmeny : null)),
                        DatumVyrazeni = g.Max(x => (DateTime?)(x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : null))

                    }).ToList().Where(q => q.VstupniCenaDrive != q.VstupniCenaVyrazenDrive
                    || (q.OdpisyDrive + q.ZustatkovaCenaVyrazeniDrive) != q.VstupniCenaDrive
                    || q.VstupniCenaLetos != 0
                    || q.OdpisyLetos != 0
                    || q.ZustatkovaCenaVyrazeniLetos != 0
                    || q.VstupniCenaVyrazenLetos != 0).Select(q => new
                    {
                        q.InventarniCislo,
                        q.Nazev,
                        q.UcetKod,
                        q.UcetNazev,
                        q.OdpisovaSkupinaNazev,
                        q.VstupniCenaDrive,
                        ZustatekDrive = q.VstupniCenaDrive - q.VstupniCenaVyrazenDrive,
                        q.VstupniCenaLetos,
                        q.OdpisyDrive,
                        OpravkyDrive = q.OdpisyDrive + q.ZustatkovaCenaVyrazeniDrive - q.VstupniCenaVyrazenDrive,
                        q.OdpisyLetos,
                        ZustatekLetos = q.VstupniCenaDrive + q.VstupniCenaLetos - q.OdpisyDrive - q.OdpisyLetos,
                        q.ZustatkovaCenaVyrazeniLetos,
                        q.ZustatkovaCenaVyrazeniDrive,
                        q.VstupniCenaVyrazenLetos,
                        q.VstupniCenaVyrazenDrive,
                        q.DatumZarazeni,
                        q.DatumVyrazeni
                    })
                    .AsQueryable().AddWherePart(Podminky.CriteriaHaving).ToList();
                        
                 


                    // Derived columns, traced: earlier input 100000, earlier depreciation 40000
                    // and this year 10000 give ZustatekDrive 100000, OpravkyDrive 40000 and
                    // ZustatekLetos 50000. An asset with input 100000, disposed input 100000,
                    // depreciation 80000 and residual 20000, all earlier and with nothing this
                    // year, is dropped. Podminky.CriteriaHaving is applied to the projected rows,
                    // after the derived columns exist.
                    break;

                case "Evidenční změny":

                    // Filters on DatumZmeny (not the document date), from the start of month-from
                    // to the end of month-to inclusive.
                    zmenyMajetku = zmenyMajetku.Where(x => x.DatumZmeny.Value.Date >= ucetniMesicOd.DatumOd.Date && x.DatumZmeny.Value.Date <= ucetniMesicDo.DatumDo.Date);

                    // "Drobný i dlouhodobý" matches no case, so both asset types remain.
                    switch (comboDruhMajetku.Data.ToString())
                    {
                        case "Jen dlouhodobý":
                            zmenyMajetku = zmenyMajetku.Where(x => !x.Majetek.JeDrobny);
                            break;

                        case "Jen drobný":
                            zmenyMajetku = zmenyMajetku.Where(x => x.Majetek.JeDrobny);
                            break;
                    }


                    // One output row per change, with no grouping, carrying codes and names of the
                    // related records.
                    seznam = zmenyMajetku.Select(x => new
                    {
                        Doklad = x.Doklad.ThisString,
                        DatumZmeny = x.DatumZmeny,
                        DPKod = x.DruhZmeny.Kod,
                        DPNazev = x.DruhZmeny.Nazev,
                        InventarniCislo = x.Majetek.Cislo,
                        Nazev = x.Majetek.Nazev,
                        Mnozstvi = x.Mnozstvi,
                        Castka = x.Castka,
                        strKod = x.Stredisko.Kod,
                        strNazev = x.Stredisko.Nazev,
                        cinKod = x.Cinnost.Kod,
                        cinNazev = x.Cinnost.Nazev,
                        zakKod = x.Zakazka.Kod,
                        zakNazev = x.Zakazka.Nazev,
                        mistoKod = x.Umisteni.Kod,
                        mistoNazev = x.Umisteni.Nazev,
                        osobaKod = x.Osoba.Kod,
                        osobaNazev = x.Osoba.CeleJmeno,
                        LetOdpisovani = x.LetOdpisovani

                    }).ToList();
                    break;

            }

            // Stays null when ZvolenaVarianta matches neither case label.
            return seznam;

        }


        /// <summary>
        /// Asset-type selector read by the "Evidenční změny" branch of DejData.
        /// </summary>
        private AXComboEdit comboDruhMajetku;
        private AXLookUpControl hledacekRok;
        private AXLookUpControl hledacekMesicOd;
        private AXLookUpControl hledacekMesicDo;
        /// <summary>
        /// Condition handle for DruhZmeny, toggled per variant.
        /// </summary>
        private PodminkaSestavy<DruhZmenyMajetku> podminkaDP;
    }
}
