/*
 * Adds accounting behaviour to the application's data types: each class marked AXProxy extends the
 * menu, lookup or hidden-member hooks of ChovaniDatVAplikaci for one type, and the
 * PojmenovanaAkceVazby subclasses turn the caller's selected rows into DevExpress criteria for
 * linked records. Each menu override first takes the base list and then appends its own buttons,
 * whose Clicked handlers read the focused object back through the button's Form or ForControl.
 * Each NastavHledacek override sets its criteria, sort column or display expression first and
 * calls the base last. The handlers for RadekDPH share one static field, which remembers the row
 * last filled by the F9 action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PriznaniKDPH))]
    public class ChovaniPriznaniKDPH : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Adds the "Porovnání evidence DPH" button only when the element sits on a FormData form;
        /// on any other form the base list is returned unchanged.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> result = base.DejMenuAkci(proPrvek);
            if (proPrvek?.Form is Alvilia.Aplikace.Forms.FormData fd)
            {
                AXMenuButton mbVazbyNaDany = new AXMenuButton(proPrvek.Form, null);
                mbVazbyNaDany.Caption = "Porovnání evidence DPH";
                mbVazbyNaDany.Clicked += KontrolaRadku_Clicked;
                mbVazbyNaDany.Enabled = true;
                mbVazbyNaDany.ImageName = "Check";
                mbVazbyNaDany.ForControl = proPrvek;
                result.Add(mbVazbyNaDany);
            }
            return result;
        }

        /// <summary>
        /// Resolves the focused PriznaniKDPH through the form's DataSpace and stops without doing
        /// anything if it is not one. Otherwise it awaits the SestavaPorovnaniDPH task, passes the
        /// record's Oid to the resulting form and shows it; if RunEx yields no
        /// FormSestavaPorovnaniDPH, nothing is shown.
        /// </summary>
        private async void KontrolaRadku_Clicked(object sender, System.EventArgs e)
        {
            Alvilia.Aplikace.Forms.FormData fd = ((AXMenuItem)sender)?.Form as Alvilia.Aplikace.Forms.FormData;
            IAXDataDescription iAXDataDescription = fd?.FocusedDataObject;
            PriznaniKDPH p = iAXDataDescription?.GetDataObject(fd.DataSpace) as PriznaniKDPH;
            if (p != null)
            {
                Ulohy.FormSestavaPorovnaniDPH s = await new Ulohy.SestavaPorovnaniDPH().RunEx() as Ulohy.FormSestavaPorovnaniDPH;
                s?.NastavPriznani(p?.Oid);
                s?.Show();
            }
        }
    }

    [AXProxy(typeof(RadekDPH))]
    public class ChovaniRadkuDPH : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Both buttons are added only on a FormDoklad and only when the element provides a focused
        /// RadekDPH. They are disabled while the form is read-only.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> result = base.DejMenuAkci(proPrvek);
            Alvilia.Aplikace.Forms.FormDoklad fd = proPrvek.Form as Alvilia.Aplikace.Forms.FormDoklad;
            if (fd != null)
            {
                if (proPrvek is IAXFocusedDataProvider && ((IAXFocusedDataProvider)proPrvek).FocusedDataObject is RadekDPH)
                {
                    AXMenuButton mbVazbyNaDany = new AXMenuButton(proPrvek.Form, null);
                    mbVazbyNaDany.Caption = "Doplň částku";
                    mbVazbyNaDany.ImageName = "Action";
                    mbVazbyNaDany.ShortCut = "F9";
                    mbVazbyNaDany.ForControl = proPrvek;
                    mbVazbyNaDany.Clicked += Button_Clicked;
                    mbVazbyNaDany.Enabled = !fd.ReadOnly;
                    result.Add(mbVazbyNaDany);

                    AXMenuButton mbVazbyNaDany2 = new AXMenuButton(proPrvek.Form, null);
                    mbVazbyNaDany2.Caption = "Rozepsat částečné krácení";
                    mbVazbyNaDany2.ImageName = "MoveDown";
                    mbVazbyNaDany2.ForControl = proPrvek;
                    mbVazbyNaDany2.Clicked += ButtonMixKratit_Clicked;
                    mbVazbyNaDany2.Enabled = !fd.ReadOnly;
                    result.Add(mbVazbyNaDany2);
                }
            }
            return result;
        }

        /// <summary>
        /// Splits one VAT group into two rows, one with and one without Kratit. Rows linked to a
        /// DokladZaloha and rows on documents other than FakturaDosla are left alone, but
        /// validation is requested either way.
        /// </summary>
        private void ButtonMixKratit_Clicked(object sender, System.EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem mbVazbyNaDany = (AXMenuItem)sender;
                object dataovjekt = ((IAXFocusedDataProvider)mbVazbyNaDany.ForControl).FocusedDataObject;
                RadekDPH radReal = dataovjekt as RadekDPH;
                if (radReal != null && radReal.DokladZaloha == null)
                {
                    FakturaDosla faktura = radReal.Doklad as FakturaDosla;
                    if (faktura != null)
                    {
                        // The split happens only while exactly one non-advance row exists in the
                        // group, so a second click after a split adds nothing. The new row is
                        // added to the invoice before its group, inverted Kratit and Fake flag are
                        // set.
                        if (faktura.RadkyDPH.Where(x => x.SkupinaDPH == radReal.SkupinaDPH && x.DokladZaloha == null).Count() == 1)
                        {
                            RadekDPH novyRadek = new RadekDPH(radReal.Session);
                            faktura.RadkyDPH.Add(novyRadek);
                            novyRadek.SkupinaDPH = radReal.SkupinaDPH;
                            novyRadek.Kratit = !radReal.Kratit;
                            novyRadek.Fake = true;
                        }
                    }
                }
                mbVazbyNaDany.Form?.RequestValidation();
            }
        }

        /// <summary>
        /// Static, so one value is shared by every instance and every form. It holds the hash of
        /// the row last filled with F9, and 0 means no pending row.
        /// </summary>
        static int lastradekf9 = 0;

        /// <summary>
        /// Fills the focused row with the rest of the document amount via doplnZbytekDokladu.
        /// Pressing it again on the same row, on a FormDokladFakturaDosla, also moves to the
        /// "Řádky" tab.
        /// </summary>
        private void Button_Clicked(object sender, System.EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem mbVazbyNaDany = (AXMenuItem)sender;
                RadekDPH radReal = ((IAXFocusedDataProvider)mbVazbyNaDany.ForControl).FocusedDataObject as RadekDPH;
                if (radReal != null && radReal.DokladZaloha == null)
                {
                    radReal.doplnZbytekDokladu();
                    // The first press stores the row's hash. A second consecutive press on a row
                    // with the same hash matches, clears the field and switches tabs, so a third
                    // press starts over. On other form types the field is not cleared, so every
                    // later press on that row matches again.
                    if (lastradekf9 == radReal.GetHashCode())
                    {
                        FormDokladFakturaDosla fd = mbVazbyNaDany.Form as FormDokladFakturaDosla;
                        if (fd != null)
                        {
                            lastradekf9 = 0;
                            fd.MainPane.SelectedTabCaption = "Řádky";
                            // The selected caption is set and then cleared straight away, so the
                            // tab is selected once without keeping a fixed selection.
                            fd.MainPane.SelectedTabCaption = null;
                        }
                    }
                    else
                    {
                        lastradekf9 = radReal.GetHashCode();
                    }
                }
                mbVazbyNaDany.Form?.RequestValidation();
            }
        }

        /// <summary>
        /// For the SkupinaDPH lookup on a RadekDPH, results are sorted by DlouhyPopis. The base
        /// call still runs afterwards for every member.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "SkupinaDPH" && data is RadekDPH)
            {
                RadekDPH rad = (RadekDPH)data;
                info.KdeRadit = "DlouhyPopis";
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

    }

    [AXProxy(typeof(UcetniZapis))]
    public class ChovaniUcetnichZapisu : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> result = base.DejMenuAkci(proPrvek);

            // The "Nový zápis" item appears only in a column view whose viewer is in Detail mode.
            if (proPrvek is AXColumnsView && ((AXColumnsView)proPrvek).Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Detail)
            {
                AXMenuItem mbNovyZapis = new AXMenuItem(proPrvek.Form, "NovyZapis");
                mbNovyZapis.ImageName = "Add";
                mbNovyZapis.Caption = "Nový zápis";
                mbNovyZapis.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
                mbNovyZapis.Clicked += tlacitkoNovyZapis_Clicked;
                mbNovyZapis.Enabled = true;
                result.Add(mbNovyZapis);
            }
            return result;
        }

        /// <summary>
        /// Adds entries only when the form is a FormDoklad that has a document and is being created
        /// or corrected (Zalozeni or Oprava). In every other state the click does nothing.
        /// </summary>
        private void tlacitkoNovyZapis_Clicked(object sender, System.EventArgs e)
        {
            Alvilia.Aplikace.Forms.FormDoklad fo = ((AXMenuItem)sender).Form as Alvilia.Aplikace.Forms.FormDoklad;
            if (fo != null)
            {
                if (fo.Doklad != null)
                {
                    if (fo.StavEditace == TypPraceSDatyEnum.Zalozeni || fo.StavEditace == TypPraceSDatyEnum.Oprava)
                    {
                        Doklad dok = (Doklad)fo.Doklad;
                        // The nullable cast makes an empty collection give 0 instead of throwing.
                        // The date is taken from row 0 of the highest entry and falls back to the
                        // document date.
                        int maxZapis = dok.UcetniZapisy.Max(x => (int?)x.Zapis) ?? 0;
                        DateTime pzDate = dok.UcetniZapisy.FirstOrDefault(x => x.Zapis == maxZapis && x.Radek == 0)?.Datum ?? dok.Datum;
                        UcetniZapis zapis;
                        if (dok is BankovniDoklad)
                        {
                            // Bank documents get an MD and Dal pair starting at an odd number. For
                            // example, with a maximum of 3 the value is raised to 4, giving
                            // entries 5 and 6 with Razeni 5000000 and 6000000. With a maximum of 0
                            // the entries are 1 and 2.
                            if (maxZapis % 2 == 1) maxZapis++;
                            zapis = new UcetniZapis(dok.Session);
                            zapis.Zapis = maxZapis + 1;
                            zapis.Radek = 0;
                            zapis.Razeni = (maxZapis + 1) * 1000000;
                            // Both entries are added to the document before Datum, Strana and Ucet
                            // are set, and both take the bank document's Ucet.
                            dok.UcetniZapisy.Add(zapis);
                            zapis.Datum = pzDate;
                            zapis.Strana = StranaObratuUctuEnum.MD;
                            zapis.Ucet = ((BankovniDoklad)dok).Ucet;

                            zapis = new UcetniZapis(dok.Session);
                            zapis.Zapis = maxZapis + 2;
                            zapis.Radek = 0;
                            zapis.Razeni = (maxZapis + 2) * 1000000;
                            dok.UcetniZapisy.Add(zapis);
                            zapis.Datum = pzDate;
                            zapis.Strana = StranaObratuUctuEnum.Dal;
                            zapis.Ucet = ((BankovniDoklad)dok).Ucet;
                        }
                        else
                        {
                            // Other documents get a single header row with the next number. Its
                            // date, side and account are not set here.
                            zapis = new UcetniZapis(dok.Session);
                            zapis.Zapis = maxZapis + 1;
                            zapis.Radek = 0;
                            dok.UcetniZapisy.Add(zapis);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the company Ico and Dic paths to the members the base already hides.
        /// </summary>
        public override List<string> DejSkryteCleny()
        {
            List<string> result = base.DejSkryteCleny();
            result.Add("Subjekt.Firma.Ico");
            result.Add("Subjekt.Firma.Dic");
            return result;
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            UcetniZapis uz = data as UcetniZapis;
            if (uz != null)
            {
                if (jakoClen == "PolozkaSalda")
                {
                    // The criteria become NOT (CastkaZbyvaUhradit = 0), so only balance items with
                    // an amount still left to pay are offered.
                    info.Criteria = new BinaryOperator("CastkaZbyvaUhradit", 0, BinaryOperatorType.Equal);
                    info.Criteria = new UnaryOperator(UnaryOperatorType.Not, info.Criteria);
                    info.NazevFiltruHledacku = "Hledáček - neuhrazené";
                    info.KdeRadit = "DlouhyPopis";
                    // The placeholders are filled out of order, giving DlouhyPopis + ' Zbývá
                    // '+IsNull(ZpusobUhrady.Kod,'')+': ' + ToStr(Round(CastkaZbyvaUhradit, 2)).
                    info.NazevZobrazovanehoSloupce = string.Format("{0} + ' Zbývá '+{2}+': ' + ToStr({1})", "DlouhyPopis", "Round(CastkaZbyvaUhradit, 2)", "IsNull(ZpusobUhrady.Kod,'')");
                }
                if (jakoClen == "UcetniMesic")
                {
                    // Offers only months whose accounting year spans the entry's Datum, inclusive
                    // at both ends.
                    info.Criteria = new BinaryOperator("UcetniRok.DatumOd", uz.Datum, BinaryOperatorType.LessOrEqual) & new BinaryOperator("UcetniRok.DatumDo", uz.Datum, BinaryOperatorType.GreaterOrEqual);
                    info.KdeRadit = "Cislo";
                }
                // Applies only to detail rows (Radek above 0) of an ObecnyUcetniDoklad. A Dal
                // entry offers sale groups and any other side offers purchase groups. The result
                // is then narrowed to groups whose MistoPlneni matches the document's or is
                // Neurceno.
                if (jakoClen == "SkupinaDPH" && uz.Radek > 0)
                {
                    ObecnyUcetniDoklad dok = uz.Doklad as ObecnyUcetniDoklad;
                    if (dok != null)
                    {
                        if (uz.Strana == StranaObratuUctuEnum.Dal)
                        {
                            info.Criteria = new BinaryOperator("NabizetProProdej", true);
                        }
                        else
                        {
                            info.Criteria = new BinaryOperator("NabizetProNakup", true);
                        }
                        info.Criteria = info.Criteria & (new BinaryOperator("MistoPlneni", dok.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno));
                    }
                }
                // When the setting PovinnaCinnost is on and the entry has a Stredisko, activities
                // are limited to those listing that Stredisko among PripustnaStrediska, on top of
                // any criteria already set.
                if (jakoClen == "Cinnost" && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                {
                    Stredisko stredisko = uz.Stredisko;
                    if (stredisko != null)
                    {
                        info.Criteria = info.Criteria & CriteriaOperator.Parse("PripustnaStrediska[Stredisko.Oid = " + stredisko.Oid.ToString() +"].Exists()");
                    }
                }
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// Reads the CSV lines after the header, splitting on ';' and turning the text NULL into
        /// null balance links and "1" into true. Each row becomes a UcetniZapis on the one document
        /// loaded by key, with the currency loaded by key and KurzMeny 1. All rows are committed
        /// together at the end, so a row that fails conversion throws before CommitChanges is
        /// reached.
        /// </summary>
        [GodFunction]
        public static void Importzapisu3HRSystem()
        {
            var vazby = System.IO.File.ReadAllLines(@"c:\zrus\doklad3.csv").Skip(1).Select(x => x.Split(';').ToArray()).Select(x => new
            {
                ucet = Convert.ToInt32(x[3]),
                datum = Convert.ToDateTime(x[5]),
                zapis = Convert.ToInt32(x[6]),
                radek = Convert.ToInt32(x[7]),
                razeni = Convert.ToInt32(x[8]),
                strana = Convert.ToInt32(x[9]),
                ucetnimesic = Convert.ToInt32(x[10]),
                castka = Convert.ToDecimal(x[12]),
                castkakc = Convert.ToDecimal(x[15]),
                polozkasalda = x[16] == "NULL" ? (int?)null : Convert.ToInt32(x[16]),
                pohybsalda = x[18] == "NULL" ? (int?)null : Convert.ToInt32(x[18]),
                vlastnipohybsalda = x[19] == "1" ? true : false
            });
            using (Torravio.Framework.AXSpace spc = new DatovyProstor())
            {
                ObecnyUcetniDoklad dokl = spc.GetObjectByKey<ObecnyUcetniDoklad>(87);
                int poplne = 0;
                var mena = spc.GetObjectByKey<Mena>(1);
                var count = vazby.Count();
                foreach (var vazba in vazby)
                {
                    poplne++;
                    UcetniZapis uz = new UcetniZapis(spc);
                    uz.Doklad = dokl;
                    uz.Ucet = spc.GetObjectByKey<Ucet>(vazba.ucet);
                    uz.UcetniMesic = spc.GetObjectByKey<UcetniMesic>(vazba.ucetnimesic);
                    uz.Datum = vazba.datum;
                    uz.Zapis = vazba.zapis;
                    uz.Radek = vazba.radek;
                    uz.Razeni = vazba.razeni;
                    uz.Strana = (StranaObratuUctuEnum)vazba.strana;
                    uz.Castka = vazba.castka;
                    uz.CastkaKC = vazba.castkakc;
                    uz.PolozkaSalda = spc.GetObjectByKey<PolozkaSaldokonta>(vazba.polozkasalda);
                    uz.PohybSalda = spc.GetObjectByKey<PohybSaldokonta>(vazba.pohybsalda);
                    uz.VlastniPohybSalda = vazba.vlastnipohybsalda;
                    uz.KurzMeny = 1;
                    uz.Mena = mena;
                }
                spc.CommitChanges();
            }
        }

    }
    [AXProxy(typeof(UcetniVykaz))]
    public class ChovaniUcetniVykazu : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> result = base.DejMenuAkci(proPrvek);

            Alvilia.Aplikace.Forms.FormKarta fo = proPrvek.Form as Alvilia.Aplikace.Forms.FormKarta;
            return result;
        }

    }
    #region Akce u salda

    public class DetailniObratyZaMesicUcetAkce : PojmenovanaAkceVazby<UcetniZapis>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // The two arrays are built from the same selection in the same order, so index i pairs
            // one row's account with its month. A missing value reads as 0.
            int[] uctyOid = DejVybranaDataVolajicihoPrvku().Select(x => x.GetValue<int>("Ucet.Oid", 0, true)).ToArray();
            int[] ucetniMesice = DejVybranaDataVolajicihoPrvku().Select(x => x.GetValue<int>("UcetniMesic.Oid", 0, true)).ToArray();
            CriteriaOperator filtr = null;
            for (int i = 0; i < uctyOid.Length; i++)
            {
                // The filter starts as null, so the first pair becomes the whole filter and later
                // pairs are ORed in. For example, rows (5, 12) and (7, 12) give (Ucet.Oid=5 AND
                // UcetniMesic.Oid=12) OR (Ucet.Oid=7 AND UcetniMesic.Oid=12). With no selection
                // the result stays null.
                filtr |= new BinaryOperator("Ucet.Oid", uctyOid[i]) & new BinaryOperator("UcetniMesic.Oid", ucetniMesice[i]);
            }
            return filtr;
        }
    }

    public class UcetniObratyUctuAkce : PojmenovanaAkceVazby<UcetniZapis>
    {
        /// <summary>
        /// Links the selected accounts to their entries by matching Ucet.Oid against the selected
        /// Oids.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            IEnumerable<int> oidVybranychUctuDB = DejOidVybranychDatVolajicihoPrvku();
            return new InOperator("Ucet.Oid", oidVybranychUctuDB);
        }
    }

    public class PohybyPolozkySaldaAkce : PojmenovanaAkceVazby<PohybSaldokonta>
    {
        /// <summary>
        /// Returns the balance movements whose PolozkaSalda is among the selected keys.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PolozkaSalda.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    public class PreceneniPolozkySaldaAkce : PojmenovanaAkceVazby<RadekPreceneniSalda>
    {
        /// <summary>
        /// Same key match as the movements action, applied to revaluation rows.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PolozkaSalda.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    public class UcetniObratyPolozkySaldaAkce : PojmenovanaAkceVazby<UcetniZapis>
    {
        /// <summary>
        /// Returns accounting entries posted against the selected balance items.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PolozkaSalda.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    public class UcetniObratyZakazkyAkce : PojmenovanaAkceVazby<UcetniZapis>
    {
        /// <summary>
        /// Returns accounting entries whose Zakazka is among the selected keys.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }

    #endregion

}
