/*
 * Adjusts how the application's screens handle document series, bank statement rows, cash document
 * rows, offset rows, offset documents and asset change rows. Each class is bound to one data type
 * through AXProxy and overrides framework hooks. NastavHledacek narrows or configures the lookup
 * shown for the member named in jakoClen. UrciVyhledanouHodnotu turns a picked value into the one
 * stored, and DejMenuAkci adds context menu actions. The bank row class also adds actions that
 * split a row into sub-rows linked through RozpisParent, numbered by PoradiVRozpisu and marked on
 * the parent with MaRozpis.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;

    using Torravio.Framework;

    using Alvilia.Aplikace.Forms;

    using Torravio.Framework.Application;

    /// <summary>
    /// Behaviour for document series: series lookups and creation of series for a new year from
    /// selected ones.
    /// </summary>
    [AXProxy(typeof(RadaDokladu))]
    class ChovaniRadDokladu : ChovaniDatVAplikaci
    {
        public override System.Collections.Generic.List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);
            return menu;
        }

        /// <summary>
        /// Creates a new-year series for each selected series in a code-list form, adds the
        /// successes to the grid's collection and reports success and failure counts in one dialog.
        /// </summary>
        private void MenuKopieRad_Clicked(object sender, EventArgs e)
        {
            // Only a FormCiselnik is handled, and only in Oprava editing state; otherwise the
            // click does nothing and shows no message.
            if (((AXMenuItem)sender).Form is FormCiselnik)
            {
                var form = ((AXMenuItem)sender).Form as FormCiselnik;

                // Pouze při editaci existujících dat
                if (form.StavEditace != TypPraceSDatyEnum.Oprava)
                {
                    return;
                }

                // With no selection, or data that is not an XPO collection, nothing happens and no
                // dialog appears.
                if (form.Tabulka.Data is XPBaseCollection && form.Tabulka.SelectedDataObjects.Count > 0)
                {
                    var kolekce = (XPBaseCollection)form.Tabulka.Data;
                    // Change notifications are paused while several series are added and resumed
                    // once the loop ends, so the collection is not notified separately for each
                    // added item.
                    kolekce.SuspendChangedEvents();

                    string chybaDoplnek = "";
                    string vysledek = "";
                    int zkopirovano = 0;
                    int nezkopirovano = 0;

                    foreach (IAXDataDescription polozka in form.Tabulka.SelectedDataObjects)
                    {
                        // Selected objects that are not RadaDokladu are skipped and count toward
                        // neither total.
                        if (!(polozka is RadaDokladu zdrojovaRada))
                        {
                            continue;
                        }

                        string chyba = "";
                        // A null result means the copy failed, and chyba is filled by reference
                        // with the reason.
                        var novaRada = RadaDokladu.VytvorRaduProNovyRok(zdrojovaRada, ref chyba, null);
                        if (novaRada != null)
                        {
                            kolekce.BaseAdd(novaRada);
                            zkopirovano++;
                        }
                        else
                        {
                            // Each failure adds one line naming the source series and its reason,
                            // and these lines are shown only when at least one copy failed.
                            chybaDoplnek += string.Format("Chyba u řady {0}: {1}{2}", zdrojovaRada, chyba, Environment.NewLine);
                            nezkopirovano++;
                        }

                    }

                    // Placeholder {0} is the newline. For example, 3 selected series with 2
                    // successes give "Vytvořeno 2 nových řad", a new line and "Nevytvořeno 1 řad",
                    // followed by a blank line and the error lines.
                    vysledek = string.Format("Vytvořeno {1} nových řad{0}Nevytvořeno {2} řad", Environment.NewLine, zkopirovano, nezkopirovano);
                    if (nezkopirovano > 0)
                    {
                        vysledek += string.Format("{0}{0}{1}", Environment.NewLine, chybaDoplnek);
                    }

                    // Notifications resume before the modal dialog, so the grid reflects the added
                    // series while the summary is shown.
                    kolekce.ResumeChangedEvents();

                    SupervisorCore.ShowDialogMessage(vysledek, "Řady pro nový rok", SupervisorCore.AXDialogButtons.OK);
                }
            }
        }

        /// <summary>
        /// The base setup runs first, so the criteria and lookup types set below replace whatever
        /// the base configured for these members.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // The document type lookup offers only registered data types whose persistent class
            // implements IBlokovaneCislo and has no descendants in the session's XPO metadata.
            // Entries with no persistent type are skipped.
            if (jakoClen == "TypDokladu")
            {
                var listOid = new ArrayList();
                foreach (DataInfo infos in SupervisorKlasikCore.DejDataInfos())
                {
                    var infotype = infos.XPObjectType?.SystemType;
                    if (infotype != null)
                    {
                        var xPClassInfo = zPrvku.Form.DataSpace.Session.GetClassInfo(infotype);
                        if (typeof(IBlokovaneCislo).IsAssignableFrom(infotype) && !xPClassInfo.HasDescendants)
                        {
                            listOid.Add(infos.Oid);
                        }
                    }
                }

                info.Criteria = new InOperator("Oid", listOid);
            }

            // The default template lookup is limited to the template class that matches the
            // series' document type, and the method returns as soon as one type matches.
            if (jakoClen == "SablonaDefault")
            {
                if (data is RadaDokladu)
                {
                    var rada = (RadaDokladu)data;
                    if (rada.TypDokladu != null)
                    {
                        // The comparison uses exact types, so a subclass of any listed document
                        // type matches no branch and falls through to the empty criterion below.
                        var systemType = rada.TypDokladu.XPObjectType.SystemType;
                        if (systemType == typeof(ObjednavkaDosla))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaObjednavkaDosla) };
                            return;
                        }
                        else if (systemType == typeof(DodaciList))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaDodaciList) };
                            return;
                        }
                        else if (systemType == typeof(ZalohaVystavena))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaZalohaVystavena) };
                            return;
                        }
                        else if (systemType == typeof(ZalohaDosla))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaZalohaDosla) };
                            return;
                        }
                        else if (systemType == typeof(FakturaVystavena))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaFakturaVystavena) };
                            return;
                        }
                        else if (systemType == typeof(ObjednavkaVystavena))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaObjednavkaVystavena) };
                            return;
                        }
                        else if (systemType == typeof(Prijemka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaPrijemka) };
                            return;
                        }
                        else if (systemType == typeof(Prevodka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaPrevodka) };
                            return;
                        }
                        else if (systemType == typeof(Vydejka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaVydejka) };
                            return;
                        }
                        else if (systemType == typeof(PokladniDoklad))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaPokladniDoklad) };
                            return;
                        }
                        else if (systemType == typeof(BankovniDoklad))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaBankovniDoklad) };
                            return;
                        }
                        else if (systemType == typeof(PrikazKUhrade))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaPrikazKUhrade) };
                            return;
                        }
                        else if (systemType == typeof(FakturaDosla))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaFakturaDosla) };
                            return;
                        }
                        else if (systemType == typeof(Reklamace))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaReklamace) };
                            return;
                        }
                        else if (systemType == typeof(Nabidka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaNabidka) };
                            return;
                        }
                        else if (systemType == typeof(VyrobniPrikaz))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaVyrobniPrikaz) };
                            return;
                        }
                        else if (systemType == typeof(ZmenaMajetku))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaZmenaMajetku) };
                            return;
                        }
                        else if (systemType == typeof(ObecnyUcetniDoklad))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaObecnyUcetniDoklad) };
                            return;
                        }
                        else if (systemType == typeof(ServisniZakazka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaServisniZakazka) };
                            return;
                        }
                        else if (systemType == typeof(Zapujcka))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaZapujcka) };
                            return;
                        }
                        else if (systemType == typeof(VykazPrace))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaVykazPrace) };
                            return;
                        }
                        else if (systemType == typeof(MzdovyDoklad))
                        {
                            info.LookupInfoTypes = new List<Type> { typeof(SablonaMzdovyDoklad) };
                            return;
                        }
                    }

                    // This is reached when the series has no document type or its type has no
                    // template class. The criterion "0=1" is always false, so the lookup offers
                    // nothing.
                    info.Criteria = CriteriaOperator.Parse("0=1");
                }
            }
        }
    }

    //Třída Proxy pro `RadekBankovnihoDokladu`
    [AXProxy(typeof(RadekBankovnihoDokladu))]
    public class ChovaniRadekBankovnihoDokladu : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Criteria are set here before the base call, so the base hook runs last and sees these
        /// settings.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekBankovnihoDokladu)
            {
                RadekBankovnihoDokladu radek = (RadekBankovnihoDokladu)data;
                // The settlement item lookup offers only items with a nonzero remaining amount and
                // shows a composite text column built from the expressions below.
                if (jakoClen == "PolozkaSalda")
                {
                    info.Criteria = new BinaryOperator("CastkaZbyvaUhradit", 0, BinaryOperatorType.Equal).Not();
                    info.NazevFiltruHledacku = "Hledáček - neuhrazené";
                    info.KdeRadit = "ThisString";

                    // Builds the due date as a zero-padded day and month followed by the year. For
                    // example, day 5 and month 3 give "05.03." and then the year.
                    string expSplatnost = "PadLeft(ToStr(GetDay(DatumSplatnosti)),2,'0') + '.' + PadLeft(ToStr(GetMonth(DatumSplatnosti)),2,'0') + '.' + ToStr(GetYear(DatumSplatnosti))";
                    string exp1 = @"IsNull(DlouhyPopis,'')";
                    // If the description contains " -- Předpis:", the due date is inserted before
                    // that part, so "X -- Předpis: Y" becomes "X | Spl.:<date> | Předpis: Y".
                    // Otherwise " | Spl.:<date>" is appended. A null description is treated as
                    // empty.
                    string expDplnek = String.Format(@"Iif(Contains({0}, ' -- Předpis:'), Replace({0}, ' -- Předpis:', ' | Spl.:' + {1} + ' | Předpis:'), {0} + ' | Spl.:' + {1})", exp1, expSplatnost);
                    // Placeholders {1} and {2} are swapped in the arguments. The text appends " |
                    // Zbývá ", the payment method code (empty if none), a colon and the remaining
                    // amount rounded to two decimals.
                    info.NazevZobrazovanehoSloupce = String.Format(@"{0} + ' | Zbývá '+{2}+': ' + ToStr({1})", expDplnek, "Round(CastkaZbyvaUhradit, 2)", "IsNull(ZpusobUhrady.Kod,'')");
                }

                // VAT groups are limited by side: Příjem rows get groups offered for sales, and
                // all other sides get groups offered for purchases. The list is sorted by Poradi
                // ascending.
                if (jakoClen == "SkupinaDPH")
                {
                    if (radek.Strana == StranaBankovniTransakceEnum.Příjem)
                    {
                        info.Criteria = new BinaryOperator("NabizetProProdej", true);
                    }
                    else
                    {
                        info.Criteria = new BinaryOperator("NabizetProNakup", true);
                    }

                    if (radek.Doklad != null)
                    {
                        // When the row has a document, groups must also match the document's place
                        // of supply or be Neurceno. The document is cast to Doklad to read
                        // MistoPlneni.
                        info.Criteria = info.Criteria & (new BinaryOperator("MistoPlneni", ((Doklad)radek.Doklad).MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno));
                    }

                    info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
                }
            }

            // This check sits outside the bank row block. It applies only when the data is a
            // PohybProduktu and the PovinnaCinnost setting is on.
            if (jakoClen == "Cinnost" && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
            {
                var pp = data as PohybProduktu;

                if (pp != null)
                {
                    var stred = pp.Stredisko;
                    if (stred != null)
                    {
                        // Limits activities to those listing the row's cost centre among their
                        // permitted centres, with the centre's Oid written into the parsed
                        // criterion text.
                        info.Criteria = info.Criteria & CriteriaOperator.Parse("PripustnaStrediska[Stredisko.Oid = " + stred.Oid.ToString() + "].Exists()");
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// When a Subjekt is picked for ProvozovnaKontaktniOsoba on a Doklad, the subject's default
        /// link is loaded into the document's session and returned as VazbaOsoby. If the loaded
        /// object is not a VazbaOsoby, the `as` cast returns null rather than falling back.
        /// </summary>
        public override object UrciVyhledanouHodnotu(object hodnota, string jakoClen, IAXDataDescription Dat)
        {
            if (jakoClen == "ProvozovnaKontaktniOsoba" && Dat is Doklad && hodnota is Subjekt)
            {
                var doklad = (Doklad)Dat;
                var subjekt = ((Subjekt)hodnota);

                var vazba = subjekt.VychoziVazba;
                // A subject without a default link falls through to the base resolution.
                if (vazba != null)
                {
                    return vazba.GetDataObject(doklad.Session) as VazbaOsoby;
                }
            }

            return base.UrciVyhledanouHodnotu(hodnota, jakoClen, Dat);
        }

        /// <summary>
        /// Two actions are added only for a column view on a document form whose focused row is a
        /// bank row of a BankovniDoklad. Any other element gets the inherited menu unchanged.
        /// </summary>
        public override System.Collections.Generic.List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);

            if (proPrvek?.Form is FormDoklad && proPrvek is AXColumnsView)
            {
                var selRadek = ((AXColumnsView)proPrvek).FocusedDataObject as RadekBankovnihoDokladu;
                if (selRadek != null && selRadek.Doklad is BankovniDoklad)
                {
                    var menuItem = new AXMenuButton(proPrvek.Form, null)
                    {
                        Caption = "Rozepsat F9",
                        ImageName = "Wizard",
                        ShortCut = "F9",
                        Enabled = true,
                        ForControl = proPrvek,
                    };

                    menuItem.Clicked += ButtonRozepsat_Clicked;
                    menu.Add(menuItem);

                    // "Načíst rozpis" is enabled only when the focused row already has sub-rows
                    // (MaRozpis is true).
                    var menuItem2 = new AXMenuButton(proPrvek.Form, null)
                    {
                        Caption = "Načíst rozpis",
                        ImageName = "Wizard",
                        Enabled = ((proPrvek as AXColumnsView)?.FocusedDataObject as RadekBankovnihoDokladu)?.MaRozpis == true,
                        ForControl = proPrvek,
                    };

                    menuItem2.Clicked += ButtonNacistRozpis_Clicked;
                    menu.Add(menuItem2);
                }
            }

            return menu;
        }

        /// <summary>
        /// Adds a sub-row under the focused bank row. Sub-rows always hang under one top-level
        /// parent. If the focused row is itself a sub-row, the new row joins that row's parent;
        /// otherwise the focused row becomes the parent and is flagged MaRozpis.
        /// </summary>
        private void ButtonRozepsat_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                var menuItem = (AXMenuItem)sender;

                if ((menuItem.Form as FormDoklad).Doklad is BankovniDoklad bd)
                {
                    var selRadek = (RadekBankovnihoDokladu)((AXColumnsView)menuItem.ForControl).FocusedDataObject;

                    if (selRadek != null && menuItem.ForControl is AXColumnsView)
                    {
                        var view = (AXColumnsView)menuItem.ForControl;
                        var radek = new RadekBankovnihoDokladu(bd.Session);

                        var parent = selRadek;
                        if (selRadek.RozpisParent != null)
                        {
                            radek.RozpisParent = selRadek.RozpisParent;
                            parent = selRadek.RozpisParent;
                        }
                        else
                        {
                            radek.RozpisParent = selRadek;
                            selRadek.MaRozpis = true;
                        }

                        // The statement line comes from the parent, not the focused row. The order
                        // below casts to int?, so Max over no sub-rows gives null and the first
                        // sub-row gets 1. With sub-rows numbered 1 and 2, the new one gets 3.
                        radek.RadekVypisu = parent.RadekVypisu;

                        // Zjistit poslední `PoradiVRozpisu` a nastavit nový řádek o 1 výše
                        radek.PoradiVRozpisu =
                            (selRadek.Doklad.Radky.Where(x => x.RozpisParent != null && x.RozpisParent == parent)
                                .Max(x => (int?)x.PoradiVRozpisu) ?? 0) + 1;

                        // The date and side are copied from the focused row, which can be a
                        // sibling sub-row rather than the parent.
                        radek.Datum = selRadek.Datum;

                        // Strana - Kredit nebo Debet
                        radek.Strana = selRadek.Strana;

                        // Po vložení se fokus přesune na sloupec Castka nového řádku
                        view.ToBeFocused = new ValueTuple<object, string, object>(radek, "Castka", parent);

                        // Only this Add makes the row part of the document's rows. Until then it
                        // exists only in the document's session.
                        bd.Radky.Add(radek);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the payment breakdown dialog for the focused bank row as a nested modal window
        /// without an OK button. The using block disposes it after it closes.
        /// </summary>
        private void ButtonNacistRozpis_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                var menuItem = (AXMenuItem)sender;
                if ((menuItem.Form as FormDoklad).Doklad is BankovniDoklad)
                {
                    var selRadek = (RadekBankovnihoDokladu)((AXColumnsView)menuItem.ForControl).FocusedDataObject;
                    if (selRadek != null)
                    {
                        using (var frm = new DialogNacteniRozpisPlateb(null))
                        {
                            frm.IsNested = true;
                            frm.ShowOKButton = false;
                            // The focused row is handed to the dialog through its radekBV field
                            // before the dialog is shown.
                            frm.radekBV = selRadek;
                            frm.ShowDialog();
                        }
                    }
                }
            }
        }
    }

    //Třída Proxy pro `RadekPokladnihoDokladu`
    [AXProxy(typeof(RadekPokladnihoDokladu))]
    public class ChovaniRadekPokladnihoDokladu : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Cash row lookups: criteria are set before the base hook, which runs last.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekPokladnihoDokladu)
            {
                RadekPokladnihoDokladu radek = (RadekPokladnihoDokladu)data;
                // Like the bank row version, but sorted by DlouhyPopis, with no due date part and
                // no " | " separators. The text reads description, " Zbývá ", code, ": " and the
                // rounded amount.
                if (jakoClen == "PolozkaSalda")
                {
                    info.Criteria = new BinaryOperator("CastkaZbyvaUhradit", 0, BinaryOperatorType.Equal).Not();
                    info.NazevFiltruHledacku = "Hledáček - neuhrazené";
                    info.KdeRadit = "DlouhyPopis";
                    info.NazevZobrazovanehoSloupce = String.Format(@"{0} + ' Zbývá '+{2}+': ' + ToStr({1})", "DlouhyPopis", "Round(CastkaZbyvaUhradit, 2)", "IsNull(ZpusobUhrady.Kod,'')");
                }

                if (jakoClen == "DruhPohybu" && radek.Doklad != null)
                {
                    // Movement kinds must match the cash document's kind (receipt or expense).
                    info.Criteria = new BinaryOperator("DruhDokladu", radek.Doklad.DruhDokladu);
                }

                if (jakoClen == "SkupinaDPH" && radek.Doklad != null)
                {
                    var doklad = radek.Doklad;

                    // A tax point year before 2000 is treated as unset and today's date is used
                    // instead. For example, a default DateTime with year 1 gives Today.
                    var datum = ((Doklad)doklad).DUZP;
                    if (datum.Year < 2000)
                    {
                        datum = DateTime.Today;
                    }

                    if (radek.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                    {
                        info.Criteria = new BinaryOperator("NabizetProProdej", true);
                    }
                    else
                    {
                        info.Criteria = new BinaryOperator("NabizetProNakup", true);
                    }
                    // Only VAT groups valid from the chosen date or earlier are offered, combined
                    // with the sale/purchase flag set above.
                    info.Criteria = info.Criteria & new BinaryOperator("PlatnaOd", datum, BinaryOperatorType.LessOrEqual);
                    info.Criteria = info.Criteria & (new BinaryOperator("MistoPlneni", ((Doklad)doklad).MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno));
                    info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
                }

                // Unlike the bank row version, this uses the cash row's own cost centre, and no
                // PohybProduktu check is needed.
                if (jakoClen == "Cinnost" && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                {
                    var stred = radek.Stredisko;
                    if (stred != null)
                    {
                        info.Criteria = info.Criteria & CriteriaOperator.Parse("PripustnaStrediska[Stredisko.Oid = " + stred.Oid.ToString() + "].Exists()");
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// Same resolution as for bank rows: a picked Subjekt becomes its default link loaded into
        /// the document's session, or null if the `as` cast fails.
        /// </summary>
        public override object UrciVyhledanouHodnotu(object hodnota, string jakoClen, IAXDataDescription Dat)
        {
            if (jakoClen == "ProvozovnaKontaktniOsoba" && Dat is Doklad && hodnota is Subjekt)
            {
                var doklad = (Doklad)Dat;
                var subjekt = ((Subjekt)hodnota);

                var vazba = subjekt.VychoziVazba;
                if (vazba != null)
                {
                    return vazba.GetDataObject(doklad.Session) as VazbaOsoby;
                }
            }

            return base.UrciVyhledanouHodnotu(hodnota, jakoClen, Dat);
        }
    }

    //Třída Proxy pro `RadekZapoctu`
    [AXProxy(typeof(RadekZapoctu))]
    public class ChovaniRadekZapoctu : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Offset rows: the settlement item lookup is restricted to items whose subject belongs to
        /// the same company as the offset document's subject.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekZapoctu)
            {
                var radek = (RadekZapoctu)data;

                if (jakoClen == "PolozkaSalda")
                {
                    // If the document, its subject or the subject's company is null, no
                    // restriction is added here. Otherwise the condition is ANDed with any
                    // existing criteria.
                    if (((Doklad)radek.Doklad)?.Subjekt?.Firma != null)
                    {
                        info.Criteria =
                            info.Criteria
                            & new BinaryOperator("Subjekt.Firma.Oid", ((Doklad)radek.Doklad).Subjekt.Firma.Oid);
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }

    //Třída Proxy pro `VzajemnyZapocet`
    [AXProxy(typeof(VzajemnyZapocet))]
    public class ChovaniZapoctu : ChovaniDokladu
    {
        /// <summary>
        /// For mutual offset documents, the subject lookup offers only subjects marked as customer
        /// or supplier, added to existing criteria before the base hook.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is VzajemnyZapocet && jakoClen == "Subjekt")
            {
                info.Criteria = info.Criteria & CriteriaOperator.Parse("JeOdberatel = true or JeDodavatel = true");
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }

    // Proxy třída pro `RadekZmenaMajetku`
    [AXProxy(typeof(RadekZmenaMajetku))]
    public class ChovaniRadekZmenaMajetku : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Asset change rows: the asset and change-kind lookups depend on whether the change
        /// document is for small assets.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekZmenaMajetku radek)
            {
                if (jakoClen == "Majetek")
                {
                    // The asset criterion is replaced, not combined, and keeps only assets with no
                    // disposal date. nameof yields just the last name, so the paths are relative
                    // to the asset.
                    info.Criteria = new NullOperator(nameof(radek.Majetek.DatumVyrazeni));
                    // A small-asset document offers only assets with JeDrobny true. Any other
                    // document, including a row with no document, offers assets where JeDrobny =
                    // true does not hold.
                    info.Criteria &= radek.Doklad?.JeDrobny == true
                                   ? new BinaryOperator(nameof(radek.Majetek.JeDrobny), true)
                                   : !new BinaryOperator(nameof(radek.Majetek.JeDrobny), true);
                }

                // Change kinds are restricted to JeProDKP only for small-asset documents. Other
                // documents get no extra restriction here.
                if (jakoClen == "DruhZmeny")
                {
                    if (radek.Doklad?.JeDrobny == true)
                    {
                        info.Criteria &= new BinaryOperator(nameof(radek.DruhZmeny.JeProDKP), true);
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
