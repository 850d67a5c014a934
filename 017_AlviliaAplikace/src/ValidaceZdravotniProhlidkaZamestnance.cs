/*
 * Recomputes an employee check's next due date whenever its completion date changes. If the
 * employee's CetnostLekarskeProhlidky is above zero, that many months are added to the completion
 * date. Otherwise the validity of the linked check type is set first and then added. A null
 * completion date, or a missing employee, leaves the due date as it was.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(ZdravotniProhlidkaZamestnance))]
	public class ValidaceZdravotniProhlidkaZamestnance : Validace<ZdravotniProhlidkaZamestnance>
	{
		public ValidaceZdravotniProhlidkaZamestnance(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(ZdravotniProhlidkaZamestnance data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
			if ((e.Reason == IAXObjectChangedReasonEnum.UpdateOfData) && (e.PropertyName == "DatumAbsolvovani"))
			{
				if (data.Zamestnanec == null)
					return;
				var cetnost = data.Zamestnanec.CetnostLekarskeProhlidky;
				if (cetnost > 0)
				{
					// For example, a frequency of 24 gives a next check 24 months after the
					// completion date.
					var datum = data.DatumAbsolvovani ?? DateTime.MinValue;
					if (datum != DateTime.MinValue)
						data.NasledujiciProhlidka = datum.AddMonths(cetnost);
				}
				else
				{
					// A birth date at least 50 years before now gives 72 months, otherwise 48. The
					// value is written onto the shared ZdravotniProhlidka record, so every check
					// that points at it sees the new value.
					if (data.Zamestnanec.Osoba.DatumNarozeni <= DateTime.Now.AddYears(-50))
						data.Prohlidka.PlatnostMesicu = 72;
					else
						data.Prohlidka.PlatnostMesicu = 48;

					var datum = data.DatumAbsolvovani ?? DateTime.MinValue;
					if (datum != DateTime.MinValue)
						data.NasledujiciProhlidka = datum.AddMonths((int)data.Prohlidka.PlatnostMesicu);
				}
			}
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				return new Collection<string>() { "DatumAbsolvovani" };
			}
		}
	}

}
