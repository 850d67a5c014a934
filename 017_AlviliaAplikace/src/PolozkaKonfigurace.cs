/*
 * Stores one chosen line of a configuration. It is a persistent object tied to its Konfigurace
 * through the "Konfigurace-Polozka" association, and it points at the PolozkaKonfiguratoru it was
 * picked from, with its own quantity, price and note. Zmena is evaluated from the alias
 * Konfigurace.Strana*Mnozstvi. PoradiVKonfiguratoru builds a sort key from line numbers in the
 * configurator tree. ZkopirujKonfiguraci replaces all lines of one configuration with copies of
 * another's.
 */
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using System.Linq;
using Torravio.Shared;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Položka konfigurace")]
    public class PolozkaKonfigurace : DatovyObjekt
    {
        public PolozkaKonfigurace(Session session) : base(session) { }
        public override bool GenerujeGUID => false;


        [DevExpress.Xpo.Association("Konfigurace-Polozka")]
        [AXBindable("Konfigurace")]
        public Konfigurace Konfigurace
        {
            get { return GetMemberValue<Konfigurace>(nameof(Konfigurace), ref _Konfigurace); }
            set { SetMemberValue<Konfigurace>(nameof(Konfigurace), value, ref _Konfigurace); }
        }

        public string NazevKonfiguratoruProTisk
        {
            get
            {
                // The configurator name is returned only when that configurator has a parent
                // (Rodic). A top-level configurator, or a missing Polozka or Konfigurator, yields
                // the fixed text "Konfigurace".
                if (Polozka?.Konfigurator?.Rodic != null)
                    return Polozka?.Konfigurator?.Nazev;
                else
                    return "Konfigurace";
            }
        }

        [NonPersistent]
        public int PoradiVKonfiguratoru
        {
            get
            {
                int poradi;
                // Items from the configuration's own configurator get group 0. Otherwise the group
                // is the CisloRadku of the top configurator line whose VnorenyKonfigurator is the
                // item's configurator, or 99 if no such line exists one level down. Polozka,
                // Konfigurace and both configurators must be non-null, or this throws.
                if (Polozka.Konfigurator.Oid != Konfigurace.Konfigurator.Oid)
                {
                    var nadkonfigurator = Konfigurace.Konfigurator.Polozky.FirstOrDefault(x => x.VnorenyKonfigurator?.Oid == Polozka.Konfigurator.Oid);
                    if (nadkonfigurator == null)
                        poradi = 99;
                    else
                        poradi = nadkonfigurator.CisloRadku;
                }
                else
                    poradi = 0;
                return poradi * 1000 + Polozka.CisloRadku;
            }
        }


        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue<double>(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        [AXBindable("Změna")]
        [PersistentAlias("Konfigurace.Strana*Mnozstvi")]
        public double Zmena
        {
            // Read-only: the framework computes the product from the alias, so the value follows
            // Konfigurace.Strana and Mnozstvi.
            get { return AXEvaluateAliasCached<double>(nameof(Zmena), false); }
        }

        [AXBindable("Cena")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>(nameof(Cena), ref _Cena); }
            set { SetMemberValue<decimal>(nameof(Cena), value, ref _Cena); }
        }

        [AXBindable("Polozka")]
        public PolozkaKonfiguratoru Polozka
        {
            get { return GetMemberValue<PolozkaKonfiguratoru>(nameof(Polozka), ref _Polozka); }
            set { SetMemberValue<PolozkaKonfiguratoru>(nameof(Polozka), value, ref _Polozka); }
        }

        [AXBindable("Poznámka")]
        public string Poznámka
        {
            get { return GetMemberValue<string>(nameof(Poznámka), ref _Poznámka); }
            set { SetMemberValue<string>(nameof(Poznámka), value, ref _Poznámka); }
        }

        public override string DejKratkyPopis()
        {
            // A missing Polozka leaves nothing after the dot.
            return $"{this.Konfigurace}.{Polozka?.Nazev}";
        }

        static public void ZkopirujKonfiguraci(Konfigurace zKonfigurace, Konfigurace doKonfigurace, bool doplnitNakupniCenu = false)
        {
            // A null source or target makes the copy a no-op.
            if (zKonfigurace == null || doKonfigurace == null)
            {
                return;
            }
            // Existing target lines are deleted first, so the target ends up holding only copies
            // of the source lines.
            doKonfigurace.Session.Delete(doKonfigurace.Polozky);
            foreach (var polozka in zKonfigurace.Polozky)
            {
                PolozkaKonfigurace nova = new PolozkaKonfigurace(doKonfigurace.Session);
                // The new line is added to the collection before its values are set, which links
                // it to doKonfigurace through the association.
                doKonfigurace.Polozky.Add(nova);
                nova.Polozka = polozka.Polozka;
                nova.Mnozstvi = polozka.Mnozstvi;
                if (doplnitNakupniCenu)
                {
                    // This takes the purchase price of the configurator item instead of the source
                    // line's price, so polozka.Polozka must be non-null here. Only Polozka,
                    // Mnozstvi and Cena are copied; Poznámka is left unset.
                    nova.Cena = polozka.Polozka.Cena2;
                }
                else
                {
                    nova.Cena = polozka.Cena;
                }
            }
        }

        private double _Mnozstvi;
        private decimal _Cena;
        private string _Poznámka;
        private PolozkaKonfiguratoru _Polozka;
        private Konfigurace _Konfigurace;
    }
}
