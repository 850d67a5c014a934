/*
 * Supplies the service-order behaviour for the application's forms: lookup filters for the order's
 * reference fields, extra menu buttons, and handlers that turn an order into follow-up documents
 * of types Prevodka, FakturaVystavena, DodaciList and Vydejka. NastavHledacek runs after the base
 * setup and replaces or narrows its criteria according to the member being looked up. DejMenuAkci
 * creates buttons whose Clicked events lead to the private handlers. The handlers read the focused
 * or selected order keys from the sending form and often save the order first or require it to be
 * saved. They then open a detail form, hand it the order key, and call Poridit for a new document
 * or Opravit for an existing one. The setting FakturaceServisBezDL decides which of the two
 * billing actions stays enabled.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Komunikace.Core;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Extends ChovaniZakazky with lookups, menu buttons and document handlers for the
    /// ServisniZakazka type named in the attribute.
    /// </summary>
    [Torravio.Framework.AXProxy(typeof(ServisniZakazka))]
    public class ChovaniServisniZakazky : ChovaniZakazky
    {
        /// <summary>
        /// Returns what DejBaseFiltry yields for doFiltru and adds no named filters of its own.
        /// </summary>
        public override System.Collections.Generic.IList<AXNamedFilter> DejPojmenovaneFiltry(AXNamedFilters doFiltru)
        {
            return DejBaseFiltry(doFiltru);
        }

        /// <summary>
        /// Calls the base first so the general settings are in place. Then, for the member named by
        /// jakoClen, it replaces or narrows info.Criteria and may set display columns, filter name
        /// and sort order. Branches that need the order's current values run only when data is a
        /// ServisniZakazka; otherwise the base settings stay.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // Customer lookup offers only subjects flagged JeOdberatel. The display expression
            // appends the seat address of the default link after the subject text. IsNull turns a
            // missing address into an empty string so the subject text still shows.
            if (jakoClen == nameof(ServisniZakazka.Odberatel))
            {
                info.Criteria = new BinaryOperator(nameof(Subjekt.JeOdberatel), true);
                info.NazevZobrazovanehoSloupce = $"{nameof(Subjekt.ThisString)} + ' ' + IsNull({nameof(Subjekt.VychoziVazba)}.{nameof(VazbaOsoby.Sidlo)}.{nameof(PostovniAdresa.ThisString)},'')";
            }

            // The representative lookup needs a chosen customer; without one the base criteria
            // stay. A person qualifies when the Nadsubjekt of their default link is either the
            // customer itself or the customer's PravniSubjekt, so people registered under the
            // parent legal entity are offered too.
            if (jakoClen == nameof(ServisniZakazka.ZastupceOdberatele) && data is ServisniZakazka s && s.Odberatel is Subjekt o)
            {
                info.Criteria = new BinaryOperator($"{nameof(Subjekt.VychoziVazba)}.{nameof(VazbaOsoby.Nadsubjekt)}.{nameof(Subjekt.Oid)}", o.Oid)
                    | new BinaryOperator($"{nameof(Subjekt.VychoziVazba)}.{nameof(VazbaOsoby.Nadsubjekt)}.{nameof(Subjekt.Oid)}", (o.PravniSubjekt)?.Oid);
            }

            if (jakoClen == nameof(ServisniZakazka.ZodpovednaOsoba) && data is ServisniZakazka sz)
            {
                // An anonymous object holds the cutoff date so the query lambda below captures one
                // variable. Reassigning it requires the same shape, new { datum }. The cutoff
                // defaults to today.
                var podminka = new { datum = System.DateTime.Today };

                // When the order has a start date, the cutoff becomes that date, so technicians
                // are judged as of the job's start rather than today.
                if (sz.DatumZahajeni is System.DateTime datum)
                {
                    podminka = new { datum = datum };
                }

                // Runs the employee query in the order's own data space, cast to AXSpace.
                var oNi = new DevExpress.Xpo.XPQuery<Zamestnanec>((AXSpace)sz.DatovyProstor);
                // ToList runs the query at once, so the criteria get a fixed list of person Oids.
                // It keeps employees whose profession has ServisniTechnik set and who have no end
                // date or end strictly after the cutoff. An employee whose DatumUkonceni equals
                // the cutoff is left out.
                var oidNi = oNi.Where(z => z.Profese.ServisniTechnik == true && (z.DatumUkonceni == null || z.DatumUkonceni > podminka.datum)).Select(z => z.Osoba.Oid).ToList();

                // Combines the preloaded Oid list with the person's own ServisniTechnik flag, and
                // both must hold for a person to appear.
                var ni = new InOperator(nameof(Osoba.Oid), oidNi);
                var pt = new BinaryOperator(nameof(Osoba.ServisniTechnik), true);
                info.Criteria = new GroupOperator(GroupOperatorType.And, ni, pt);
            }

            if (jakoClen == nameof(ServisniZakazka.Stroj) && data is ServisniZakazka s2)
            {
                // Internal repairs offer only machines with CiziStroj false and keep the base
                // display columns.
                if (s2.InterniOprava)
                {
                    info.Criteria = new BinaryOperator(nameof(Stroj.CiziStroj), false);
                }
                else
                {
                    // Jobs that are not internal offer machines with CiziStroj true. With a known
                    // customer, each machine must also belong to the customer or to its
                    // PravniSubjekt, in the same way as the representative lookup.
                    if (s2.Odberatel is Subjekt odb)
                    {
                        info.Criteria = new BinaryOperator(nameof(Stroj.CiziStroj), true) &
                            (new BinaryOperator($"{nameof(Stroj.Subjekt)}.{nameof(Subjekt.Oid)}", odb.Oid)
                            | new BinaryOperator($"{nameof(Stroj.Subjekt)}.{nameof(Subjekt.Oid)}", odb.PravniSubjekt?.Oid));
                    }
                    else
                    {
                        info.Criteria = new BinaryOperator(nameof(Stroj.CiziStroj), true);
                    }

                    // Shows Kod followed by at most the first 50 characters of Nazev.
                    info.NazevZobrazovanehoSloupce = $"{nameof(Stroj.Kod)}+' '+Substring({nameof(Stroj.Nazev)},0,50)";
                    // The extra column joins KodDodavatele, VyrobniCislo and DatumKoupe with ' |
                    // '. Day, month and year are converted separately and joined with dots, so a
                    // purchase on the 5th of March shows 5.3. followed by the year, without
                    // leading zeros.
                    info.SloupecDalsiInfo = $"{nameof(Stroj.KodDodavatele)} + ' | ' +  {nameof(Stroj.VyrobniCislo)} + ' | ' + tostr(GetDay({nameof(Stroj.DatumKoupe)})) + '.' + tostr(GetMonth({nameof(Stroj.DatumKoupe)})) + '.' + tostr(GetYear({nameof(Stroj.DatumKoupe)}))";
                }
            }

            // The ordering-party lookup accepts any person whose Firma is set.
            if (jakoClen == nameof(ServisniZakazka.Zadavatel))
            {
                info.Criteria = !(new NullOperator(nameof(Osoba.Firma)));
            }

            // In the series lookup, when the order has a product, &= narrows the base criteria to
            // that product's series instead of replacing them. With no product, the base criteria
            // stay.
            if (jakoClen == nameof(ServisniZakazka.Serie) && data is ServisniZakazka  s3)
            {
                if (s3.Produkt is Produkt p)
                {
                    info.Criteria &= new BinaryOperator($"{nameof(Produkt)}.{nameof(Produkt.Oid)}", p.Oid);
                }
            }

            // The product lookup lists only products whose MS has JsouProduktyPujcovny set, gives
            // this filter its name and sorts by Nazev.
            if (jakoClen == nameof(ServisniZakazka.Produkt) && data is ServisniZakazka s4)
            {
                info.Criteria = new BinaryOperator($"{nameof(Produkt.MS)}.{nameof(MaterialovaSkupina.JsouProduktyPujcovny)}", true);
                info.NazevFiltruHledacku = "Produkty půjčovny";
                info.KdeRadit = nameof(Produkt.Nazev);
            }
        }

        /// <summary>
        /// Starts from the base menu and adjusts it. When FakturaceServisBezDL is false, the base
        /// "vystavfakturu" item is disabled and the vystavDL button enabled. When it is true, the
        /// vystavDL button is disabled and the base item is left as it is. Each call creates new
        /// buttons and subscribes their handlers.
        /// </summary>
        public override System.Collections.Generic.List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var akce = base.DejMenuAkci(proPrvek);

            if (SupervisorKlasikCore.Nastaveni.FakturaceServisBezDL == false)
            {
                // The base menu may lack this item, hence the null check; only the first item with
                // this name is changed.
                var fakturace = akce.FirstOrDefault(x => x.Name == "vystavfakturu");

                if (fakturace != null)
                {
                    fakturace.Enabled = false;
                }
            }

            // The call to collect works on all selected rows, so it is added only to a book form
            // that is not opened as a lookup.
            if (proPrvek.Form is Forms.FormKniha f)
            {
                if (f.FormJakoHledacek == false)
                {
                    AXMenuButton m = new AXMenuButton(proPrvek.Form, "vyzvatKOdberu");
                    m.Caption = "Vyzvat k odběru";
                    m.Enabled = true;
                    m.ImageName = "Send";
                    m.Clicked += VyzvatKOdberu_Clicked;
                    akce.Add(m);
                }
            }

            // Document buttons appear on a document form, or on a book form that is not a lookup,
            // so they are not offered while a record is being picked.
            if (proPrvek.Form is Forms.FormDoklad || (proPrvek.Form is Forms.FormKniha kniha && kniha.FormJakoHledacek == false))
            {
                AXMenuButton m1 = new AXMenuButton(proPrvek.Form, "vystavDL");
                m1.Caption = "Vyúčtovat Prodejka/DL";

                if (SupervisorKlasikCore.Nastaveni.FakturaceServisBezDL == true)
                {
                    m1.Enabled = false;
                }
                else
                {
                    m1.Enabled = true;
                }
                m1.ImageName = "Summary";
                m1.Clicked += VystavDL_Clicked;
                akce.Add(m1);
                
                AXMenuButton m2 = new AXMenuButton(proPrvek.Form, "vystavFVzaruka");
                m2.Caption = "Fakturovat záruku";
                m2.Enabled = true;
                m2.ImageName = "Currency";
                m2.Clicked += VystavFVzaruka_Clicked;
                akce.Add(m2);

                // The two transfer buttons below both open a Prevodka for the focused order. They
                // differ in which key field of the transfer form receives the order key.
                AXMenuButton mzd1 = new AXMenuButton(proPrvek.Form, "tlacitkoPrevodNaServis");
                mzd1.Caption = "Převod na servis";
                mzd1.Enabled = true;
                mzd1.ImageName = "Replace";
                mzd1.Clicked += TlacitkoPrevodNaServis_Clicked;
                akce.Add(mzd1);

                AXMenuButton mzd2 = new AXMenuButton(proPrvek.Form, "tlacitkoPrevodNaPujcovnu");
                mzd2.Caption = "Převod na půjčovnu";
                mzd2.Enabled = true;
                mzd2.ImageName = "Replace";
                mzd2.Clicked += TlacitkoPrevodNaPujcovnu_Clicked;
                akce.Add(mzd2);                
            }

            return akce;
        }



        /// <summary>
        /// Creates or reopens the transfer held in PrevodkaNaPujcovnu for the focused order. After
        /// an order being edited is saved, the order is reloaded by its key. The handler stops
        /// unless some Sklad has JeSkladPujcovny. It then either offers the existing transfer for
        /// editing or starts a new one with the order key in oidZeServisniZakazky.
        /// </summary>
        private void TlacitkoPrevodNaPujcovnu_Clicked(object sender, System.EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form is Forms.FormData formdata))
            {
                // An order still being edited must be saved first. Answering No cancels the
                // action. On Yes, the save is started; once it completes, the document
                // redisplays and the action goes on.
                if (formdata is Forms.FormDoklad formedit && formedit.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    if (SupervisorKlasikCore.ShowDialogMessage($"Zakázka je ve stavu editace{System.Environment.NewLine}Uložit zakázku a vytvořit převodku?", "", AXDialogButtons.YesNo, AXDialogIcons.None) == AXDialogResultEnum.No)
                    {
                        return;
                    }

                    var ulozeniCeka = false;
                    // ulozeniCeka is the negation of what UlozitAsync returns. If the callback
                    // runs before UlozitAsync returns, the flag is still false, so the callback
                    // only redisplays and this call carries on. If UlozitAsync returns false, this
                    // call stops, and the callback later calls the handler again, which repeats
                    // every check from the top.
                    ulozeniCeka = !formedit.UlozitAsync(
                        (s, ee) =>
                        {
                            formedit.ZobrazitDoklad();
                            if (ulozeniCeka)
                                TlacitkoPrevodNaPujcovnu_Clicked(sender, e);
                        }
                        );
                    if (ulozeniCeka)
                        return;
                }

                // The order is read by the focused key through SupervisorCore.GetSession(), not
                // through the form's data space.
                if (formdata.FocusedDataObject?.Key is int klic)
                {
                    var zak = DevExpress.Xpo.XPQueryExtensions.Query<ServisniZakazka>(SupervisorCore.GetSession()).Where(x => x.Oid == klic).FirstOrDefault();

                    if (sender is AXMenuItem amz1)
                    {
                        if (zak != null)
                        {
                            // If no storage has JeSkladPujcovny, the message is shown and nothing
                            // is created.
                            if (DevExpress.Xpo.XPQueryExtensions.Query<Alvilia.Aplikace.Sklad>(zak.Session).Where(x => x.JeSkladPujcovny).Any() == false)
                            {
                                Torravio.Framework.SupervisorCore.ShowDialogMessage("Pouze s modulem Půjčovna", "");
                                return;
                            }

                            if (zak.PrevodkaNaPujcovnu != null)
                            {
                                // Only Yes opens the existing transfer through OpravData; No and
                                // Cancel leave it as it is.
                                if (SupervisorKlasikCore.ShowDialogMessage($"Převodka stroje na půjčovnu již existuje {zak.PrevodkaNaPujcovnu.ThisString}Opravit?", "", AXDialogButtons.YesNoCancel, AXDialogIcons.None) == AXDialogResultEnum.Yes)
                                {
                                    ChovaniAplikace.OpravData(typeof(Prevodka), zak.PrevodkaNaPujcovnu.Oid);
                                }
                            }
                            else
                            {
                                // For a new transfer, the order key is set on the detail form
                                // before Poridit and Show.
                                if (ChovaniAplikace.DejFormDetailu(formdata, typeof(Prevodka)) is FormDokladPrevodka novyForm)
                                {
                                    novyForm.oidZeServisniZakazky = zak.Oid;

                                    // The date only serves to find the accounting year for the
                                    // series. It is DatumPrevzeti when set, otherwise today.
                                    var datum = new System.DateTime();

                                    if (zak.DatumPrevzeti is System.DateTime dp)
                                    {
                                        datum = dp;
                                    }
                                    else
                                    {
                                        datum = System.DateTime.Today;
                                    }

                                    RadaDokladu rada = null;

                                    if (zak.Sablona is SablonaServisniZakazka sabl)
                                    {
                                        // A series is looked up only when the template's
                                        // KodRadyPEPujHodnota holds non-blank text. The lookup
                                        // uses the Prevodka type, the accounting year of the date
                                        // and that code. If it finds no series, Poridit runs
                                        // without one.
                                        if (sabl?.KodRadyPEPujHodnota is string kodradyzaka && !string.IsNullOrWhiteSpace(kodradyzaka))
                                        {
                                            rada = RadaDokladu.DejRadu(typeof(Prevodka), UcetniRok.DejRokProDatum(datum, zak.Session), kodradyzaka, zak.Session);
                                        }
                                    }

                                    if (rada != null)
                                    {
                                        novyForm.Poridit(rada);
                                    }
                                    else
                                    {
                                        novyForm.Poridit();
                                    }

                                    novyForm.Show();
                                }
                            }
                        }
                    }

                }
            }
        }

  
    /// <summary>
    /// Follows the same flow as the rental transfer handler, but works with PrevodkaNaServis. It
    /// hands the order key over as oidNaServisniZakazku, both to a new transfer and to an existing
    /// one opened for editing. The save-then-call-again pattern and the choice of series by
    /// KodRadyPEPujHodnota work the same way.
    /// </summary>
    private void TlacitkoPrevodNaServis_Clicked(object sender, System.EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form is Forms.FormData formdata))
            {
                if (formdata is Forms.FormDoklad formedit && formedit.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    if (SupervisorKlasikCore.ShowDialogMessage($"Zakázka je ve stavu editace{System.Environment.NewLine}Uložit zakázku a vytvořit převodku?", "", AXDialogButtons.YesNo, AXDialogIcons.None) == AXDialogResultEnum.No)
                    {
                        return;
                    }

                    var ulozeniCeka = false;
                    ulozeniCeka = !formedit.UlozitAsync(
                        (s, ee) =>
                        {
                            formedit.ZobrazitDoklad();
                            if (ulozeniCeka)
                                TlacitkoPrevodNaServis_Clicked(sender, e);
                        }
                        );
                    if (ulozeniCeka)
                        return;
                }

                if (formdata.FocusedDataObject?.Key is int klic)
                {
                    var zak = DevExpress.Xpo.XPQueryExtensions.Query<ServisniZakazka>(SupervisorCore.GetSession()).Where(x => x.Oid == klic).FirstOrDefault();

                    if (sender is AXMenuItem amz1)
                    {
                        if (zak != null)
                        {
                            if (DevExpress.Xpo.XPQueryExtensions.Query<Alvilia.Aplikace.Sklad>(zak.Session).Where(x => x.JeSkladPujcovny).Any() == false)
                            {
                                Torravio.Framework.SupervisorCore.ShowDialogMessage("Pouze s modulem Půjčovna", "");
                                return;
                            }

                            if (zak.PrevodkaNaServis != null)
                            {
                                if (SupervisorKlasikCore.ShowDialogMessage($"Převodka stroje na servis již existuje {zak.PrevodkaNaServis.ThisString}Opravit?", "", AXDialogButtons.YesNoCancel, AXDialogIcons.None) == AXDialogResultEnum.Yes)
                                {
                                    // OpravData's result is used only if it is a
                                    // FormDokladPrevodka; that form then also receives the order
                                    // key.
                                    if (ChovaniAplikace.OpravData(typeof(Prevodka), zak.PrevodkaNaServis.Oid) is FormDokladPrevodka opr)
                                    {
                                        opr.oidNaServisniZakazku = zak.Oid;
                                    }
                                }
                            }
                            else
                            {
                                if (ChovaniAplikace.DejFormDetailu(formdata, typeof(Prevodka)) is FormDokladPrevodka novyForm)
                                {
                                    novyForm.oidNaServisniZakazku = zak.Oid;

                                    var datum = new System.DateTime();

                                    if (zak.DatumPrevzeti is System.DateTime dp)
                                    {
                                        datum = dp;
                                    }
                                    else
                                    {
                                        datum = System.DateTime.Today;
                                    }

                                    RadaDokladu rada = null;

                                    if (zak.Sablona is SablonaServisniZakazka sabl)
                                    {
                                        if (sabl?.KodRadyPEPujHodnota is string kodradyzaka && !string.IsNullOrWhiteSpace(kodradyzaka))
                                        {
                                            rada = RadaDokladu.DejRadu(typeof(Prevodka), UcetniRok.DejRokProDatum(datum, zak.Session), kodradyzaka, zak.Session);
                                        }
                                    }

                                    if (rada != null)
                                    {
                                        novyForm.Poridit(rada);
                                    }
                                    else
                                    {
                                        novyForm.Poridit();
                                    }

                                    novyForm.Show();
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Issues or reopens the warranty invoice for the focused order. Unlike the transfer
        /// handlers, it does not save an order in editing state but shows an error and stops. The
        /// order must have ZarucniOprava set. A new FakturaVystavena is then started with
        /// KlicZarucniServisKNacteni set to the order key, or, after Yes, the existing
        /// FakturaZarucniOpravy is opened with Opravit and the same key.
        /// </summary>
        private void VystavFVzaruka_Clicked(object sender, System.EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form is Forms.FormData formdata))
            {
                if (formdata.FocusedDataObject?.Key is int klic)
                {
                    AXMenuItem item = (AXMenuItem)sender;

                    if (formdata is Forms.FormEditovatelneData && ((Forms.FormEditovatelneData)item.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        SupervisorKlasikCore.ShowDialogMessage($"Zakázka nesmí být ve stavu editace", $"Chyba", icon: AXDialogIcons.Exclamation);
                        return;
                    }

                    // The order is read through the form's own DataSpace.
                    var zak = formdata.DataSpace.Query<ServisniZakazka>().Where(x => x.Oid == klic).FirstOrDefault();

                    if (zak.ZarucniOprava == false)
                    {
                        SupervisorKlasikCore.ShowDialogMessage($"Zakázka není záruční oprava", $"Chyba", icon: AXDialogIcons.Exclamation);
                        return;
                    }

                    if (zak?.FakturaZarucniOpravy == null)
                    {
                        if (ChovaniAplikace.DejFormDetailu(formdata, typeof(FakturaVystavena)) is FormDokladFakturaVystavena detailzak)
                        {
                            // The key is assigned before Poridit here, and before Opravit below,
                            // so it is already set when the invoice is created or loaded.
                            detailzak.KlicZarucniServisKNacteni = klic;

                            detailzak.Poridit();

                            detailzak.Show();
                        }
                    }
                    else
                    {
                        if (SupervisorKlasikCore.ShowDialogMessage($"Záruka již fakturována dokladem {(zak?.FakturaZarucniOpravy)?.ThisString}.{System.Environment.NewLine}Opravit?", "Faktura již existuje", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                        {
                            if (ChovaniAplikace.DejFormDetailu(formdata, typeof(FakturaVystavena)) is FormDokladFakturaVystavena detailzak)
                            {
                                detailzak.KlicZarucniServisKNacteni = klic;
                                detailzak.Opravit(zak.FakturaZarucniOpravy.Oid);
                                detailzak.Show();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps VyzvatKOdberu in an async void event handler. The awaited method does its work
        /// synchronously and returns a completed task.
        /// </summary>
        private async void VyzvatKOdberu_Clicked(object sender, System.EventArgs e)
        {
            await VyzvatKOdberu(sender);
        }
        
        /// <summary>
        /// Sends the call-to-collect of every selected service job and saves it; failures are shown together.
        /// </summary>
        private Task VyzvatKOdberu(object sender)
        {
            // Returns at once unless the sender is a menu item on a book form, which is where
            // DejMenuAkci adds this button.
            if (sender is not AXMenuItem item || item.Form is not Forms.FormKniha form)
                return Task.CompletedTask;
            string protokol = "";
            // Keys are cast to int, so every selected row must carry an int key. Each order gets
            // its own DatovyProstor, disposed at the end of the iteration. A failed save therefore
            // touches only that order, and the loop goes on.
            foreach (int oid in form.SelectedDataObjects.Select(x => (int)x.Key))
            {
                using var dp = new DatovyProstor();
                var zakazka = dp.Session.GetObjectByKey<ServisniZakazka>(oid);
                // Keys that no longer load an order are skipped without a message.
                if (zakazka == null) continue;
                try
                {
                    zakazka.OdesliVyzvuKVyzvednuti();
                    // When Save(true) returns false, the order's text and the data space's
                    // exception message are recorded. Exceptions thrown by sending or saving are
                    // recorded the same way, one line per order.
                    if (!dp.Save(true))
                        protokol += $"{zakazka.ThisString}: {dp.Exception?.Message}{Environment.NewLine}";
                }
                catch (Exception ex)
                {
                    protokol += $"{zakazka.ThisString}: {ex.Message}{Environment.NewLine}";
                }
            }
            // All failures appear in one dialog after the loop, and no dialog appears when there
            // are none. The book is reloaded in every case.
            if (protokol.Length > 0)
                SupervisorCore.ShowDialogMessage(protokol);
            form.ReloadData(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens a new Vydejka detail form for the focused order. It sets klicSevisniZakazkyKPrevod
        /// to the order key before Poridit, again after Poridit and again after Show.
        /// </summary>
        private void VytvorVYprevod_Clicked(object sender, System.EventArgs e)
        {
            if (sender is AXMenuItem item)
            {
                Forms.FormData form = (Forms.FormData)item.Form;

                if (form.FocusedDataObject?.Key is int klic)
                {
                    if (ChovaniAplikace.DejFormDetailu(form, typeof(Vydejka)) is FormDokladVydejka detailzak)
                    {
                        detailzak.klicSevisniZakazkyKPrevod = klic;

                        detailzak.Poridit();

                        detailzak.klicSevisniZakazkyKPrevod = klic;

                        detailzak.Show();

                        detailzak.klicSevisniZakazkyKPrevod = klic;
                    }
                }
            }
        }

        private void VystavFV_Clicked(object sender, System.EventArgs e)
        {
            SupervisorKlasikCore.ShowDialogMessage($"xxx", "");
        }

        /// <summary>
        /// Creates or reopens the document held in the order's DL reference through a DodaciList
        /// detail form. On an editable form, an order in Oprava or Zalozeni state is saved first; a
        /// failed save shows the exception and stops with the form left open. Otherwise the
        /// editable form is closed after the document form has been handled, whether or not the
        /// user chose to reopen an existing document.
        /// </summary>
        private void VystavDL_Clicked(object sender, System.EventArgs e)
        {
            if (((sender as AXMenuItem)?.Form is Forms.FormData formdata))
            {
                if (formdata.FocusedDataObject?.Key is int klic)
                {
                    // Set only for editable forms, so a form that is not editable stays open.
                    bool zavritform = false;

                    AXMenuItem item = (AXMenuItem)sender;

                    if (formdata is Forms.FormEditovatelneData formedit)
                    {
                        zavritform = true;

                        if (formedit.StavEditace == TypPraceSDatyEnum.Oprava || formedit.StavEditace == TypPraceSDatyEnum.Zalozeni)
                        {
                            if (formedit.DataSpace.Save(true) == false)
                            {
                                zavritform = false;
                                SupervisorKlasikCore.ShowException(formedit.DataSpace.Exception);
                                return;
                            }
                        }
                    }

                    // Read through the same DataSpace that was just saved, so the saved changes
                    // are visible.
                    var zak = formdata.DataSpace.Query<ServisniZakazka>().Where(x => x.Oid == klic).FirstOrDefault();

                    if (zak != null)
                    {
                        if (zak?.DL == null)
                        {
                            if (ChovaniAplikace.DejFormDetailu(formdata, typeof(DodaciList)) is FormDokladDodListu detailzak)
                            {
                                // KlicZakazkyKVyuctovani carries the order key into the new
                                // document form here, and into the reopened one below.
                                detailzak.KlicZakazkyKVyuctovani = klic;

                                detailzak.Poridit();

                                detailzak.Show();
                            }
                        }
                        else
                        {
                            if (SupervisorKlasikCore.ShowDialogMessage($"Zakázka již vyúčtována dokladem {(zak?.DL)?.ThisString}.{System.Environment.NewLine}Opravit?", "DL již existuje", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                            {
                                if (ChovaniAplikace.DejFormDetailu(formdata, typeof(DodaciList)) is FormDokladDodListu detailzak)
                                {
                                    detailzak.KlicZakazkyKVyuctovani = klic;
                                    detailzak.Opravit(zak.DL.Oid);
                                    detailzak.Show();
                                }
                            }
                        }

                        // PredejHodnotuAZavriSe(true) closes the order form after the document
                        // form has been shown, or after the user declined to reopen it.
                        if (zavritform == true)
                        {
                            formdata.PredejHodnotuAZavriSe(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bills a single order by invoice, with the same save rule as VystavDL_Clicked, but the
        /// order form stays open. A new invoice is opened and shown by DejFormDetailuAUkaz, and
        /// only then receives KliceServisnichZakazek as a one-element array. An existing Faktura is
        /// offered for editing, and its form gets the array before Opravit.
        /// </summary>
        protected override async System.Threading.Tasks.Task VyfakturujZakazku(Forms.FormData form)
        {
            if (form != null)
            {
                if (form.FocusedDataObject?.Key is int klic)
                {
                    if (form is Forms.FormEditovatelneData formedit)
                    {
                        if (formedit.StavEditace == TypPraceSDatyEnum.Oprava || formedit.StavEditace == TypPraceSDatyEnum.Zalozeni)
                        {
                            if (formedit.DataSpace.Save(true) == false)
                            {
                                SupervisorKlasikCore.ShowException(formedit.DataSpace.Exception);
                                return;
                            }
                        }
                    }

                    var zak = form.DataSpace.Query<ServisniZakazka>().Where(x => x.Oid == klic).FirstOrDefault();

                    if (zak != null)
                    {
                        if (zak?.Faktura == null)
                        {
                            if (ChovaniAplikace.DejFormDetailuAUkaz(form, typeof(FakturaVystavena)) is FormDokladFakturaVystavena detailzak)
                            {
                                detailzak.KliceServisnichZakazek = new int[] { klic };
                            }
                        }
                        else
                        {
                            // Only Yes reopens the existing invoice; No leaves everything
                            // unchanged.
                            if (SupervisorKlasikCore.ShowDialogMessage($"Zakázka již vyúčtována fakturou {(zak?.Faktura)?.ThisString}.{System.Environment.NewLine}Opravit?", "FakturaL již existuje", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                            {
                                if (ChovaniAplikace.DejFormDetailu(form, typeof(FakturaVystavena)) is FormDokladFakturaVystavena detailzak)
                                {
                                    detailzak.KliceServisnichZakazek = new int[] { klic };
                                    detailzak.Opravit(zak.Faktura.Oid);
                                    detailzak.Show();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
