/*
 * Reacts to property changes on a Vydejka that is not deleted. A Datum on or before the stock
 * closing date appends an error; a later date is copied to every movement. A non-null ZeSkladu or
 * NaSklad is pushed onto all movements. Those three properties are added to the validated list. A
 * SablonaVydejka template can preset both warehouses.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo.DB.Helpers;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Vydejka))]
    public class VydejkaValidace : DokladValidace<Vydejka>
    {
        /// <summary>
        /// Vydejka.NactiPohybyZObjednavekDoslych raises this while it copies HS_Obj and Mena from
        /// an order.
        /// </summary>
        public bool NacitaniObjednavky { get; set; }
        public bool PriFakturaci = false;

        public VydejkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(Vydejka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.Property && !data.IsDeleted)
            {
                if (e.PropertyName == "Datum")
                {
                    // The comparison is inclusive, so a Datum equal to BlokacePoDatum is rejected
                    // too; only a later date reaches the movements.
                    if (data.Datum <= UzaverkaZasob.BlokacePoDatum)
                    {
                        // Earlier error text is kept, with a line break added before the closing
                        // message is appended.
                        e.Error = string.IsNullOrWhiteSpace(e.Error) ? "" : e.Error + Environment.NewLine;
                        e.Error += string.Format("Sklad je uzavřen k editaci po datum {0}",
                            UzaverkaZasob.BlokacePoDatum.ToShortDateString());
                    }
                    else
                    {
                        foreach (var pohyb in data.PohybyProduktu)
                        {
                            pohyb.Datum = data.Datum;
                        }
                    }
                }
                // A null warehouse is not pushed, so movements keep their own.
                if (e.PropertyName == "ZeSkladu" && data.ZeSkladu != null)
                {
                    foreach (var pohyb in data.PohybyProduktu)
                    {
                        pohyb.Sklad = data.ZeSkladu;
                    }
                }
                if (e.PropertyName == "NaSklad" && data.NaSklad != null)
                {
                    foreach (var pohyb in data.PohybyProduktu)
                    {
                        pohyb.NaSklad = data.NaSklad;
                    }
                }

            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // The three names are appended to the collection returned by the base class.
                var kontrolovane = base.PropertiesToValidate;
                kontrolovane.Add("Datum");
                kontrolovane.Add("ZeSkladu");
                kontrolovane.Add("NaSklad");
                return kontrolovane;
            }
        }

        public override void NastavHodnotyPodleSablony(Vydejka data)
        {
            base.NastavHodnotyPodleSablony(data);
            if (data.Sablona is SablonaVydejka)
            {
                var bindingSablona = (SablonaVydejka)data.Sablona;
                if (bindingSablona != null)
                {
                    // A warehouse is taken from the template only when its variant is
                    // Zadaná_hodnota; otherwise the document's value is left unchanged.
                    if (bindingSablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        data.ZeSkladu = bindingSablona.SkladHodnota;
                    if (bindingSablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        data.NaSklad = bindingSablona.NaSkladHodnota;
                }
            }
        }
    }
}
