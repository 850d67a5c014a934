/*
 * Change handler for trip records (Jizda). When a trip is attached to a work report, it copies the
 * report's work, cost and, if still empty, the employee. For a report with no trips yet, it also
 * fills the start and end time and the starting place and odometer from the latest earlier trip of
 * the same machine. Changes to the place and cost references copy their display text into the text
 * fields.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Jizda))]
    public class ValidaceJizd : Validace<Jizda>
    {
        public ValidaceJizd(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Jizda data, IAXObjectChangedEventArgs e)
        {
            // Runs only when Vykaz changes to a non-null report; clearing the report leaves the
            // copied values as they are.
            if (e.IsPropertyChanged(nameof(data.Vykaz)) && data.Vykaz != null)
            {
                data.VykazPrace = data.Vykaz.VykazPrace;

                data.Naklad = data.Vykaz.Naklad;

                // An employee already set on the trip is kept.
                if(data.Zamestnanec == null)
                {
                    data.Zamestnanec = data.Vykaz.Zamestnanec;
                }

                // Defaults are filled only while the report's Jizdy collection is empty; later
                // trips keep their own times and start values.
                if (data.Vykaz.Jizdy.Count == 0)
                {
                    Jizda predchoziJizda;

                    // For today's report both times get the current moment; for a report dated 3
                    // March they get 3 March at midnight.
                    if (data.Vykaz.Datum.Date == DateTime.Today)
                    {
                        data.Zacatek = data.Konec = DateTime.Now;
                    }
                    else
                    {
                        data.Zacatek = data.Konec = data.Vykaz.Datum.Date;
                    }
                        // Takes trips of the same machine on reports dated up to this one. It
                        // orders them by report date, start, odometer end and Oid, all descending,
                        // and keeps the first as the latest trip.
                        predchoziJizda = new XPQuery<Jizda>(data.Session).Where(x => x.Vykaz.Stroj.Oid == data.Vykaz.Stroj.Oid
                        && x.Vykaz.Datum <= data.Vykaz.Datum)
                        .OrderByDescending(x => x.Vykaz.Datum)
                        .ThenByDescending(x => x.Zacatek)
                        .ThenByDescending(x => x.StavTachometruKmKonec)
                        .ThenByDescending(x => x.Oid)
                        .FirstOrDefault();

                    if (predchoziJizda != null)
                    {
                        data.Odkud = predchoziJizda.Kam;
                        data.StavTachometruKmZacatek = predchoziJizda.StavTachometruKmKonec;
                    }
                    else
                    {
                        // With no earlier trip, the start place is cleared and the odometer starts
                        // at 0.
                        data.Odkud = null;
                        data.StavTachometruKmZacatek = 0;
                    }
                }

                data.Naklad = data.Vykaz.Naklad;
            }

            // Setting Odkud, Kam or Naklad to null leaves the matching text field with its
            // previous value.
            if (e.PropertyName == nameof(data.Odkud) && data.Odkud != null)
            {
                data.OdkudText = data.Odkud.ThisString;
            }

            if (e.PropertyName == nameof(data.Kam) && data.Kam != null)
            {
                data.KamText = data.Kam.ThisString;
            }

            if (e.PropertyName == nameof(data.Naklad) && data.Naklad != null)
            {
                data.NakladText = data.Naklad.Nazev;
            }
            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Extends the base list with the four reference properties handled above.
                Collection<string> result = base.PropertiesToValidate;
                result.Add("Vykaz");
                result.Add("Kam");
                result.Add("Odkud");
                result.Add("Naklad");
                return result;
            }
        }
    }
}
