/*
 * Change handler for movement links. When a link loses a movement on a transfer that is not a
 * production or disassembly kind, it deletes that movement and whatever movements the link still
 * holds. It checks only that the old value is a movement, not which property changed, so both
 * Prijem and Vydej trigger it.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VazbaRadkuPrevodky))]
    public class VazbyPrevodekValidace : Validace<VazbaRadkuPrevodky>
    {
        public VazbyPrevodekValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(VazbaRadkuPrevodky data, IAXObjectChangedEventArgs e)
        {
            if(e.OldValue is PohybProduktu)
            {
                PohybProduktu pohyb = e.OldValue as PohybProduktu;
                if (pohyb.Doklad is Prevodka)
                {
                    Prevodka prevodka = pohyb.Doklad as Prevodka;
                    // The second if is the body of the first, so both must hold. For example, if
                    // Prijem changes from P1 to null on a non-production transfer, P1 is deleted
                    // and so is the Vydej movement. The link object itself stays.
                    if(prevodka.DruhPrevodky != DruhPrevodkyEnum.Výroba && prevodka.DruhPrevodky != DruhPrevodkyEnum.Výroba_rozborka)
                    if (data.Vydej == null || data.Prijem == null)
                    {
                            pohyb.Delete();
                            data.Prijem?.Delete();
                            data.Vydej?.Delete();
                    }
                }
            }

            base.OnChanged(data, e);
        }
        
        /// <summary>
        /// A new collection is returned on each read.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { "Prijem", "Vydej" };
            }
        }

    }
} 
