/*
 * Keeps a payroll document group (SkupinaMzdovehoDokladu) in line with its document, the
 * document's template, the chosen payroll form and the employee's sickness and vacation records,
 * by reacting to change notifications in OnChanged. When a group becomes editable, the rule writes
 * repeated values back to the template and adds rows for any form rows that are still missing.
 * After a save, it branches on the changed property name: it fills defaults, rebuilds rows,
 * narrows the date range and pushes cost values down to the rows. Before saving, it drops form
 * rows that stayed all zero. DoplnDnyHodinyDleFormulare computes each row's days and hours from
 * the group's DatumOD–DatumDO range and is called from most branches, and
 * NajdiZacatekNavazujiciNemocenske walks back through back-to-back incapacity records to find
 * where a sickness chain began. The only state kept between calls is staryPocetHodinDovolene,
 * which is held by the rule instance, not by a group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Rule bound to SkupinaMzdovehoDokladu; each group reaches it as the data argument of
    /// OnChanged, so the rule holds no reference to a particular group.
    /// </summary>
    [AXProxy(typeof(SkupinaMzdovehoDokladu))]
    public class SkupinaMzdovehoDokladuValidace : AXDataRule<SkupinaMzdovehoDokladu>
    {
        /// <summary>
        /// Vacation hours computed for a group at the last DatumDO check; the next check adds this
        /// value back onto the balance from BLMzdy.StavDovolene before subtracting the newly
        /// computed hours. It is reset to 0 only when a deleted group with form code "D" reports a
        /// Doklad change.
        /// </summary>
        private decimal staryPocetHodinDovolene;

        public SkupinaMzdovehoDokladuValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        /// <summary>
        /// Handles BecomeEditable, DataSaved (dispatched on e.PropertyName) and BeforeSavingData in
        /// that order; the blocks are separate ifs, so one notification can run several of them.
        /// </summary>
        public override void OnChanged(SkupinaMzdovehoDokladu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.BecomeEditable)
            {
                // Only an existing group of a document in a space whose deciding logic type is
                // MzdovyDoklad writes back here; the cast below yields null for other template
                // types, which skips the Formular and Zamestnanec write-back.
                if ((data.DatovyProstor.UrcujiciTypDatLogiky == typeof(MzdovyDoklad))
                    && data.Doklad != null && data.IsNew == false)
                {
                    var sablona = data.Doklad.Sablona as SablonaMzdovyDoklad;
                    if (sablona != null)
                    {
                        // With variant Opakovat the template keeps the value last used, and the
                        // DataSaved Doklad branch below copies it into the next new group of the
                        // document.
                        if (data.Formular != null && sablona.FormularVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            sablona.FormularHodnota = data.Formular;
                        }

                        if (data.Zamestnanec != null && sablona.ZamestnanecVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            sablona.ZamestnanecHodnota = data.Zamestnanec;
                        }
                    }
                }
            }

            // Second editable pass: it reads data.Doklad.Sablona without a cast, so Stredisko,
            // Cinnost and Zakazka are written back for any template type; data.Doklad must be
            // non-null here because it is dereferenced without the null check of the block above.
            if (e.BecomeEditable && !data.IsNew && data.DatovyProstor.UrcujiciTypDatLogiky == typeof(MzdovyDoklad))
            {
                {
                    var sablona = data.Doklad.Sablona;
                    if (sablona != null)
                    {
                        if (data.Stredisko != null && sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            sablona.StrediskoHodnota = data.Stredisko;
                        }

                        if (data.Cinnost != null && sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            sablona.CinnostHodnota = data.Cinnost;
                        }

                        if (data.Zakazka != null && sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                        {
                            sablona.ZakazkaHodnota = data.Zakazka;
                        }
                    }
                }

                if (data.Formular != null)
                {
                    // Row change events stay suspended while rows are added and filled, and are
                    // resumed only after DoplnDnyHodinyDleFormulare has run.
                    data.Radky.SuspendChangedEvents();
                    foreach (var mfRadek in data.Formular.Radky)
                    {
                        // A form row counts as present when some group row has a RadekFormulare
                        // with the same Oid; group rows without a form row never match. Example:
                        // form rows 1, 2 and 3 with a group row already linked to 2 create rows
                        // for 1 and 3 only.
                        if (data.Radky.Any(x => x.RadekFormulare?.Oid == mfRadek.Oid) == false)
                        {
                            var novyRadekSkupiny = new MzdovaSlozka(data.Session);
                            novyRadekSkupiny.SkupinaDokladu = data;
                            novyRadekSkupiny.RadekFormulare = mfRadek;
                            novyRadekSkupiny.DruhMzdy = mfRadek.DruhMzdy;
                            novyRadekSkupiny.Stredisko = data.Stredisko;
                            novyRadekSkupiny.Cinnost = data.Cinnost;
                            novyRadekSkupiny.Zakazka = data.Zakazka;
                            // These rows inherit the group's Stredisko, Cinnost and Zakazka at
                            // creation, which the rows built in the Formular branch below do not.
                            novyRadekSkupiny.Fake = true;
                        }
                    }

                    // jenNove: true limits the fill to rows whose IsNew is still true, including
                    // the ones just created, so stored rows keep their days and hours.
                    DoplnDnyHodinyDleFormulare(data, jenNove: true);

                    data.Radky.ResumeChangedEvents();
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.DataSaved)
            {
                //pokud doslo k ulozeni tak znova prepocteme doklad
                if (data.Doklad != null)
                {
                    // This runs for every DataSaved notification, whatever property changed,
                    // before the property-specific branches below.
                    data.Doklad.ForceObjectValidation();
                }

                if (e.PropertyName == nameof(data.Doklad))
                {
                    var doklad = data.Doklad;
                    // Defaults apply only while the group is new and not deleted, so linking a
                    // stored group to a document leaves its values alone.
                    if (doklad != null && data.IsNew && !data.IsDeleted)
                    {
                        var sablona = doklad.Sablona as SablonaMzdovyDoklad;
                        if (sablona != null)
                        {
                            // Both Zadaná_hodnota and Opakovat take the template's stored value;
                            // with Opakovat that is the value last written back by this rule. Any
                            // other variant leaves the field as it is.
                            if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                data.Stredisko = sablona.StrediskoHodnota;
                            }

                            if (sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                data.Cinnost = sablona.CinnostHodnota;
                            }

                            if (sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                data.Zakazka = sablona.ZakazkaHodnota;
                            }

                            if (sablona.FormularVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.FormularVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                data.Formular = sablona.FormularHodnota;
                            }

                            if (sablona.ZamestnanecVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota || sablona.ZamestnanecVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                            {
                                data.Zamestnanec = sablona.ZamestnanecHodnota;
                            }
                        }

                        // Doplnit hodnoty specifické pro potřebu skupiny dokladu.
                        if(doklad.Zakazka != null){ data.Zakazka = doklad.Zakazka; }
                        // Like the Zakazka line above, each non-null document value is applied
                        // after the template values and so overrides them; a null document value
                        // leaves the template's choice in place.
                        if(doklad.Cinnost != null){ data.Cinnost = doklad.Cinnost; }
                        if(doklad.Stredisko != null){ data.Stredisko = doklad.Stredisko; }
                        if(doklad.Stroj != null){ data.Stroj = doklad.Stroj; }
                        if (doklad.Zamestnanec != null) { data.Zamestnanec = doklad.Zamestnanec; }
                        if (doklad.Formular != null) { data.Formular = doklad.Formular; }
                    }
                }

                if (e.PropertyName == nameof(data.Formular) && data.Doklad != null)
                {
                    // Změna formuláře vždy vymaže mzdové hodnoty v dokladu a všechno udělá se znova.
                    var mzdoveSlozky = data.Radky.ToList();
                    // Iterating a ToList copy keeps the loop independent of any change that Delete
                    // makes to data.Radky.
                    foreach (var akt in mzdoveSlozky)
                    {
                        akt.Delete();
                    }

                    // Without both a form and an employee, the group is left with no rows at all
                    // after the deletion above.
                    if (data.Formular != null && data.Zamestnanec != null)
                    {
                        // Month bounds of the document: for Mesic 2 in a leap Rok, datPrvniho is
                        // the 1st and posledniho the 29th, which is the first of the next month
                        // minus one day. Mesic must be 1 to 12 here, or the DateTime constructor
                        // throws.
                        var datPrvniho = new DateTime(data.Doklad.Rok, data.Doklad.Mesic, 1);
                        var posledniho = datPrvniho.AddMonths(1).AddDays(-1);

                        // Doplnit Nemocenskou
                        if (data.Zamestnanec is not null)
                        {
                            if (data.Formular.VazbaNaNemocenskou)
                            {
                                // Pokud je nastavená vazba formuláře na nemoc a nemocenská ještě není doplněná,
                                // můžeme zkusit nemocenskou doplnit z tabulky zaměstnanců.
                                if (data.Formular.DruhNemocenske.HasValue && data.Nemocenska == null)
                                {
                                    // Takes the earliest-starting record of the form's
                                    // DruhNemocenske that overlaps the month and is not already
                                    // linked to another group of the document. Overlapping means
                                    // it starts on or before the last day and is open-ended or
                                    // ends on or after the first day. Example: if two records
                                    // overlap and another group already has the earlier one, this
                                    // group gets the later one. data.Nemocenska is null here, so
                                    // this group never matches itself.
                                    foreach (var zamestnanecNemocenska in data.Zamestnanec.Nemocenske.Where(x => x.DruhDavky == data.Formular.DruhNemocenske && x.Datum <= posledniho && (x.DatumDo.HasValue == false || x.DatumDo >= datPrvniho)).OrderBy(x => x.Datum))
                                    {
                                        var vHistoriiSmena = data.Doklad.Skupiny.Any(x => x.Nemocenska == zamestnanecNemocenska);
                                        if (vHistoriiSmena == false)
                                        {
                                            data.Nemocenska = zamestnanecNemocenska;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Doplnit Dovolenou
                            if (data.Formular.VazbaNaDovolenou && data.Dovolena == null)
                            {
                                // Same first-free-overlap choice for vacation records, ordered by
                                // DatumOd; a record already linked to another group of the
                                // document is passed over.
                                foreach (var zamestnanecDov in data.Zamestnanec.Dovolene.Where(x => x.DatumOd <= posledniho && x.DatumDo >= datPrvniho).OrderBy(x => x.DatumOd))
                                {
                                    var vHistoriiSmena = data.Doklad.Skupiny.Any(x => x.Dovolena == zamestnanecDov);
                                    if (vHistoriiSmena == false)
                                    {
                                        data.Dovolena = zamestnanecDov;
                                        break;
                                    }
                                }
                            }
                        }

                        // Doplnit mzdové řádky
                        data.Radky.SuspendChangedEvents();
                        // Every form row gets a fresh Fake row; no presence check is needed
                        // because all existing rows were deleted above.
                        foreach (var mfRadek in data.Formular.Radky)
                        {
                            var novyRadekSkupiny = new MzdovaSlozka(data.Session);
                            novyRadekSkupiny.SkupinaDokladu = data;
                            novyRadekSkupiny.RadekFormulare = mfRadek;
                            novyRadekSkupiny.DruhMzdy = mfRadek.DruhMzdy;
                            novyRadekSkupiny.Fake = true;
                        }

                        data.Radky.ResumeChangedEvents();

                        // Every row is filled, not only new ones. If DatumOD or DatumDO is still
                        // null at this point, every row is skipped inside, and the dates set
                        // further down do not rerun the fill within this branch.
                        DoplnDnyHodinyDleFormulare(data);

                        // Doplnit nemzdové údaje
                        if (data.Formular.DoplnitStredisko == VariantaDoplneniStrediskoEnum.Podle_zaměstnance)
                        {
                            data.Stredisko = data.Zamestnanec?.Stredisko;
                        }

                        if (data.Formular.DoplnitStredisko == VariantaDoplneniStrediskoEnum.Zadaná_hodnota)
                        {
                            data.Stredisko = data.Formular?.HodnotaStredisko;
                        }

                        if (data.Formular.DoplnitCinnost == VariantaDoplneniCinnostEnum.Podle_zaměstnance)
                        {
                            data.Cinnost = data.Zamestnanec?.Cinnost;
                        }

                        if (data.Formular.DoplnitCinnost == VariantaDoplneniCinnostEnum.Zadaná_hodnota)
                        {
                            data.Cinnost = data.Formular?.HodnotaCinnost;
                        }

                        if (data.Formular.DoplnitZakazku == VariantaDoplneniZakazkaEnum.Podle_zaměstnance)
                        {
                            data.Zakazka = data.Zamestnanec?.Zakazka;
                        }

                        if (data.Formular.DoplnitZakazku == VariantaDoplneniZakazkaEnum.Zadaná_hodnota)
                        {
                            data.Zakazka = data.Formular?.HodnotaZakazka;
                        }

                        // An existing DatumOD is kept. Vacation-linked forms are left to the
                        // Dovolena branch, which derives the range from the vacation record.
                        if (data.Formular.ZpristupnitDatum && data.Doklad.Mesic > 0 && data.Doklad.Rok > 0)
                        {
                            if (data.DatumOD == null)
                            {
                                if (data.Formular.VazbaNaDovolenou == false)
                                {
                                    // Pokud je doplněn formulář, doplní se celé období od - do
                                    var posledniDatumDOVsechSkupin = data.Doklad.Skupiny.Where(x => x != data).Max(x => x.DatumDO);
                                    // The group continues after the latest end among the
                                    // document's other groups. Example: another group ending on
                                    // the 15th of a 30-day month gives DatumOD the 16th. If no
                                    // other group has an end date, Max is null and the group
                                    // starts on the 1st; it also starts on the 1st when the latest
                                    // end is on or after the month's last day.
                                    if (posledniDatumDOVsechSkupin != null && posledniDatumDOVsechSkupin < posledniho)
                                    {
                                        data.DatumOD = posledniDatumDOVsechSkupin.Value.AddDays(1);
                                    }
                                    else
                                    {
                                        data.DatumOD = datPrvniho;
                                    }

                                    data.DatumDO = posledniho;
                                }
                            }
                        }

                        // Triggerování mzdového prostředí, ať si i ty umí vytáhnout hodnoty ze skupiny
                        data.TriggerPropertyChanged(nameof(data.Stredisko));
                        data.TriggerPropertyChanged(nameof(data.Cinnost));
                        data.TriggerPropertyChanged(nameof(data.Zakazka));
                    }
                }

                // A new start date refills the days and hours of every row.
                if (e.PropertyName == nameof(data.DatumOD))
                {
                    DoplnDnyHodinyDleFormulare(data);
                }

                // Raises a Formular change so that the form handling above is run for the newly
                // chosen employee when that notification arrives.
                if (e.PropertyName == nameof(data.Zamestnanec) && data.Formular != null)
                    data.TriggerPropertyChanged(nameof(data.Formular));

                if (e.PropertyName == nameof(data.DatumDO))
                {
                    // data.Doklad must be non-null here. An empty DatumOD gets the same default as
                    // in the Formular branch, before the vacation check and the refill.
                    if (data.Doklad.Mesic > 0 && data.Doklad.Rok > 0)
                    {
                        if (data.DatumOD == null)
                        {
                            var datPrvniho = new DateTime(data.Doklad.Rok, data.Doklad.Mesic, 1);
                            var posledniho = datPrvniho.AddMonths(1).AddDays(-1);

                            var posledniDatumDOVsechSkupin = data.Doklad.Skupiny.Where(x => x != data).Max(x => x.DatumDO);
                            if (posledniDatumDOVsechSkupin != null && posledniDatumDOVsechSkupin < posledniho)
                            {
                                data.DatumOD = posledniDatumDOVsechSkupin.Value.AddDays(1);
                            }
                            else
                            {
                                data.DatumOD = datPrvniho;
                            }
                        }
                    }

                    #region validace DOVOLENÁ
                    // The check runs only for form code "D" whose ThisString contains "Dovolená",
                    // and then only when no vacation record is linked, both dates are set and an
                    // employee is chosen.
                    if (data.Formular != null && data.Formular.Kod == "D")
                    {
                        // poDovolene is taken before staryPocetHodinDovolene is replaced, so it
                        // adds back the previous check's hours; a null balance counts as 0 below.
                        // Example: balance 40 plus previous 16 gives 56. Five working days at 8
                        // hours is 40, leaving 16, so no message appears. Eight days is 64,
                        // leaving −8, so the message is shown.
                        var poDovolene = BLMzdy.StavDovolene(data.Doklad) + staryPocetHodinDovolene;
                        if (data.Formular.ThisString.Contains("Dovolená"))
                        {
                            if (data.Dovolena == null && data.DatumOD != null && data.DatumDO != null && data.Formular.Kod == "D" && data.Zamestnanec != null)
                            {
                                // The hours are working days from BLMzdy.DejDnyVObdobi times the
                                // employee's current daily workload. They are stored even when the
                                // balance is short, so the next check adds them back.
                                staryPocetHodinDovolene = BLMzdy.DejDnyVObdobi(data.DatumOD.Value, data.DatumDO.Value, BLMzdy.KtereDnyEnum.Pracovní_dny) * data.Zamestnanec.AktualniMesicniUdaje.DenniUvazek;
                                if ((poDovolene ?? 0) - staryPocetHodinDovolene < 0)
                                {
                                    // The message only warns and the dates stay as entered; the
                                    // figure shown is the yearly remaining balance, not
                                    // poDovolene.
                                    SupervisorCore.ShowDialogMessage($"Zaměstnanec nemá dostatek dovolené. Má jen {data.Zamestnanec.AktualniRocniUdaje.DovolenaZustatekHodin:F2} hodin.");
                                }
                            }
                        }
                    }
                    #endregion

                    DoplnDnyHodinyDleFormulare(data);
                }

                // Linking a sickness record fits the group's range to the part of that sickness
                // inside the document's month.
                if (e.PropertyName == nameof(data.Nemocenska) && data.Nemocenska is not null)
                {
                    SuspendValidations();

                    // Bud umožníme zadat nemocenskou nebo přepnout v aktuální nemocenské
                    // Ručně zadaná a aktualizovaná nemocenská.
                    var datPrvniho = new DateTime(data.Doklad.Rok, data.Doklad.Mesic, 1);
                    var posledniho = datPrvniho.AddMonths(1).AddDays(-1);

                    var datDPN = data.Nemocenska.Datum;
                    // An open-ended sickness counts as ending at DateTime.MaxValue, which the
                    // clamp below turns into the month's last day.
                    var DoDPN = data.Nemocenska.DatumDo ?? DateTime.MaxValue;

                    // Clamping to the month: a sickness starting in the previous month with no end
                    // becomes the 1st to the last day.
                    if (datDPN < datPrvniho) { datDPN = datPrvniho; }
                    if (DoDPN > posledniho) { DoDPN = posledniho; }

                    // Empty dates first become the whole month and are then narrowed to the
                    // sickness. Existing dates are only narrowed, never widened: a group set to
                    // the 12th–20th keeps that range for a sickness from the 10th to the 25th.
                    if (data.DatumOD == null)
                    {
                        data.DatumOD = datPrvniho;
                    }

                    if (data.DatumDO == null)
                    {
                        data.DatumDO = posledniho;
                    }

                    // Omezit to před a za skupinu
                    if (datDPN > data.DatumOD) { data.DatumOD = datDPN;}
                    if (DoDPN < data.DatumDO) { data.DatumDO = DoDPN; }

                    // ResumeValidations pairs with the SuspendValidations call above. The refill
                    // runs after it, using the final dates.
                    ResumeValidations();

                    DoplnDnyHodinyDleFormulare(data);
                }

                // Same narrowing as for sickness, using the vacation's DatumOd and DatumDo. A half
                // day on the vacation is handled later in DoplnDnyHodinyDleFormulare.
                if (e.PropertyName == nameof(data.Dovolena) && data.Dovolena is not null)
                {
                    SuspendValidations();

                    var datPrvniho = new DateTime(data.Doklad.Rok, data.Doklad.Mesic, 1);
                    var posledniho = datPrvniho.AddMonths(1).AddDays(-1);

                    var datDPN = data.Dovolena.DatumOd;
                    var DoDPN = data.Dovolena.DatumDo;

                    if (datDPN < datPrvniho) { datDPN = datPrvniho; }
                    if (DoDPN > posledniho) { DoDPN = posledniho; }

                    if (data.DatumOD == null)
                    {
                        data.DatumOD = datPrvniho;
                    }

                    if (data.DatumDO == null)
                    {
                        data.DatumDO = posledniho;
                    }

                    // Omezit to před a za skupinu
                    if (datDPN > data.DatumOD) { data.DatumOD = datDPN; }
                    if (DoDPN < data.DatumDO) { data.DatumDO = DoDPN; }

                    ResumeValidations();

                    DoplnDnyHodinyDleFormulare(data);
                }
                
                // Net effect: when a deleted group with form code "D" reports a Doklad change, the
                // carried vacation hours are cleared so they are not added to the next check.
                if (e.PropertyName == nameof(data.Doklad) && data.Formular != null && data.Formular.Kod == "D")
                {
                    if (e.PropertyName == nameof(data.Doklad))
                    {
                        if(data.IsDeleted)
                        {
                            staryPocetHodinDovolene = 0;
                        }
                    }
                }

                // Pushes the new Stredisko to every row and, with Opakovat, into the template;
                // data.Doklad must be non-null here. The Cinnost and Zakazka branches below follow
                // the same pattern.
                if (e.PropertyName == nameof(data.Stredisko))
                {
                    foreach (var akt in data.Radky) { akt.Stredisko = data.Stredisko; }
                    if(data.Doklad.Sablona != null && data.Doklad.Sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        data.Doklad.Sablona.StrediskoHodnota = data.Stredisko;
                    }
                }

                if (e.PropertyName == nameof(data.Cinnost))
                {
                    foreach (var akt in data.Radky) { akt.Cinnost = data.Cinnost; }
                    if (data.Doklad.Sablona != null && data.Doklad.Sablona.CinnostVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        data.Doklad.Sablona.CinnostHodnota = data.Cinnost;
                    }
                }

                if (e.PropertyName == nameof(data.Zakazka))
                {
                    foreach (var akt in data.Radky) { akt.Zakazka = data.Zakazka; }
                    if (data.Doklad.Sablona != null && data.Doklad.Sablona.ZakazkaVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        data.Doklad.Sablona.ZakazkaHodnota = data.Zakazka;
                    }
                }

                // The pattern match also fails for a null Doklad or Sablona, which skips this
                // block.
                if(data.Doklad?.Sablona is SablonaMzdovyDoklad sablonaMzdy)
                {
                    if (e.PropertyName == nameof(data.Zamestnanec) && sablonaMzdy.ZamestnanecVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaMzdy.ZamestnanecHodnota = data.Zamestnanec;
                    }

                    if (e.PropertyName == nameof(data.Formular) && sablonaMzdy.FormularVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
                    {
                        sablonaMzdy.FormularHodnota = data.Formular;
                    }
                }
            }

            // Invoke the logic only before save changes.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSavingData)
            {
                // Rows created from a form row that received no days, hours, quantity, rate or
                // amount are removed; rows without RadekFormulare are kept even when all values
                // are zero.
                var mzdoveSlozky = data.Radky.ToList();
                foreach (var akt in mzdoveSlozky)
                {
                    if (akt.RadekFormulare != null && akt.Dny == 0 && akt.Hodiny == 0 && akt.Mnozstvi == 0 && akt.Sazba == 0 && akt.Castka == 0)
                    {
                        akt.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new collection on each read. Of the listed properties, all except Stroj and
        /// Radky have a branch in OnChanged.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>
        {
            nameof(SkupinaMzdovehoDokladu.Doklad),
            nameof(SkupinaMzdovehoDokladu.Formular),
            nameof(SkupinaMzdovehoDokladu.DatumOD),
            nameof(SkupinaMzdovehoDokladu.Zamestnanec),
            nameof(SkupinaMzdovehoDokladu.DatumDO),
            nameof(SkupinaMzdovehoDokladu.Nemocenska),
            nameof(SkupinaMzdovehoDokladu.Dovolena),
            nameof(SkupinaMzdovehoDokladu.Stredisko),
            nameof(SkupinaMzdovehoDokladu.Cinnost),
            nameof(SkupinaMzdovehoDokladu.Zakazka),
            nameof(SkupinaMzdovehoDokladu.Stroj),
            nameof(SkupinaMzdovehoDokladu.Radky)
        };

        /// <summary>
        /// Fills Dny and then Hodiny for each row of skupina, based on its form row's DoplnitDny
        /// and DoplnitHodiny, over DatumOD–DatumDO. Rows are processed in collection order, and a
        /// null skupina does nothing.
        /// </summary>
        public void DoplnDnyHodinyDleFormulare(SkupinaMzdovehoDokladu skupina, bool jenNove = false)
        {
            // The 14-day span splits the two sickness variants: Náhr_nem_PD counts from od to
            // od+13, and Nemoc_dávka_PD counts from od+14 onwards.
            var maxDatDpn = 14; // Udávka za 14 dni nemoci

            // The chain start is looked up at most once per call and shared by all sickness rows,
            // because finding it runs a query.
            DateTime? OdNemoci = null;
            if (skupina != null)
            {
                foreach (var mzdovaDavka in skupina.Radky)
                {
                    if (jenNove && mzdovaDavka.IsNew == false)
                        continue;

                    if (skupina.DatumOD == null || skupina.DatumDO == null)
                        continue;

                    var datPrvniho = skupina.DatumOD.Value;
                    var posledniho = skupina.DatumDO.Value;

                    var mzdovyRadek = mzdovaDavka.RadekFormulare;
                    if (mzdovyRadek == null)
                        continue;

                    // Doplňování DNY
                    #region Dny
                    if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Dny_z_1_řádku)
                    {
                        // Reads row 1's Dny as it is at that moment: if row 1 comes later in
                        // Radky, it has not been refilled yet in this pass. If there is no row 1,
                        // the result is 0.
                        mzdovaDavka.Dny = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1)?.Dny ?? 0;
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Pracovní_dny)
                    {
                        mzdovaDavka.Dny = BLMzdyZalnovio.DejDnyVObdobi2(datPrvniho, posledniho, BLMzdyZalnovio.KtereDnyEnum.Pracovní_dny, skupina.Zamestnanec);
                        // A half-day vacation that ends on the group's last day: for example, 10
                        // working days become 9.5, and half of an 8-hour workload adds 4 to
                        // Hodiny. A Dny_x_Uvazek hour variant below then overwrites Hodiny.
                        if (skupina.Dovolena != null && skupina.Dovolena.PulDen)
                        {
                            if (skupina.DatumDO == skupina.Dovolena.DatumDo)
                            {
                                // Odečíst půl dne
                                mzdovaDavka.Dny = mzdovaDavka.Dny - 0.5m;

                                // A přičíst polovinu denního úvazku
                                mzdovaDavka.Hodiny = mzdovaDavka.Hodiny + skupina.Zamestnanec.AktualniMesicniUdaje.DenniUvazek / 2;
                            }
                        }
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.PD_a_Svatky)
                    {
                        // Same half-day reduction for working days plus holidays, but without the
                        // hours adjustment.
                        mzdovaDavka.Dny = BLMzdyZalnovio.DejDnyVObdobi2(datPrvniho, posledniho, BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, skupina.Zamestnanec);
                        if (skupina.Dovolena != null && skupina.Dovolena.PulDen)
                        {
                            if (skupina.DatumDO == skupina.Dovolena.DatumDo)
                            {
                                // Odečíst půl dne
                                mzdovaDavka.Dny = mzdovaDavka.Dny - 0.5m;
                            }
                        }
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Sa_a_Ne)
                    {
                        mzdovaDavka.Dny = BLMzdyZalnovio.DejDnyVObdobi2(datPrvniho, posledniho, BLMzdyZalnovio.KtereDnyEnum.So_a_Ne, skupina.Zamestnanec);
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Svátky)
                    {
                        mzdovaDavka.Dny = BLMzdyZalnovio.DejDnyVObdobi2(datPrvniho, posledniho, BLMzdyZalnovio.KtereDnyEnum.Svátky, skupina.Zamestnanec);
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Kalendářní_dny)
                    {
                        mzdovaDavka.Dny = BLMzdyZalnovio.DejDnyVObdobi2(datPrvniho, posledniho, BLMzdyZalnovio.KtereDnyEnum.Kalendářní_dny, skupina.Zamestnanec);
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Náhr_nem_PD)
                    {
                        // Counts working days and holidays from the chain start od up to the
                        // earliest of the group end, the sickness end and od+13, minus those
                        // before the group start, so only days inside the group remain. If od+13
                        // falls before DatumOD, the subtraction goes negative and Math.Max gives
                        // 0.
                        decimal dny = 0;
                        if (skupina.Nemocenska is not null)
                        {
                            if (OdNemoci is null)
                            {
                                OdNemoci = NajdiZacatekNavazujiciNemocenske(skupina.Nemocenska);
                            }
                            var od = OdNemoci.Value;
                            var datPotvrzeni = skupina.Nemocenska.DatumDo ?? DateTime.MaxValue;
                            var posledniho2 = posledniho;
                            if (datPotvrzeni < posledniho2) { posledniho2 = datPotvrzeni; }
                            if (posledniho2 > od.AddDays((maxDatDpn - 1))) { posledniho2 = od.AddDays((maxDatDpn - 1)); }
                            var celkemPredLimitem = BLMzdyZalnovio.DejDnyVObdobi2(od, posledniho2, BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, skupina.Zamestnanec);
                            var pocetDnuPredAktualnimObdobim = BLMzdyZalnovio.DejDnyVObdobi2(od, datPrvniho.AddDays(-1), BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, skupina.Zamestnanec);
                            dny = Math.Max(celkemPredLimitem - Math.Max(pocetDnuPredAktualnimObdobim, 0), 0);
                        }
                        mzdovaDavka.Dny = dny;
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Nemoc_dávka_PD)
                    {
                        decimal dny = 0;
                        if (skupina.Nemocenska is not null)
                        {
                            if (OdNemoci is null)
                            {
                                OdNemoci = NajdiZacatekNavazujiciNemocenske(skupina.Nemocenska);
                            }
                            var od = OdNemoci.Value;
                            // Counts from the 15th day of the chain (od+14), but not earlier than
                            // the group's start, to the earlier of the group end and the sickness
                            // end. Math.Max keeps the result at 0 or above.
                            var presAProDo = od.AddDays(maxDatDpn);
                            if (presAProDo < datPrvniho)
                                presAProDo = datPrvniho;
                            var datPotvrzeni = skupina.Nemocenska.DatumDo ?? DateTime.MaxValue;
                            var posledniho2 = posledniho;
                            if (datPotvrzeni < posledniho2) { posledniho2 = datPotvrzeni; }
                            dny = Math.Max(BLMzdyZalnovio.DejDnyVObdobi2(presAProDo, posledniho2, BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, skupina.Zamestnanec), 0);
                        }
                        mzdovaDavka.Dny = dny;
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Nemoc_dávka_KD)
                    {
                        // Counts calendar days of the sickness inside the group, from the later of
                        // its start and DatumOD; no chain lookup or 14-day limit applies.
                        decimal dny = 0;
                        if (skupina.Nemocenska is not null)
                        {
                            var datPotvrzeni = skupina.Nemocenska.DatumDo ?? DateTime.MaxValue;
                            var posledniho2 = posledniho;
                            var datPrvni = skupina.Nemocenska.Datum;
                            if (datPotvrzeni < posledniho2) { posledniho2 = datPotvrzeni; }
                            if (datPrvni < datPrvniho) { datPrvni = datPrvniho; }
                            dny = Math.Max(BLMzdyZalnovio.DejDnyVObdobi2(datPrvni, posledniho2, BLMzdyZalnovio.KtereDnyEnum.Kalendářní_dny, skupina.Zamestnanec), 0);
                        }
                        mzdovaDavka.Dny = dny;
                    }
                    else if (mzdovyRadek.DoplnitDny == VariantaDoplneniDnuEnum.Žádné_doplnění)
                    {
                    }
                    else
                    {
                        // např. Vlastní hodiny
                        mzdovaDavka.Dny = 99;
                    }
                    #endregion

                    // Doplňování HODINY
                    #region Hodiny
                    if (mzdovyRadek.DoplnitHodiny == VariantaDoplneniHodinEnum.Hodiny_z_1_řádku)
                    {
                        // Same ordering effect as the Dny copy: it takes row 1's Hodiny as they
                        // stand at this point.
                        mzdovaDavka.Hodiny = skupina.Radky.FirstOrDefault(x => x.RadekFormulare?.Radek == 1)?.Hodiny ?? 0;
                    }
                    else if (mzdovyRadek.DoplnitHodiny == VariantaDoplneniHodinEnum.Dny_x_Uvazek)
                    {
                        // Vyhledat v mzdovém období úvazek
                        decimal eurology = 0;
                        // Workload comes from the shift's Uvazek, otherwise from the month
                        // record's DenniUvazek, otherwise 0. It multiplies the Dny just set above,
                        // so 8 × 9.5 days gives 76 hours.
                        if(skupina.Smena != null)
                        {
                            eurology = skupina.Smena.Uvazek;
                        }
                        else if (skupina.ZamestnanecMesic != null)
                        {
                            eurology = skupina.ZamestnanecMesic.DenniUvazek;
                        }
                        mzdovaDavka.Hodiny = eurology * mzdovaDavka.Dny;
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Another sickness kind, or a record without an employee, returns its own start. Otherwise
        /// the method loads the employee's earlier incapacity records that ended before this one
        /// starts, as (start, end) pairs, and hands them to the walk below.
        /// </summary>
        private static DateTime NajdiZacatekNavazujiciNemocenske(ZamestnanecNemocenska nemoc)
        {
            if(nemoc.DruhDavky != DruhNemocenskeDavkyEnum.Dočasná_pracovní_neschopnost || nemoc.Zamestnanec is null)
            {
                return nemoc.Datum;
            }

            var predchoziDpn = nemoc.Session.Query<ZamestnanecNemocenska>()
                .Where(n => n.Zamestnanec == nemoc.Zamestnanec
                         && n.DruhDavky == DruhNemocenskeDavkyEnum.Dočasná_pracovní_neschopnost
                         && n.Datum < nemoc.Datum
                         && n.DatumDo != null && n.DatumDo < nemoc.Datum)
                .Select(n => new { n.Datum, n.DatumDo })
                .ToList()
                .Select(n => Tuple.Create(n.Datum, n.DatumDo.Value));

            return NajdiZacatekNavazujiciNemocenske(nemoc.Datum, predchoziDpn);
        }

        /// <summary>
        /// Indexes the earlier records by end date, keeping the latest start for each end date,
        /// then steps back while some record ends the day before the cursor. Example: current from
        /// day 20 with records for days 10–19 and 3–9 gives 20 → 10 → 3. A one-day gap stops the
        /// walk.
        /// </summary>
        internal static DateTime NajdiZacatekNavazujiciNemocenske(DateTime datumOdAktualni, IEnumerable<Tuple<DateTime, DateTime>> predchoziDpn)
        {
            // Dict: datDo -> max(Datum) pro konec v danem dni
            var konceKDatu = predchoziDpn.GroupBy(x => x.Item2)
                .ToDictionary(x => x.Key, x => x.Max(y => y.Item1));

            var cursor = datumOdAktualni;
            // The loop ends as soon as no record ends on the day before the cursor; the cursor
            // then holds the chain's first day.
            while (konceKDatu.TryGetValue(cursor.AddDays(-1), out var dpn))
            {
                cursor = dpn;
            }

            return cursor;
        }
    }
}
