/*
 * Keeps the daily hours, weekly hours and weekly day count of a ZamestnanecMesic in step, and
 * recomputes the employee's holiday entitlement for that year when the weekly hours are edited.
 * The AXProxy attribute ties the rule class to ZamestnanecMesic, and the framework reports changes
 * through OnChanged, which branches on the change reason. A CustomRuleDemand derives the day count
 * from the two hour figures, while the end of an edit on one field derives another. Recalculations
 * that write back to the object run between SuspendValidations and ResumeValidations.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using DevExpress.Xpo;

using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecMesic))]
    public class ZamestnanecMesicPravidla : AXDataRule<ZamestnanecMesic>
    {
        public ZamestnanecMesicPravidla(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Calls the base handler first, then acts on two reasons only: CustomRuleDemand and
        /// PropertyEndEdit; any other reason does nothing more here.
        /// </summary>
        public override void OnChanged(ZamestnanecMesic data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.CustomRuleDemand)
            {
                // Weekly days = weekly hours / daily hours, e.g. 40 / 8 = 5.00, rounded to 2
                // places. Both must be positive, so the division is never by zero.
                if (data.TydenniUvazek > 0 && data.DenniUvazek > 0)
                {
                    SuspendValidations();
                    data.TydenniUvazekDny = AXMath.Round(data.TydenniUvazek / data.DenniUvazek, 2);
                    ResumeValidations();
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyEndEdit)
            {
                if (e.PropertyName == nameof(data.DenniUvazek) || e.PropertyName == nameof(data.TydenniUvazekDny))
                {
                    // Editing daily hours or weekly days recomputes weekly hours, e.g. 5 × 7.5 =
                    // 37.50. It is skipped while either factor is zero or negative.
                    if (data.TydenniUvazekDny > 0 && data.DenniUvazek > 0)
                    {
                        data.TydenniUvazek = AXMath.Round(data.TydenniUvazekDny * data.DenniUvazek, 2);
                    }
                }

                if (e.PropertyName == nameof(data.TydenniUvazek))
                {
                    if (data.TydenniUvazek > 0)
                    {
                        SuspendValidations();
                        // Daily hours = weekly hours / weekly days, e.g. 37.5 / 5 = 7.50. This is
                        // skipped when days is 0, but the entitlement refresh below still runs.
                        if (data.TydenniUvazekDny > 0)
                        {
                            data.DenniUvazek = AXMath.Round(data.TydenniUvazek / data.TydenniUvazekDny, 2);
                        }

                        // FirstOrDefault takes the employee's yearly record for the same Rok and
                        // yields null when there is none, which makes the condition below skip the
                        // entitlement update.
                        var zamestnanecRozsireno = data.Zamestnanec.RocniUdaje
                           .Where(x => x.Rok == data.Rok)
                           .FirstOrDefault();
                        var uzaverka = UzaverkaMezd.AktualniUzaverka;
                        // Recalculates only when the yearly record exists, its entitlement was not
                        // entered by hand, and the year is at most one year before the current
                        // payroll closing's year.
                        if (zamestnanecRozsireno != null && !zamestnanecRozsireno.DovolenaNarokRucniZadani && data.Rok >= uzaverka.Rok - 1)
                        {
                            int dopocitejDoMesice = 0;

                            #region Výpočet měsíce dokdy počítat
                            // For the closing's own year, counting runs up to the closing month,
                            // or one month less if that closing is still before Zúčtováno, e.g.
                            // closing 3/2024 not yet Zúčtováno gives 2. An earlier year counts to
                            // 12. A later year leaves 0.
                            if (uzaverka.Rok == data.Rok)
                            {
                                dopocitejDoMesice = uzaverka.Mesic;

                                if (uzaverka.Stav < StavUzaverkyMezdEnum.Zúčtováno)
                                {
                                    dopocitejDoMesice--;
                                }
                            }

                            if (uzaverka.Rok > data.Rok)
                            {
                                dopocitejDoMesice = 12;
                            }
                            #endregion

                            var noveAktualniDovolene =
                                BLMzdy.DejDovolenou(data.Zamestnanec, data.Rok, dopocitejDoMesice, null, null, null, null, data.DenniUvazek, data.TydenniUvazek, data.Mesic);

                            // The dialog is shown only for records that already exist. The balance
                            // shown is base − reduction + transfer − used, e.g. 160 − 8 + 16 − 40
                            // = 128.
                            if (!data.IsNew)
                            {
                                string zak = "Nový nárok na dovolenou v roce {0} je {1:F2} hodin. " + Environment.NewLine +
                                              "Krácení dovolené z důvodu nemocenské nebo NA je: {2:F2} hodin" + Environment.NewLine +
                                              "Převod dovolené {3:F2} hodin" + Environment.NewLine +
                                              "Čerpání dovolené {4:F2} hodin" + Environment.NewLine +
                                              "Zůstatek dovolené {5:F2} hodin";

                                SupervisorCore.ShowDialogMessage(string.Format(zak,
                                              data.Rok,
                                              noveAktualniDovolene.DovolenaKeDni,
                                              noveAktualniDovolene.KraceniZaNemoc,
                                              noveAktualniDovolene.PrevodDovolene,
                                              noveAktualniDovolene.CerpaniDovolene,
                                              noveAktualniDovolene.DovolenaKeDni - noveAktualniDovolene.KraceniZaNemoc + noveAktualniDovolene.PrevodDovolene - noveAktualniDovolene.CerpaniDovolene));
                            }

                            // Base and reduction are written to the yearly record for new records
                            // too; transfer and usage are only displayed.
                            zamestnanecRozsireno.DovolenaNarokHodinZaklad = noveAktualniDovolene.DovolenaKeDni;
                            zamestnanecRozsireno.DovolenaNarokHodinSnizeni = noveAktualniDovolene.KraceniZaNemoc;
                        }

                        ResumeValidations();
                    }


                }

            }
        }


        /// <summary>
        /// Builds a new collection on each read, listing the four properties handed to validation.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() {
                    nameof(ZamestnanecMesic.PrevodHodin),
                    nameof(ZamestnanecMesic.DenniUvazek),
                    nameof(ZamestnanecMesic.TydenniUvazek),
                    nameof(ZamestnanecMesic.TydenniUvazekDny)
                };
            }
        }
    }
}
