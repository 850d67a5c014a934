/*
 * Reacts to property changes on a PosledniEAN after the base handling. Making a record current, or
 * moving a current unused record to another Produkt, sets the records the session reports as
 * current for that Produkt to not current, with one message per record. A prefix already used by
 * another record is reported and cleared. PropertiesToValidate lists the four configuration
 * properties.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PosledniEAN))]
    public class PosledniEANValidace : Validace<PosledniEAN>
    {
        public PosledniEANValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(PosledniEAN data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.Property)
            {
                if((e.PropertyName=="Aktualni" && data.Aktualni) || (e.PropertyName=="Produkt" && data.Aktualni && data.cislo == 0))
                {
                    if (data.Session.Query<PosledniEAN>().Where(x => x.Produkt == data.Produkt && x.Aktualni == true).Count() >= 1)
                    {
                        foreach (PosledniEAN item in data.Session.Query<PosledniEAN>().Where(x => x.Produkt == data.Produkt && x.Aktualni == true))
                        {
                            SupervisorCore.ShowDialogMessage($"Aktuální platná konfigurace s prefixem {item.Prefix} bude nastavena jako neaktuální.");
                            item.Aktualni = false;
                        }
                    }
                }

                if (e.PropertyName=="Prefix")
                {
                    // x != data leaves out the record being edited, so only another record with
                    // the same prefix counts. Clearing to empty text means the prefix has to be
                    // entered again.
                    PosledniEAN ean = data.Session.Query<PosledniEAN>().FirstOrDefault(x => x.Prefix == data.Prefix && x != data);
                    if (ean != null)
                    {
                        SupervisorCore.ShowDialogMessage($"Pole prefix musí být unikátní. Prefix {ean.Prefix} již existuje.");
                        data.Prefix = "";

                    }
                }
            }


        }

        /// <summary>
        /// A new collection is built on each access.
        /// </summary>
        public override Collection<string> PropertiesToValidate => new Collection<string>() { "Aktualni", "Produkt", "Prefix", "DelkaInternalEAN" };
    }
}
