/*
 * An AXDataRule attached to PracovniSmena that keeps a shift's attendance and work report in step
 * with its changes. OnChanged reacts to three events. Becoming editable regenerates attendance. A
 * save recomputes attendance and worked/absence totals as the shift's flags request. A change of
 * DruhSmeny copies the shift type's fund and base times. PrepoctiVykazySmen drives the same save
 * path over every shift and saves them together, and the BLDochazka instance is created on first
 * use and then reused.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PracovniSmena))]
    public class PracovniSmenaValidace : AXDataRule<PracovniSmena>
    {
        private BLDochazka _LogikaDochazky;

        public PracovniSmenaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Virtual, so a derived rule can return a different BLDochazka.
        /// </summary>
        public virtual BLDochazka LogikaDochazky
        {
            get
            {
                if (_LogikaDochazky == null)
                {
                    _LogikaDochazky = new BLDochazka();
                }
                return _LogikaDochazky;
            }
        }

        public override void OnChanged(PracovniSmena data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Skipped for new shifts. For existing ones, attendance is regenerated with the third
            // argument true.
            if (e.BecomeEditable && !data.IsNew)
            {
                LogikaDochazky.GenerujDochazkuSmeny(data, null, true);

            }
            if ((e.Reason == IAXObjectChangedReasonEnum.Saved) && (!data.IsDeleted))
            {
                BLDochazka logikaDochazky = LogikaDochazky;

                // Runs before the work-report update, so both flags can act in the same save.
                if (data.PrepocistDochazku)
                {
                    logikaDochazky.GenerujDochazkuSmeny(data, null, data.GenerovatPichPodleAktualnihoCasu);
                }

                if (data.PrepocistVykazanouPraci)
                {

                    logikaDochazky.AktualizujVykazSmeny(data);
                    // Totals are read from PohybyPrace after AktualizujVykazSmeny returns. Seconds
                    // are summed per kind and cut, not rounded, to whole minutes by the int cast:
                    // rows of 30:40 and 45:50 sum to 4590 s, i.e. 76.5 min, stored as 76 min.
                    data.DenniVykazanaPrace = TimeSpan.FromMinutes((int)TimeSpan.FromSeconds(data.PohybyPrace.Sum(radek => radek.JeAbsence ? 0d : radek.Doba.TotalSeconds)).TotalMinutes);
                    data.DenniVykazanaAbsence = TimeSpan.FromMinutes((int)TimeSpan.FromSeconds(data.PohybyPrace.Sum(radek => radek.JeAbsence ? radek.Doba.TotalSeconds : 0d)).TotalMinutes);
                }
            }

            if ((e.Reason == IAXObjectChangedReasonEnum.PropertyChanged) && (!data.IsDeleted) && e.PropertyName == "DruhSmeny" && data.DruhSmeny != null)
            {
                data.DenniFond = Convert.ToSingle(data.DruhSmeny.Delka);
                // Both ends take the date of the current start; an end earlier than the start
                // falls on the next day.
                data.ZakladniDobaOd = data.ZakladniDobaOd.Date + data.DruhSmeny.Zacatek2;
                data.ZakladniDobaDo = data.ZakladniDobaOd.Date + data.DruhSmeny.Konec2;
                // Example: Zacatek2 22:00 and Konec2 06:00 on day D give D 22:00 to D+1 06:00.
                if (data.ZakladniDobaDo < data.ZakladniDobaOd) data.ZakladniDobaDo = data.ZakladniDobaDo.AddDays(1);
            }


        }

        /// <summary>
        /// Names the same DruhSmeny property that the PropertyChanged branch of OnChanged checks by
        /// string.
        /// </summary>
        public override Collection<String> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { "DruhSmeny" };
            }
        }

        public static void PrepoctiVykazySmen()
        {
            using DatovyProstor dataSpace = new DatovyProstor<VykazPrace>();
            var rule = new PracovniSmenaValidace(dataSpace);

            var smeny = dataSpace.Session.Query<PracovniSmena>(); ;

            foreach (var smena in smeny)
            {
                smena.PrepocistVykazanouPraci = true;
                // OnChanged is called with reason Saved directly, so a shift whose
                // PrepocistDochazku is set also gets its attendance regenerated. Nothing is
                // persisted until the single Save after the loop.
                rule.OnChanged(smena, new IAXObjectChangedEventArgs(smena, IAXObjectChangedReasonEnum.Saved));
            }

            // On failure the error is logged as critical and rethrown; the using declaration still
            // disposes the data space.
            if (!dataSpace.Save(true))
            {
                SupervisorCore.LogException(dataSpace.Exception, LogSeverityEnum.Critical);
                throw (dataSpace.Exception);
            }
        }
    }
}
