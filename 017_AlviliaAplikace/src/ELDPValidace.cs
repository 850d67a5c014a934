/*
 * Fills in defaults on a new ELDP record from the current payroll closing, the employee and
 * existing records. When the record becomes editable, OnChanged first resets and reads the current
 * closing, then sets the reporting year, month, start month and issue date, and links the newest
 * suitable payroll report header, creating a new one if none exists. When a property changes on a
 * new record, picking an employee sets the type and period from the employee's end date. Changing
 * the employee or the year then recomputes the start month from the hire date and from any
 * existing ELDP for that employee and year.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ELDP))]
    public class ELDPValidace : AXDataRule<ELDP>
    {
        public ELDPValidace(AXSpace dataSpace) : base(dataSpace)
        { }
        public override void OnChanged(ELDP data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.BecomeEditable)
            {
                // The reset runs before AktualniUzaverka is read on the next line, so that read
                // sees the state the reset leaves.
                SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();

                var aktualniUzaverka = UzaverkaMezd.AktualniUzaverka;

                // Vychozi hodnota pro viditelne pole hlavicky ELDP
                if (data.IsNew && aktualniUzaverka != null)
                {
                    data.MesicOd = 1;

                    // Mesic is always 12 here. Only the year depends on the closing: a closing in
                    // month 12 of year Y gives Rok Y, and a closing in any other month of Y gives
                    // Rok Y − 1.
                    if (aktualniUzaverka.Mesic == 12)
                    {
                        data.Rok = aktualniUzaverka.Rok;
                        data.Mesic = 12;
                    }
                    else
                    {
                        data.Rok = aktualniUzaverka.Rok - 1;
                        data.Mesic = 12;
                    }

                    data.DatumVyhotoveni = DateTime.Today;
                }

                // Prefill viditelneho pole z navazujici hlavicky hlaseni mzdy
                if (data.HlavickovyUdaj == null)
                {
                    // Takes the newest header whose year is not after the ELDP year, ordered by
                    // year and then by month, so the latest month of the closest earlier or equal
                    // year wins.
                    var hlavickaHM = data.Session.Query<HlavickaHlaseniMzdy>()
                        .Where(x => x.Rok <= data.Rok)
                        .OrderByDescending(x => x.Rok)
                        .ThenByDescending(x => x.Mesic)
                        .FirstOrDefault();

                    if (hlavickaHM == null)
                    {
                        // If every header is for a later year than the ELDP, the newest header of
                        // all is used instead.
                        hlavickaHM = data.Session.Query<HlavickaHlaseniMzdy>()
                            .OrderByDescending(x => x.Rok)
                            .ThenByDescending(x => x.Mesic)
                            .FirstOrDefault();
                    }

                    if (hlavickaHM == null)
                    {
                        // With no header in the database at all, a new one is made in the ELDP's
                        // own session with the ELDP's year and month.
                        hlavickaHM = new HlavickaHlaseniMzdy(data.Session)
                        {
                            Rok = data.Rok,
                            Mesic = data.Mesic
                        };
                    }

                    data.HlavickovyUdaj = hlavickaHM;
                }
            }

            // Reacts only to property edits, and never on a deleted record, so the loading and
            // editable events above do not run this part.
            if (e.Reason == IAXObjectChangedReasonEnum.Property && !data.IsDeleted)
            {
                // Novy ELDP pro zamestnance: predvyplni typ a obdobi podle stavu zamestnance
                if (data.IsNew && e.PropertyName == nameof(ELDP.Zamestnanec) && data.Zamestnanec != null)
                {
                    // A non-null end date other than DateTime.MinValue counts as an ended job, and
                    // the ELDP period becomes that end date's year and month.
                    if (data.Zamestnanec.DatumUkonceni is { } datumUkonceni && datumUkonceni != DateTime.MinValue)
                    {
                        data.Typ = TypELDZEnum.Zaměstnání_ukončeno;
                        data.Rok = datumUkonceni.Year;
                        data.Mesic = datumUkonceni.Month;
                    }
                    else
                    {
                        data.Typ = TypELDZEnum.Zaměstnání_trvá;

                        // Pokud je aktualni mesic 1, jsou vsechny problemy s mezdami
                        // v prosinci predchoziho roku a default ukazuje na predchozi rok.
                        var aktualniUzaverka = UzaverkaMezd.AktualniUzaverka;
                        // Uses the same year rule as the editable branch. If there is no current
                        // closing, Rok and Mesic keep their earlier values.
                        if (aktualniUzaverka != null)
                        {
                            if (aktualniUzaverka.Mesic == 12)
                            {
                                data.Rok = aktualniUzaverka.Rok;
                                data.Mesic = aktualniUzaverka.Mesic;
                            }
                            else
                            {
                                data.Rok = aktualniUzaverka.Rok - 1;
                                data.Mesic = 12;
                            }
                        }
                    }
                }

                // Runs when the employee or the year changes, including right after the employee
                // block above has set the year, and only for new records.
                if (data.IsNew &&
                    (e.PropertyName == nameof(ELDP.Rok) ||
                     e.PropertyName == nameof(ELDP.Zamestnanec)))
                {
                    if (data.Zamestnanec != null)
                    {
                        // Od mesice nastupu
                        if (data.Zamestnanec.DatumNastupu.Year == data.Rok)
                        {
                            data.MesicOd = Math.Max(1, data.Zamestnanec.DatumNastupu.Month);
                        }
                        else
                        {
                            data.MesicOd = 1;
                        }

                        // Pokud uz existuje posledni mesic, nastavi se novy od dalsiho mesice
                        var posledniELDPproRokZamestnance = data.Session.Query<ELDP>()
                            .Where(x => x.Rok == data.Rok && x.Zamestnanec == data.Zamestnanec)
                            .OrderByDescending(x => x.Mesic)
                            .FirstOrDefault();

                        // An existing ELDP for the same employee and year overrides the hire-based
                        // start month. For example, if the latest one ends in month 6, the new one
                        // starts at month 7.
                        if (posledniELDPproRokZamestnance != null && posledniELDPproRokZamestnance.Mesic > 0)
                        {
                            if (posledniELDPproRokZamestnance.Mesic < 12)
                            {
                                data.MesicOd = posledniELDPproRokZamestnance.Mesic + 1;
                            }
                            else
                            {
                                // If the latest existing ELDP already reaches month 12, the user
                                // only sees a warning: MesicOd keeps its hire-based value, and the
                                // record is not blocked here.
                                SupervisorCore.ShowDialogMessage(
                                    $"ELDP pro rok {data.Rok} ma zaměstnanec {data.Zamestnanec.ThisString} již vytvořen",
                                    "",
                                    AXDialogButtons.OK,
                                    AXDialogIcons.Warning);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names the two properties whose changes drive the start-month logic above. A new
        /// collection is returned on each read.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return
                    new System.Collections.ObjectModel.Collection<string>
                    {
                        nameof(ELDP.Zamestnanec),
                        nameof(ELDP.Rok)
                    };
            }
        }
    }
}
