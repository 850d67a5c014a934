/*
 * Validates Aktivita objects and their subtypes by reacting to each change event in OnChanged.
 * When an object is first created, it fills in the responsible user, dates, security and calendar
 * visibility. Later events keep derived data consistent: the plain-text copy of the body, user
 * links, DatumDo shifted together with DatumOd, dates on PohybyPrace, and links to Zakazka and
 * Subjekt. On a whole-object flush it can ask the user to confirm saving an activity that has no
 * links, and then calls Aktivita.OpravVazbyPodleSubjektu. The property-specific branches match
 * names listed in PropertiesToValidate.
 */
using Torravio.Framework;

using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Implementace validace pro datový typ Aktivita
    /// </summary>
    /// <remarks>
    /// Proměnná "data" předaná jako parametr je automaticky přetypovivána na konktrétní datový typ
    /// </remarks>
    public class AktivitaValidace<T> : AXDataRule<T> where T : Aktivita

    {
        #region Construcrtor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dataSpace">Datový prostor</param>
        public AktivitaValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
        #endregion

        #region OnChanged

        /// <inheritdoc />
        public override void OnChanged(T data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Defaults apply only to the creation event of an object that is still new, so
            // reloading an existing activity leaves its values untouched.
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectCreated && data.IsNew)
            {
                // DataSpace is cast to an XPO Session; any other kind of data space throws
                // InvalidCastException here.
                data.Uzivatel = Uzivatel.DejPrihlasenehoUzivatele((DevExpress.Xpo.Session)DataSpace);

                // A single timestamp is read once so that Datum, DatumOd and the base of DatumDo
                // are exactly equal.
                var datum = System.DateTime.Now;

                data.Datum = datum;
                data.DatumOd = datum;
                // For example, an activity created at 9:00 ends at 9:10 if it is a phone call,
                // email or note, and at 10:00 for every other type.
                data.DatumDo = ((data is TelefonniHovor) || (data is EmailovaZprava) || (data is Poznamka)) ? datum.AddMinutes(10) : datum.AddHours(1);
                data.Bezpecnost = Aktivita.VychoziBezpecnost;

                // Only these four types are switched on for the calendar; other types keep
                // whatever value they already had.
                if ((data is Udalost) || (data is TelefonniHovor) || (data is Schuzka) || (data is Ukol))
                {
                    data.ZobrazovatVKalendari = true;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.FlushChanges)
            {
                if (string.IsNullOrWhiteSpace(data.Nazev))
                {
                    // A name that is null, empty or whitespace only is rejected through e.Error
                    // rather than by throwing an exception.
                    e.Error = "Název aktivity nesmí být prázný.";
                }

                // Text is the plain-text form of the HTML in Telo, passed through Trim(1024); if
                // the conversion yields null, Text becomes null.
                data.Text = AplikaceHelperCore.ConvertHTMLString2PlainString(data.Telo)?.Trim(1024);
            }

            // Users are matched by Oid, so a user already linked is not added twice, and link
            // entries with a null Uzivatel are skipped.
            if (e.IsNewOrPropertyChanged("Uzivatel") && (data.Uzivatel != null) && !data.Uzivatele.Any(x => x.Uzivatel != null && x.Uzivatel.Oid == data.Uzivatel.Oid))
            {
                var uzivatelAktivity = new UzivatelAktivity(data.Session)
                {
                    Aktivita = data,
                    Uzivatel = data.Uzivatel,
                    PravoEditace = true
                };

                if ((data is Udalost) || (data is TelefonniHovor) || (data is Schuzka))
                {
                    // Outlook synchronisation is switched on for these three types only when the
                    // assigned user is the logged-in user.
                    uzivatelAktivity.SynchronizovatOutlook = data.Uzivatel.JePrihlasenyUzivatel;
                }
            }

            if (e.IsPropertyChanged("DatumDo", "DatumOd"))
            {
                if (e.PropertyName == "DatumOd")
                {
                    if (e.OldValue is DateTime oldDate)
                    {
                        // Shifting is skipped when either date is DateTime.MinValue or DatumDo is
                        // MinValue or MaxValue; adding a positive offset to MaxValue would throw
                        // ArgumentOutOfRangeException.
                        if ((data.DatumOd != DateTime.MinValue) && (oldDate != DateTime.MinValue) && (data.DatumDo != DateTime.MinValue) && (data.DatumDo != DateTime.MaxValue))
                        {
                            // Keeps the duration: moving DatumOd from 9:00 to 10:30 moves DatumDo
                            // from 10:00 to 11:30.
                            data.DatumDo += (data.DatumOd - oldDate);
                        }
                    }
                }

                // Runs after a change to either date, so every PohybPrace receives the activity's
                // current interval.
                foreach (var pohybPrace in data.PohybyPrace)
                {
                    pohybPrace.Datum = data.DatumOd;
                    pohybPrace.DatumDo = data.DatumDo;
                }
            }

            // vazba aktivity na zakázku
            if (e.IsPropertyChanged("Zakazka") && e.OldValue != (object)data)
            {
                // The link to the old Zakazka is removed before the new one is added, so switching
                // orders leaves only one order link.
                if (e.OldValue is Zakazka oldZakazka)
                {
                    data.OdeberVazbuNaObjekt(oldZakazka);
                }

                if (data.Zakazka != null)
                {
                    data.PridejVazbuNaObjekt(data.Zakazka);
                    // Choosing an order overwrites any Subjekt that was set by hand with the
                    // order's Odberatel.
                    data.Subjekt = data.Zakazka.Odberatel;
                }
            }

            // vazba na subjekt
            if (e.IsPropertyChanged("Subjekt") && e.OldValue != (object)data)
            {
                if (e.OldValue is Subjekt oldSubjekt)
                {
                    data.OdeberVazbuNaObjekt(oldSubjekt);
                }

                if (data.Subjekt != null)
                {
                    data.PridejVazbuNaObjekt(data.Subjekt);

                    // Only a PostovniZprava has its postal address filled from the subject.
                    if ((data as PostovniZprava) is PostovniZprava postovniZprava)
                    {
                        if (postovniZprava.Adresa == null)
                        {
                            postovniZprava.Adresa = new PostovniAdresa(postovniZprava.Session);
                        }

                        // The correspondence address is preferred, with Sidlo as the fallback; if
                        // both are null, every copied field becomes null.
                        var adresa = data.Subjekt.KorespondencniAdresa ?? data.Subjekt.Sidlo;

                        postovniZprava.Adresa.Adresat1 = adresa?.Adresat1;
                        postovniZprava.Adresa.Adresat2 = adresa?.Adresat2;
                        postovniZprava.Adresa.Ulice = adresa?.Ulice;
                        postovniZprava.Adresa.Obec = adresa?.Obec;
                        postovniZprava.Adresa.Zeme = adresa?.Zeme;
                        postovniZprava.Adresa.PSC = adresa?.PSC;
                    }
                }
            }

            // při ukládání kontroluji vazbu
            if ((e.Reason == IAXObjectChangedReasonEnum.FlushChanges) && e.PropertyName == null)
            {
                // This block runs only when the whole object is flushed (PropertyName is null),
                // not for a single-property flush.
                if (Aktivita.UpozornovatNaNevyplnenouVazbuAktivit)
                {
                    // If data were null, the lifted comparison is false and no prompt appears.
                    if (data?.Objekty.Count == 0)
                    {
                        if (SupervisorCore.ShowDialogMessage("Nebyla vyplněna vazba aktivity! Přejete si přesto aktivitu uložit?", null, SupervisorCore.AXDialogButtons.OK | SupervisorCore.AXDialogButtons.Storno) == SupervisorCore.AXDialogResultEnum.Storno)
                        {
                            e.Cancel = true;
                            // Choosing Storno cancels the save and returns before
                            // OpravVazbyPodleSubjektu runs.
                            return;
                        }
                    }
                }

                Aktivita.OpravVazbyPodleSubjektu(data);
            }
        }
        #endregion

        #region PropertiesToValidate
        /// <inheritdoc />
        public override Collection<string> PropertiesToValidate
        {
            // A new collection is built on every read, so callers cannot change the list for later
            // calls.
            get { return new Collection<string>() { "DatumOd", "DatumDo", "Uzivatel", "Subjekt", "Zakazka" }; }
        }
        #endregion
    }
}
