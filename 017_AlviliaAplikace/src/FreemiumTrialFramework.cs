/*
 * Supplies the property captions, access rights and validation rules for Prevodka documents, each
 * class tied to Prevodka through the AXProxy attribute. The validation class does most of the work
 * in OnChanged, which handles three events in turn. When the document becomes editable, it fills
 * in default movement kinds and addresses. On a property change, it copies the document date to
 * its rows and, for Montáž, rebuilds the first receipt row around the chosen Serie. After a save,
 * it removes empty issue rows and recalculates according to DruhPrevodky.
 */
using Torravio.Framework;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Gives custom captions for Datum, DatumPorizeni and JeZuctovan; every other property falls
    /// back to the base captions.
    /// </summary>
    [AXProxy(typeof(Prevodka))]
    public class PrevodkaMetadata : DokladMetadataBase<Prevodka>
    {
        public override PopisNazvu DejNazvyClenuDat(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Prevodka.Datum): return "Datum převodu";
                case nameof(Prevodka.DatumPorizeni): return "Pořízena";
                case nameof(Prevodka.JeZuctovan): return "Zaúčtována?";
                default: return base.DejNazvyClenuDat(propertyName);
            }
        }
    }

    [AXProxy(typeof(Prevodka))]
    class PrevodkaRights : PravaKDokladu
    {
        public PrevodkaRights(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// For Montáž and Výroba, PohybyProduktu is forced editable. For every other kind, Prijmy
        /// gets RightEnum.None, because the Výroba test can never match in that branch. All
        /// remaining cases are decided by the base rules.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Prevodka prevodka)
            {
                if (prevodka.DruhPrevodky == DruhPrevodkyEnum.Montáž || prevodka.DruhPrevodky == DruhPrevodkyEnum.Výroba)
                {
                    if (propertyName == nameof(Prevodka.PohybyProduktu))
                        return RightEnum.Editable;
                }
                else if (propertyName == nameof(Prevodka.Prijmy))
                {
                    return ((Prevodka)data).DruhPrevodky == DruhPrevodkyEnum.Výroba ? RightEnum.Editable : RightEnum.None;
                }
            }

            return base.GetDataRightEnum(propertyName, data);
        }

        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            return base.HasCustomDataRight(rightType, data);
        }
    }

    [AXProxy(typeof(Prevodka))]
    public class PrevodkaValidace : DokladValidace<Prevodka>
    {
        public PrevodkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Prefetches VazbyVydejeNaPrijmy across the whole PohybyProduktu collection before the
        /// base prefetch runs.
        /// </summary>
        public override System.Threading.Tasks.Task OnPrefetchAsync(Prevodka data)
        {
            data.PohybyProduktu.PreFetch(nameof(PohybProduktu.VazbyVydejeNaPrijmy));
            return base.OnPrefetchAsync(data);
        }

        public override void OnChanged(Prevodka data, IAXObjectChangedEventArgs e)
        {
            // The base handler runs first, so any e.Error it sets is kept and later messages are
            // appended after it.
            base.OnChanged(data, e);

            if (e.BecomeEditable)
            {
                // Both movement kinds are looked up by Kod and become null if no record matches.
                data.DPVydej = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "80").FirstOrDefault();
                data.DPPrijem = DataSpace.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "40").FirstOrDefault();

                // A missing seat gets an empty address. A missing or identical ProvozovnaAdresa is
                // pointed at that same instance and flagged DodaciAdresaShodna, while a distinct
                // address clears the flag.
                if (data.SubjektSidlo == null) data.SubjektSidlo = new PostovniAdresa(data.Session);
                if (data.ProvozovnaAdresa == null || data.ProvozovnaAdresa == data.SubjektSidlo)
                {
                    data.DodaciAdresaShodna = true;
                    data.ProvozovnaAdresa = data.SubjektSidlo;
                }
                else
                    data.DodaciAdresaShodna = false;
            }

            if (!e.BecomeEditable)
            {
                e.IsPropertyChanged(nameof(Prevodka.ZeSkladu));
                e.IsPropertyChanged(nameof(Prevodka.NaSklad));
            }


            // Property-change handling is skipped for deleted documents.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                if (e.PropertyName == nameof(Prevodka.Datum))
                {
                    // The comparison is inclusive, so a Datum equal to BlokacePoDatum is already
                    // rejected. In that case the rows keep their previous dates; otherwise every
                    // row in PohybyProduktu takes the document date.
                    if (data.Datum <= UzaverkaZasob.BlokacePoDatum)
                    {

                        e.Error = (string.IsNullOrWhiteSpace(e.Error) ? "" : e.Error + Environment.NewLine) + $"Sklad je uzavřen k editaci po datum {UzaverkaZasob.BlokacePoDatum.ToShortDateString()}";
                    }
                    else
                    {
                        foreach (var pohyb in data.PohybyProduktu)
                        {
                            pohyb.Datum = data.Datum;
                        }
                    }
                }

                if (data.DruhPrevodky == DruhPrevodkyEnum.Montáž)
                {
                    // Changing Produkt while a Serie is set clears the Serie.
                    if (e.PropertyName == nameof(Prevodka.Produkt))
                    {
                        if (data.Produkt != null && data.Serie != null)
                        {
                            data.Serie = null;
                        }
                    }

                    if (e.PropertyName == nameof(Prevodka.Serie))
                    {
                        // Both warehouses follow the series' warehouse and become null when Serie
                        // is cleared.
                        data.ZeSkladu = data.Serie?.NaSklade;
                        data.NaSklad = data.Serie?.NaSklade;

                        // Only the first receipt row is managed here. zmena is true only when both
                        // Serie and Produkt are set.
                        PohybProduktu radekPrijmu = data.Prijmy.FirstOrDefault();
                        bool zmena = false;
                        if (data.Serie != null && data.Produkt != null)
                        {
                            zmena = true;
                        }
                        if (zmena)
                        {
                            if (radekPrijmu == null)
                            {
                                // A new receipt row is attached to this document with the same Kod
                                // "40" movement kind as DPPrijem.
                                radekPrijmu = new PohybProduktu(data.Session) { Strana = DruhPrijemVydejEnum.Příjem };
                                radekPrijmu.Doklad = data;
                                radekPrijmu.DP = data.Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "40");
                            }
                            else if (radekPrijmu.Konfigurace != null)
                            {
                                // Replacing an existing configuration deletes it and resets the
                                // quantity of every Vydaje row to 0.
                                radekPrijmu.Konfigurace.Delete();
                                foreach (var radekVydaje in data.Vydaje)
                                {
                                    radekVydaje.Mnozstvi = 0;
                                }
                            }

                            // The fresh configuration is linked both ways with the row. The row
                            // restarts at quantity 0, line number 1, and the series' warehouse.
                            radekPrijmu.Konfigurace = new Konfigurace(data.Session) { Strana = DruhPrijemVydejEnum.Příjem };
                            radekPrijmu.Konfigurace.PohybProduktu = radekPrijmu;

                            radekPrijmu.Mnozstvi = 0;
                            radekPrijmu.Produkt = data.Produkt;
                            radekPrijmu.Serie = data.Serie;
                            radekPrijmu.Sklad = data.Serie?.NaSklade;
                            radekPrijmu.CisloRadku = 1;
                        }
                        else if (radekPrijmu != null && radekPrijmu.Konfigurace != null)
                        {
                            // With Serie or Produkt missing, the old configuration is deleted and
                            // issue quantities are zeroed, but the receipt row itself stays.
                            radekPrijmu.Konfigurace.Delete();
                            foreach (var radekVydaje in data.Vydaje)
                            {
                                radekVydaje.Mnozstvi = 0;
                            }
                        }
                    }
                }
            }

            // Post-save work applies only to the whole-object notification (PropertyName null) of
            // a non-deleted document that is not opened only for posting.
            if (e.Reason == IAXObjectChangedReasonEnum.AfterSave && e.PropertyName == null && !data.IsDeleted)
            {
                if (!data.OtevrenJenKZuctovani)
                {
                    if (data.DruhPrevodky == DruhPrevodkyEnum.Montáž)
                    {
                        // ToList takes a snapshot so deleting rows does not change the sequence
                        // being enumerated. Issue rows left at quantity 0, such as those zeroed by
                        // a Serie change, are removed.
                        foreach (var vydej in data.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Výdej).ToList())
                        {
                            if (vydej.Mnozstvi == 0)
                            {
                                vydej.Delete();
                            }
                        }
                    }

                    if (data.DruhPrevodky == DruhPrevodkyEnum.Výroba || data.DruhPrevodky == DruhPrevodkyEnum.Balení)
                        data.PrepoctiDoklad();

                    if (data.DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka)
                    {
                        // Any non-deleted Vydaje row with quantity 0 or below yields the fixed
                        // message and skips PrepoctiRozborku. Otherwise the string returned by
                        // PrepoctiRozborku is the result, and a blank string means no error.
                        var message = data.Vydaje.Any(x => !x.IsDeleted && x.Mnozstvi <= 0) ? "Výdej rozborky musí mít kladné množství." : data.PrepoctiRozborku();

                        if (!String.IsNullOrWhiteSpace(message))
                        {
                            // Appends on a new line so earlier errors survive.
                            e.Error = (string.IsNullOrWhiteSpace(e.Error) ? message : e.Error + Environment.NewLine + message);
                        }
                    }
                }
            }
        }


        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // The six names are added to whatever collection the base returns, on every read
                // of the property.
                var pro = base.PropertiesToValidate;
                pro.Add(nameof(Prevodka.DruhPrevodky));
                pro.Add(nameof(Prevodka.Produkt));
                pro.Add(nameof(Prevodka.Serie));
                pro.Add(nameof(Prevodka.ZeSkladu));
                pro.Add(nameof(Prevodka.NaSklad));
                pro.Add(nameof(Prevodka.NaLokaci));
                return pro;
            }
        }

        public override void NastavHodnotyPodleSablony(Prevodka data)
        {
            // Base template values are applied first. Only a SablonaPrevodka template continues;
            // any other template, or none, leaves the data as the base set it.
            base.NastavHodnotyPodleSablony(data);
            if (!(data.Sablona is SablonaPrevodka)) return;
            var sablona = (SablonaPrevodka)data.Sablona;
            if (sablona != null)
            {
                data.DruhPrevodky = sablona.DruhPrevodky;
                // Warehouses are copied from the template only for Skladový_převod, and each one
                // only when its variant is Zadaná_hodnota.
                if (sablona.DruhPrevodky == DruhPrevodkyEnum.Skladový_převod)
                {
                    if (sablona.SkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        data.ZeSkladu = sablona.SkladHodnota;
                    if (sablona.NaSkladVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                        data.NaSklad = sablona.NaSkladHodnota;
                }
            }
            else
            {
                data.DruhPrevodky = DruhPrevodkyEnum.Skladový_převod;
            }
        }
    }
}
