/*
 * Sets up a cash-desk closing (UzaverkaPokladny). A new editable closing covers today only. When
 * its cash desk (Pokladna) is chosen, the balance count (VycetkaZustatek) is matched to the desk's
 * count kind.
 */
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UzaverkaPokladny))]
    public class UzaverkaPokladnyValiadce : AXDataRule<UzaverkaPokladny>
    {
        public UzaverkaPokladnyValiadce(AXSpace dataSpace)
            : base(dataSpace)
        {

        }

        public override void OnChanged(UzaverkaPokladny data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Both dates are set to today, so a fresh closing covers a single day until the user
            // changes them.
            if (e.BecomeEditable && data.IsNew)
            {
                data.DatumOd = DateTime.Today;
                data.DatumDo = DateTime.Today;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == "Pokladna" && data.Pokladna != null)
                {
                    // smazat vycetku s jinym druhem, pokud existuje
                    if (data.VycetkaZustatek != null && data.Pokladna.DruhVycetky?.Oid != data.VycetkaZustatek.DruhVycetky?.Oid)
                    {
                        data.VycetkaZustatek.Delete();
                        // The reference is cleared after Delete so that the next step knows to
                        // create a replacement.
                        data.VycetkaZustatek = null;
                    }

                    // A fresh count is created when the cash desk has a kind and no matching
                    // count was kept.
                    if (data.Pokladna.DruhVycetky != null && data.VycetkaZustatek == null)
                    {
                        data.VycetkaZustatek = new Vycetka(data.Session);
                        // Setting DruhVycetky is the change VycetkaValiadce watches for to fill
                        // the count's rows from the denominations.
                        data.VycetkaZustatek.DruhVycetky = data.Pokladna.DruhVycetky;
                    }
                }
            }
        }
        #region Vlastnosti
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string> { "Pokladna"};
            }
        }
        #endregion
    }
}
