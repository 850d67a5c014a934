/*
 * A bindable line item with product, type, quantity, unit price and percentage discount. Its
 * amount is computed from these unless PevnaSleva is set, in which case the stored amount is
 * returned. For items with a positive Oid and no PevnaSleva, Cena and Sleva read values keyed by
 * Oid from dictionaries on DotykackaWinSupervisor.UI. Their setters write there only after
 * ZablokujDodaciList(Doklad) returns true and otherwise call ZakazkuNelzeOtevritDialog(true). Both
 * setters raise PropertyChanged for Sleva1 and Castka, so bound views reread the derived values.
 */
using System;
using System.ComponentModel;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class PohybVyhodnoceni : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Produkt { get; set; }

        public string Typ { get; set; }

        private decimal castka;
        /// <summary>
        /// Celková částka. Automaticky se počítá z množství, ceny a procentní slevy. Při pevné slevě se použije nastavená částka.
        /// </summary>
        public decimal Castka
        {
            // Quantity 2, price 100 and discount 10 give 2 × 100 × 0.9 = 180. The stored field is
            // returned only when PevnaSleva is true.
            get
            {
                if (!this.PevnaSleva)
                {
                    return Convert.ToDecimal(Mnozstvi) * PoSleve(Cena, Sleva);
                }
                return castka;
            }
            set
            {
                // The setter raises no PropertyChanged event.
                if (castka == value)
                {
                    return;
                }
                castka = value;
            }
        }

        public bool Balicek { get; set; }

        public bool SlevovaSkupinaPrace { get; set; }

        public double Mnozstvi { get; set; }

        public string Jednotka { get; set; }

        public string MnozstviText => $"{Mnozstvi:n0} {Jednotka}";

        /// <summary>
        /// The discount as a fraction, e.g. 15 gives 0.15; null gives 0.
        /// </summary>
        public double Sleva1 => Sleva is not null ? Sleva.Value / 100f : 0;

        /// <summary>
        /// A sort rank from the start of Typ, checked in this order: Práce 1, Materiál 2, Příjem 3,
        /// anything else 0.
        /// </summary>
        public int Poradi => Typ switch
        {
            var _ when Typ.StartsWith("Práce") => 1,
            var _ when Typ.StartsWith("Materiál") => 2,
            var _ when Typ.StartsWith("Příjem") => 3,
            _ => 0
        };

        public bool JePrace { get; set; }

        public bool JeSkupinaSlevPrace { get; set; }

        private float? sleva;
        /// <summary>
        /// Sleva v procentech.
        /// </summary>
        public float? Sleva
        {
            get
            {
                // An entry stored for this Oid takes priority over the local field.
                if (!PevnaSleva && Oid > 0 && DotykackaWinSupervisor.UI.SlevyNaPneu.TryGetValue(Oid, out var sleva))
                {
                    return sleva;
                }
                return this.sleva;
            }
            set
            {
                // Returns early only when both the field and the value seen through the getter
                // already equal the new one.
                if (sleva == value && Sleva == value)
                {
                    return;
                }
                sleva = value;
                // Only a non-null discount is written to the dictionary; null changes only the
                // local field.
                if (!PevnaSleva && Oid > 0 && Doklad > 0 && sleva.HasValue)
                {
                    if (DotykackaWinSupervisor.UI.ZablokujDodaciList(Doklad))
                    {
                        if (DotykackaWinSupervisor.UI.SlevyNaPneu.ContainsKey(Oid))
                        {
                            DotykackaWinSupervisor.UI.SlevyNaPneu[Oid] = sleva.Value;
                        }
                        else
                        {
                            DotykackaWinSupervisor.UI.SlevyNaPneu.Add(Oid, sleva.Value);
                        }
                    }
                    else
                    {
                        // The local field still holds the new value, but the getter keeps
                        // returning any entry already stored for this Oid.
                        DotykackaWinSupervisor.UI.ZakazkuNelzeOtevritDialog(true);
                    }
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sleva1"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Castka"));
            }
        }

        private decimal cena;
        /// <summary>
        /// Jednotková cena bez slevy
        /// </summary>
        public decimal Cena
        {
            get
            {
                if (!PevnaSleva && Oid > 0 && DotykackaWinSupervisor.UI.CenyNaPneu.TryGetValue(Oid, out var cena))
                {
                    return cena;
                }
                return this.cena;
            }
            set
            {
                if (cena == value && Cena == value)
                {
                    return;
                }
                cena = value;
                if (!PevnaSleva && Oid > 0 && Doklad > 0)
                {
                    if (DotykackaWinSupervisor.UI.ZablokujDodaciList(Doklad))
                    {
                        if (DotykackaWinSupervisor.UI.CenyNaPneu.ContainsKey(Oid))
                        {
                            DotykackaWinSupervisor.UI.CenyNaPneu[Oid] = cena;
                        }
                        else
                        {
                            DotykackaWinSupervisor.UI.CenyNaPneu.Add(Oid, cena);
                        }
                    }
                    else
                    {
                        DotykackaWinSupervisor.UI.ZakazkuNelzeOtevritDialog(true);
                    }
                }
                // The linked work item gets the local price and the undiscounted amount, e.g.
                // price 250 and quantity 1.5 give 375.
                if (Prace is not null)
                {
                    Prace.Cena = cena;
                    Prace.Castka = Convert.ToDecimal((double)cena * Mnozstvi);
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sleva1"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Castka"));
            }
        }

        /// <summary>
        /// Je-li nastaveno na true, cena a sleva se neukládají k dokladu a částka se nepočítá.
        /// </summary>
        public bool PevnaSleva { get; set; }

        public int Oid { get; set; }

        public int Doklad { get; set; }

        public string Kod { get; set; }

        public PraceNaZakazce Prace { get; internal set; }

        private decimal PoSleve(decimal cena, float? sleva) => sleva == null ? cena : PoSleve(cena, sleva.Value);

        /// <summary>
        /// Values of 1 or more are read as percent and values below 1 as a fraction. So 10 and 0.1
        /// both give cena × 0.9, and 1 means 1 %.
        /// </summary>
        private decimal PoSleve(decimal cena, float sleva)
        {
            if (sleva >= 1)
            {
                sleva = sleva / 100;
            }

            return cena * (decimal.One - Convert.ToDecimal(sleva));
        }
    }
}
