/*
 * Access rights for configurators and their items, attached to those types by AXProxy attributes,
 * each class overriding GetDataRightEnum. The configurator class defers to the base; the item
 * class returns fixed rights for some cases and otherwise falls back to the base.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Konfigurator))]
    class PravaKonfiguratoru : PravaKDatum
    {
        public PravaKonfiguratoru(AXSpace dataSpace) : base(dataSpace) { }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            return base.GetDataRightEnum(propertyName, data);
        }
    }
    [AXProxy(typeof(PolozkaKonfiguratoru))]
    class PravaPolozekKonfiguratoru : PravaKDatum
    {
        public PravaPolozekKonfiguratoru(AXSpace dataSpace) : base(dataSpace) { }
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            // A whole-object check (no property name) on a main product configurator gives All
            // before any item rule runs.
            if (data is Konfigurator && propertyName == null)
            {
                if (((Konfigurator)data).JeHlavniKonfiguratorNaProduktu) return RightEnum.All;
            }
            if (data is PolozkaKonfiguratoru && propertyName == null)
            {
                if (((PolozkaKonfiguratoru)data).ExistujeNaKonfiguraci) return RightEnum.NE;
            }
            if (propertyName == "Vybrana" && data is PolozkaKonfiguratoru)
            {
                PolozkaKonfiguratoru polKonf = (PolozkaKonfiguratoru)data;
                if (polKonf.Konfigurator != null)
                {
                    // Because && binds tighter than ||, Vybrana is RO when the item is mandatory
                    // and selected, or selected in a Právě_jedna_položka configurator, or not a
                    // conditional selection.
                    if ((polKonf.Povinny && polKonf.Vybrana) || polKonf.Konfigurator.Typ == Konfigurator.TypKonfiguratoruEnum.Právě_jedna_položka && polKonf.Vybrana || !polKonf.JeVybranaPodminenaPolozka) return RightEnum.RO;
                }
            }
            if (propertyName == "Vybran2" && data is PolozkaKonfiguratoru)
            {
                PolozkaKonfiguratoru polKonf = (PolozkaKonfiguratoru)data;
                if (polKonf.Konfigurator != null)
                {
                    if (polKonf.Povinny || polKonf.Konfigurator.Typ == Konfigurator.TypKonfiguratoruEnum.Právě_jedna_položka && polKonf.Vybran2 || !polKonf.JeVybrana2PodminenaPolozka) return RightEnum.RO;
                }
            }
            if (propertyName == "Vybran2" && data is PolozkaKonfiguratoru)
            {
                PolozkaKonfiguratoru polKonf = (PolozkaKonfiguratoru)data;
                // This runs even when Konfigurator is null, so a mandatory item or one without
                // Produkt still gets RO.
                if (polKonf.Povinny || polKonf.Produkt == null) return RightEnum.RO;
            }
            // Any other property name, or a case not matched above, gets the base rights.
            return base.GetDataRightEnum(propertyName, data);
        }
    }
    
}
