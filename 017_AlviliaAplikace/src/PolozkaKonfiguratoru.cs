/*
 * Describes one option of a Konfigurator. Its persisted data are names, sale and purchase prices,
 * quantity, type, product or nested configurator, default flag and a condition on another option.
 * On top of that it keeps unsaved selection state used while a Konfigurace is being built. Vybrana
 * tracks selection and the price used. Vybran2 tracks a quantity change against
 * AktualniMnozstviPrijem. Selecting an option in a configurator that is not Nadproduktový clears
 * its siblings. Deselecting an option also deselects an option on the main configurator that
 * depends on it, and that cascades further. Changes to Vybrana and CenaProKonfiguraci ask the
 * attached Konfigurace to recompute through PredefinujPolozky.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using System.Linq;
using Torravio.Shared;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Položka konfigurátoru")]
    public class PolozkaKonfiguratoru : DatovyObjekt
    {
        public PolozkaKonfiguratoru(Session session) : base(session) { }
        public override bool GenerujeGUID => false;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New options default to quantity 1.
            this.Mnozstvi = 1;
            // The line number is the current count of the configurator's options, or 0 when no
            // configurator is set. With three options already present, the new one gets 3.
            this.CisloRadku = Konfigurator?.Polozky.Count ?? 0;
        }

        [AXBindable("SerioveCislo")]
        public string SerioveCislo
        {
            get { return GetMemberValue<string>(nameof(SerioveCislo), ref _SerioveCislo); }
            set { SetMemberValue<string>(nameof(SerioveCislo), value, ref _SerioveCislo); }
        }

        /// <summary>
        /// The option this one depends on. JeVybranaPodminenaPolozka checks it, and deselecting
        /// that option also deselects this one.
        /// </summary>
        [AXBindable("Podmíněno")]
        public PolozkaKonfiguratoru PodminenaPolozka
        {
            get { return GetMemberValue<PolozkaKonfiguratoru>(nameof(PodminenaPolozka), ref _PodminenaPolozka); }
            set { SetMemberValue<PolozkaKonfiguratoru>(nameof(PodminenaPolozka), value, ref _PodminenaPolozka); }
        }



        [DevExpress.Xpo.Association("Konfigurator-Polozka")]
        [AXBindable("Konfigurátor")]
        public Konfigurator Konfigurator
        {
            get { return GetMemberValue<Konfigurator>(nameof(Konfigurator), ref _Konfigurator); }
            set { SetMemberValue<Konfigurator>(nameof(Konfigurator), value, ref _Konfigurator); }
        }

        [AXBindable("ř.")]
        [Poradi("Konfigurator")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>(nameof(CisloRadku), ref _CisloRadku); }
            set { SetMemberValue<int>(nameof(CisloRadku), value, ref _CisloRadku); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue<string>(nameof(Nazev), value, ref _Nazev); }
        }

        [AXBindable("Název dodavatel")]
        public string Nazev2
        {
            get { return GetMemberValue<string>(nameof(Nazev2), ref _Nazev2); }
            set { SetMemberValue<string>(nameof(Nazev2), value, ref _Nazev2); }
        }


        [AXBindable("Povinný")]
        public bool Povinny
        {
            get { return GetMemberValue<bool>(nameof(Povinny), ref povinny); }
            set { SetMemberValue<bool>(nameof(Povinny), value, ref povinny); }
        }

        [AXBindable("Cena")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>(nameof(Cena), ref _Cena); }
            set { SetMemberValue<decimal>(nameof(Cena), value, ref _Cena); }
        }

        /// <summary>
        /// Used instead of Cena when the configuration is in a foreign currency, and as the price
        /// when ZkopirujKonfiguraci runs with doplnitNakupniCenu.
        /// </summary>
        [AXBindable("Nákupní cena")]
        public decimal Cena2
        {
            get { return GetMemberValue<decimal>(nameof(Cena2), ref _Cena2); }
            set { SetMemberValue<decimal>(nameof(Cena2), value, ref _Cena2); }
        }


        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue<double>(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        [AXBindable("Typ")]
        public TypPolozkyKonfiguratoruEnum Typ
        {
            get { return GetMemberValue<TypPolozkyKonfiguratoruEnum>(nameof(Typ), ref _Typ); }
            set { SetMemberValue<TypPolozkyKonfiguratoruEnum>(nameof(Typ), value, ref _Typ); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue<Produkt>(nameof(Produkt), value, ref _Produkt); }
        }

        /// <summary>
        /// PolozkaKonfigurace.PoradiVKonfiguratoru searches this property to place options of a
        /// nested configurator under the line that holds it.
        /// </summary>
        [AXBindable("Vnořený konfigurátor")]
        [PevnaVazba]
        public Konfigurator VnorenyKonfigurator
        {
            get { return GetMemberValue<Konfigurator>(nameof(VnorenyKonfigurator), ref _VnorenyKonfigurator); }
            set { SetMemberValue<Konfigurator>(nameof(VnorenyKonfigurator), value, ref _VnorenyKonfigurator); }
        }

        [AXBindable("Výchozí hodnota?")]
        public bool Vychozi
        {
            get { return GetMemberValue<bool>(nameof(Vychozi), ref _Vychozi); }
            set { SetMemberValue<bool>(nameof(Vychozi), value, ref _Vychozi); }
        }


        [AXBindable("Vybrana")]
        [NonPersistent]
        public bool Vybrana
        {
            get { return GetMemberValue<bool>(nameof(Vybrana), ref _Vybrana); }
            set
            {
                // The body runs only when SetMemberValue reports a change outside loading, so
                // re-setting the same value starts no cascade.
                if (SetMemberValue<bool>(nameof(Vybrana), value, ref _Vybrana) && !IsLoading)
                {
                    // Deselecting clears the price. Selecting restores the last non-null price,
                    // falling back to Cena2 for a foreign-currency configuration and Cena
                    // otherwise. For example, a price set to 120 before deselection comes back as
                    // 120 on reselect.
                    if (!value)
                        CenaProKonfiguraci = null;
                    else
                        CenaProKonfiguraci = posledninenullovacena ?? (KonfiguraceVCiziMene ? Cena2 : Cena);

                    menimzatrzitka = true;
                    // Ordinary configurators allow only one selected option, so every sibling is
                    // set false. Only siblings that were true run their own setter logic.
                    // Nadproduktový configurators allow several selections.
                    if (value == true && this.Konfigurator != null && this.Konfigurator.Typ != Konfigurator.TypKonfiguratoruEnum.Nadproduktový)
                    {
                        foreach (var polozkavkonfigurators in this.Konfigurator.Polozky)
                        {
                            if (polozkavkonfigurators != this)
                            {
                                polozkavkonfigurators.Vybrana = false;
                            }
                        }
                    }
                    if (value == false && this.Konfigurator != null)
                    {
                        // Only the first option on the main configurator conditioned on this one
                        // is deselected. Its own setter then repeats the cascade for options that
                        // depend on it.
                        var podminenaPolozka = this.Konfigurator.DejVsechnyPolozkyNaHlavnimKonfiguratoru().FirstOrDefault(x => x.PodminenaPolozka == this);
                        if (podminenaPolozka != null)
                        {
                            podminenaPolozka.Vybrana = false;
                        }
                    }
                    menimzatrzitka = false;
                    // Because the price change above also calls PredefinujPolozky, one selection
                    // change can recompute the configuration more than once. With no Konfigurace
                    // attached, nothing is notified.
                    if (!menimzatrzitka)
                        Konfigurace?.PredefinujPolozky();
                }
            }
        }
        /// <summary>
        /// Without an attached Konfigurace, this is false, so Cena is used as the price.
        /// </summary>
        public bool KonfiguraceVCiziMene => Konfigurace?.VCiziMene ?? false;

        [AXBindable("AktualniMnozstviPrijem")]
        [NonPersistent]
        public double AktualniMnozstviPrijem
        { get => GetMemberValue<double>(nameof(AktualniMnozstviPrijem), ref _AktualniMnozstviPrijem); set => SetMemberValue<double>(nameof(AktualniMnozstviPrijem), value, ref _AktualniMnozstviPrijem); }

        [AXBindable("ZmenaMnozstvi")]
        [NonPersistent]
        public double ZmenaMnozstvi
        { get => GetMemberValue<double>(nameof(ZmenaMnozstvi), ref _ZmenaMnozstvi); set => SetMemberValue<double>(nameof(ZmenaMnozstvi), value, ref _ZmenaMnozstvi); }

        /// <summary>
        /// True when some quantity already exists, which decides the sign of ZmenaMnozstvi below.
        /// </summary>
        [AXBindable("AktualniMnozstviPrijemVetsiNula")]
        [NonPersistent]
        public bool Vybran2Aktualni
        { get => AktualniMnozstviPrijem > 0; }

        [AXBindable("Vybran2")]
        [NonPersistent]
        public bool Vybran2
        {
            get { return GetMemberValue<bool>(nameof(Vybran2), ref _Vybran2); }
            set
            {
                if (SetMemberValue<bool>(nameof(Vybran2), value, ref _Vybran2) && !IsLoading)
                {
                    // ZmenaMnozstvi is the change against the existing quantity. Selecting an
                    // absent option gives +1, selecting a present one gives 0. Deselecting a
                    // present option gives -1, and deselecting an absent one gives 0.
                    if (value)
                    {
                        if (Vybran2Aktualni)
                        {
                            ZmenaMnozstvi = 0;
                        }
                        else
                        {
                            ZmenaMnozstvi = 1;
                        }
                    }
                    else
                    {
                        if (Vybran2Aktualni)
                        {
                            ZmenaMnozstvi = -1;
                        }
                        else
                        {
                            ZmenaMnozstvi = 0;
                        }
                    }

                    // Same exclusivity and dependency cascade as Vybrana, but no price is set and
                    // the Konfigurace is not asked to recompute.
                    if (value == true && this.Konfigurator != null && this.Konfigurator.Typ != Konfigurator.TypKonfiguratoruEnum.Nadproduktový)
                    {
                        foreach (var polozkavkonfigurators in this.Konfigurator.Polozky)
                        {
                            if (polozkavkonfigurators != this)
                            {
                                polozkavkonfigurators.Vybran2 = false;
                            }
                        }
                    }
                    if (value == false && this.Konfigurator != null)
                    {
                        var podminenaPolozka = this.Konfigurator.DejVsechnyPolozkyNaHlavnimKonfiguratoru().FirstOrDefault(x => x.PodminenaPolozka == this);
                        if (podminenaPolozka != null)
                        {
                            podminenaPolozka.Vybran2 = false;
                        }
                    }
                }
            }
        }


        [AXBindable("Neplatná")]
        public bool Neplatna
        {
            get { return GetMemberValue<bool>(nameof(Neplatna), ref _Neplatna); }
            set { SetMemberValue<bool>(nameof(Neplatna), value, ref _Neplatna); }
        }

        /// <summary>
        /// A plain auto-property, so changes bypass SetMemberValue.
        /// </summary>
        [AXBindable("Poradi")]
        [NonPersistent]
        public int PoradiProKonfiguraci { get; set; }

        [AXBindable("Cena pro konfiguraci")]
        [NonPersistent]
        public decimal? CenaProKonfiguraci
        {
            get { return GetMemberValue<decimal?>(nameof(CenaProKonfiguraci), ref _CenaProKonfiguraci); }
            set
            {
                // The last non-null price is kept even while loading or when the value is
                // unchanged, so Vybrana can restore it after a deselect clears the price.
                if (value != null)
                    posledninenullovacena = value;
                // While IsLoading, the short-circuit skips SetMemberValue, so the value itself is
                // not stored. A real change outside loading triggers PredefinujPolozky.
                if (!IsLoading && SetMemberValue<decimal?>(nameof(CenaProKonfiguraci), value, ref _CenaProKonfiguraci))
                    Konfigurace?.PredefinujPolozky();
            }
        }


        /// <summary>
        /// Not saved and set from outside. It links the option to the configuration being edited,
        /// which receives the recompute requests.
        /// </summary>
        [AXBindable("Konfigurace")]
        [NonPersistent]
        public Konfigurace Konfigurace { get; set; }

        [NonPersistent]
        public bool JeVybranaPodminenaPolozka
        {
            get
            {
                // True when there is no condition or no main configurator on the product.
                // Otherwise the condition option must be among the main configurator's options and
                // be selected. Konfigurator must be set whenever PodminenaPolozka is.
                if (PodminenaPolozka == null || Konfigurator.HlavniKonfiguratorNaProduktu == null)
                    return true;
                else
                    return Konfigurator.DejVsechnyPolozkyNaHlavnimKonfiguratoru().Any(x => x == PodminenaPolozka && x.Vybrana == true);
            }
        }

        [NonPersistent]
        public bool JeVybrana2PodminenaPolozka
        {
            get
            {
                // Same rule as JeVybranaPodminenaPolozka, checked against Vybran2 instead of
                // Vybrana.
                if (PodminenaPolozka == null || Konfigurator.HlavniKonfiguratorNaProduktu == null)
                    return true;
                else
                    return Konfigurator.DejVsechnyPolozkyNaHlavnimKonfiguratoru().Any(x => x == PodminenaPolozka && x.Vybran2 == true);
            }
        }

        /// <summary>
        /// True when any PolozkaKonfigurace references this option's Oid, where ^ refers to this
        /// object. It reports whether the option is used in any configuration.
        /// </summary>
        [PersistentAlias("[<PolozkaKonfigurace>][Polozka.Oid = ^.Oid].Exists()")]
        public bool ExistujeNaKonfiguraci
        {
            get { return AXEvaluateAliasCached<bool>(nameof(ExistujeNaKonfiguraci), false); }
        }

        public override string DejKratkyPopis()
        {
            return $"{Konfigurator} {Nazev}";
        }

        private string _SerioveCislo;
        private PolozkaKonfiguratoru _PodminenaPolozka;
        private bool povinny;
        /// <summary>
        /// Internal, so code elsewhere in the assembly can write it directly and skip the setter's
        /// cascade.
        /// </summary>
        internal bool _Vybran2;
        private double _Mnozstvi;
        private double _ZmenaMnozstvi;
        private double _AktualniMnozstviPrijem;
        private bool menimzatrzitka;
        private bool _Neplatna;
        private decimal? posledninenullovacena;
        private decimal? _CenaProKonfiguraci;
        private bool _Vychozi;
        private decimal _Cena2;
        private bool _Vybrana;
        private int _CisloRadku;
        private string _Nazev;
        private Konfigurator _VnorenyKonfigurator;
        private Produkt _Produkt;
        private TypPolozkyKonfiguratoruEnum _Typ;
        private Konfigurator _Konfigurator;
        private string _Nazev2;
        private decimal _Cena;
       

        /// <summary>
        /// The numeric values are explicit, so reordering the members does not change the persisted
        /// Typ values.
        /// </summary>
        public enum TypPolozkyKonfiguratoruEnum
        {
            Prázná_položka = 0,
            Produkt = 1,
            Vnořený_konfigurátor = 2,
        }

        
    }
}
