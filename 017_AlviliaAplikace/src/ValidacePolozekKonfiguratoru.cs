/*
 * Fills derived fields of a PolozkaKonfiguratoru as it is edited. A new item assigned to a
 * Konfigurator gets the next line number, and a chosen product supplies the item's name and price.
 * Every Changed event forces the configurator to save and sets the Konfigurator value info on the
 * configurator's product. The base handler runs last.
 */
using Torravio.Framework;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PolozkaKonfiguratoru))]
    internal class ValidacePolozekKonfiguratoru : Validace<PolozkaKonfiguratoru>
    {
        public ValidacePolozekKonfiguratoru(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(PolozkaKonfiguratoru data, IAXObjectChangedEventArgs e)
        {
            // Assigned once, only to new items still numbered 0. It counts the configurator's
            // items other than this one and adds 1; for example, three existing items give 4.
            if(e.IsPropertyChanged(nameof(data.Konfigurator))&& data.IsNew && data.CisloRadku == 0)
            {
                data.CisloRadku = data.Konfigurator.PolozkyBezVnorenychKonfiguratoru.Count(x => x != data)+1;
            }

            if(e.IsPropertyChanged(nameof(data.Produkt)) && data.Produkt != null)
            {
                data.Nazev = data.Produkt.Nazev;
                // The name is always overwritten from the product. The price is taken from the
                // first price entry whose period belongs to the price list with code "K"; with no
                // such entry, FirstOrDefault gives the price type's default value.
                data.Cena = data.Produkt.Ceny.Where(x=>x.CenikNaObdobi.Cenik.Kod=="K").Select(x=>x.Cena).FirstOrDefault();
            }

            if(e.Reason == IAXObjectChangedReasonEnum.Changed)
            {
                // Konfigurator may be null, so both lines use ?. to allow for null.
                data.Konfigurator?.ForceObjectSaving();

                // Calls SetValueInfo on the product's Values under the name Konfigurator, passing
                // this configurator and null.
                data.Konfigurator?.Produkt?.Values.SetValueInfo(nameof(Produkt.Konfigurator), data.Konfigurator, null);
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var result = base.PropertiesToValidate;

                result.Add(nameof(PolozkaKonfiguratoru.Konfigurator));
                result.Add(nameof(PolozkaKonfiguratoru.Produkt));

                return result;
            }
        }
    }
}
