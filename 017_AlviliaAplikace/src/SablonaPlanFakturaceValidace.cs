/*
 * Keeps the link between a billing plan template and its order consistent in both directions. When
 * ObchodniZakazka changes on a template, the previous order is cleared if it still points to this
 * template, and the newly set order is pointed back at it. PropertiesToValidate names only
 * ObchodniZakazka.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaPlanFakturace))]
    public class SablonaPlanFakturaceValidace : Validace<SablonaPlanFakturace>
    {
        public SablonaPlanFakturaceValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get { return new System.Collections.ObjectModel.Collection<string> { nameof(SablonaPlanFakturace.ObchodniZakazka) }; }
        }

        public override void OnChanged(SablonaPlanFakturace data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Changes to any other property leave both orders untouched.
            if (!e.IsPropertyChanged(nameof(SablonaPlanFakturace.ObchodniZakazka)))
                return;

            // Stará ObchodniZakazka: odpojení šablony
            if (e.OldValue is ObchodniZakazka staraZakazka && staraZakazka.SablonaPlanFakturace == data)
                staraZakazka.SablonaPlanFakturace = null;

            // Nová ObchodniZakazka: reference zpět na šablonu
            ObchodniZakazka novaZakazka = data.ObchodniZakazka;
            // The comparison skips the assignment when the order already points to this template.
            if (novaZakazka != null && novaZakazka.SablonaPlanFakturace != data)
                novaZakazka.SablonaPlanFakturace = data;
        }
    }
}
