/*
 * Sets up a wage-form row whenever its wage type is committed. For codes 213, 214, 215 and 216 it
 * clears the fill-in and edit settings for days, hours, quantity and rate, turns off amount
 * calculation, and leaves the amount editable. It also fixes the rounding for that amount. When a
 * row arrives as a new object with no wage type, the event args get an error text.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pro druhy mzdy 213 až 216 vypíná na řádku mzdového formuláře doplňování a zpřístupnění dnů, hodin, množství a sazby
    /// a podle druhu mzdy nastavuje způsob zaokrouhlení částky. Kontroluje, že nový řádek má druh mzdy.
    /// </summary>
    /// <seealso cref="Validace{T}" />
    [AXProxy(typeof(MzdovyFormularRadek))]
    public class MzdovyFormularRadekValidace : Validace<MzdovyFormularRadek>
    {
        public MzdovyFormularRadekValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(MzdovyFormularRadek data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Only the end of editing the DruhMzdy property triggers this. Other edits keep
            // whatever settings the user gave the row.
            if (e.Reason == IAXObjectChangedReasonEnum.EndEditChild && e.PropertyName == nameof(MzdovyFormularRadek.DruhMzdy))
            {
                // A null DruhMzdy yields a null Kod, which matches none of the codes, so the row
                // is left untouched.
                if (data.DruhMzdy?.Kod == "213" || data.DruhMzdy?.Kod == "214" || data.DruhMzdy?.Kod == "215" || data.DruhMzdy?.Kod == "216")
                {
                    data.DoplnitDny = VariantaDoplneniDnuEnum.Žádné_doplnění;
                    data.ZpristupnitDny = false;
                    data.DoplnitHodiny = VariantaDoplneniHodinEnum.Žádné_doplnění;
                    data.ZpristupnitHodiny = false;
                    data.DoplnitMnozstvi = VariantaDoplneniMnozstviEnum.Žádné_doplnění;
                    data.ZpristupnitMnozstvi = false;
                    data.DoplnitSazbu = VariantaDoplneniSazbyEnum.Žádné_doplnění;
                    data.ZpristupnitSazbu = false;
                    data.VypocistCastku = VariantaVypocetCastkyEnum.Žádný_výpočet;
                    // The amount stays editable while its calculation is off, so it is the one
                    // value left to enter by hand.
                    data.ZpristupnitCastku = true;
                    data.DesMistZaokr = 0;
                    // DruhMzdy is non-null here because of the check above. Codes 213 and 215 get
                    // Aritmetické and codes 214 and 216 get Dolu.
                    data.ZpusobZaokrouhleni = data.DruhMzdy.Kod == "213" || data.DruhMzdy.Kod == "215" ? VariantaZaokrouhlenitCastkyEnum.Aritmetické : VariantaZaokrouhlenitCastkyEnum.Dolu;
                }
            }

            // This check runs independently of the wage-type branch, on every NewObject change.
            if (e.Reason == IAXObjectChangedReasonEnum.NewObject && data.DruhMzdy is null)
            {
                e.Error = "Mzdový formulář obsahuje řádek bez druhu mzdy.";
            }
        }

        /// <summary>
        /// Each call builds a new collection naming only DruhMzdy.
        /// </summary>
        public override Collection<string>? PropertiesToValidate
        {
            get
            {
                return new Collection<string>
                {
                    nameof(MzdovyFormularRadek.DruhMzdy)
                };
            }
        }
    }
}
