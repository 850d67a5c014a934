/*
 * Validates a set item when editing ends. Sada must be set and its
 * data.Sada.MS.SystemovyDruhProduktu must be Sada. Polozka must be set, and its own value must not
 * be Sada, so a set cannot contain another set. Each of the first three checks sets an error and
 * stops at once; the last check only sets the error.
 */
namespace Alvilia.Aplikace
{
    using System.Collections.ObjectModel;
    using Torravio.Framework;

    [AXProxy(typeof(PolozkaSady))]
	public class PolozkaSadyValidace : AXDataRule<PolozkaSady>
	{
		public PolozkaSadyValidace(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		public override void OnChanged(PolozkaSady data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.EditEnd && ! data.IsDeleted)
			{
                if (data.Sada == null)
                {
                    e.Error = "Nezadána položka sady";
                    return;
                }

                // The owner's MS must be of the Sada kind; any other kind is rejected.
                if (data.Sada?.MS.SystemovyDruhProduktu != DruhProduktuEnum.Sada)
                {
                    e.Error = $"Produkt {data.Sada.ThisString} nemá MS typu sada";
                    return;
                }
                if (data.Polozka == null)
                {
                    e.Error = "Nezadána položka v sadě";
                    return;
                }

                // Nesting is refused: an item whose MS is itself of the Sada kind cannot be added.
                if (data.Polozka?.MS.SystemovyDruhProduktu == DruhProduktuEnum.Sada)
                {
                    e.Error = $"Do sady nelze vložit sadu - {data.Polozka.ThisString}";
                }
                
			}
		}
		/// <summary>
		/// Changes of Sada and Polozka are passed to this rule.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				var fields = PolozkaSady.Fields;
				return new Collection<string>() { nameof(PolozkaSady.Sada), nameof(PolozkaSady.Polozka) };
			}
		}
	}
}
