/*
 * On validation of a production order, fills in the completion date once all product lines are
 * done. It then derives the order's state from its lines and finally forces validation of the
 * linked job. NastavStavVyrobnihoPrikazu computes a system state and looks up the matching
 * StavVyrobnihoPrikazu record.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Model;
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniPrikaz))]
    public class VyrobniPrikazValidace : DokladValidace<VyrobniPrikaz>
    {
        public VyrobniPrikazValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(VyrobniPrikaz data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            switch (e.Reason)
            {
                case IAXObjectChangedReasonEnum.Validation:
                    // The date is set only once, and only when there is at least one product line
                    // and all of them are done. It becomes the latest date among the documents the
                    // lines were delivered by, with today used for any line without a delivery
                    // line.
                    if (data.DatumDokonceni == null)
                    {
                        if (data.PozadavkyNaProdukt.Any(x => x.Strana == DruhPrijemVydejEnum.Příjem)
                            && data.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem).All(x => x.Vybaveno))
                        {
                            data.DatumDokonceni = data.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.Vybaveno).Max(x => x.DodanoRadek == null ? DateTime.Today : x.DodanoRadek.Doklad.Datum);
                        }
                    }

                    // The state is recomputed on every validation, after the date step so that a
                    // date filled in just now already counts.
                    NastavStavVyrobnihoPrikazu(data);
                    if (data.Zakazka != null) data.Zakazka.ForceObjectValidation();
                    break;
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return base.PropertiesToValidate;
            }
        }

        public virtual void NastavStavVyrobnihoPrikazu(VyrobniPrikaz data)
        {
            // Without a completion date the order stays in production. With one, the checks run in
            // order and the first match wins: no lines at all, then all product lines closed, then
            // all product lines done, then all lines done. Because All is true on an empty set, an
            // order with only component lines falls into the closed case. An order with a date
            // that matches no case also stays in production.
            var sysStav = SystemovyStavVPEnum.Ve_výrobě;
            if (data.DatumDokonceni != null)
            {
                //zmetek, stornováno
                if (!data.PozadavkyNaProdukt.Any())
                {
                    sysStav = SystemovyStavVPEnum.Stornováno;
                }
                //zmetek, vše uzavřeno s nulou
                else if (
                   data.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem).All(x => x.Uzavreno))
                    {
                    sysStav = SystemovyStavVPEnum.Zmetek;
                }
                //vyrobeno
                else if (
                   data.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem).All(x => x.Vybaveno))
                    {
                    sysStav = SystemovyStavVPEnum.Vyrobeno;
                }
                //vybaveno
                else if (
                   data.PozadavkyNaProdukt.All(x => x.Vybaveno))
                    {
                    sysStav = SystemovyStavVPEnum.Vybaveno;
                }
            }

            // If no state record has the computed system state, Stav becomes null.
            data.Stav = data.Session.Query<StavVyrobnihoPrikazu>().FirstOrDefault(x => x.SystemovyStav == sysStav);
        }
    }
}
