/*
 * Validates an accounting year and, when it passes, creates its accounting months and VAT months.
 * Whole-object validation is forced when the year becomes editable in a data space that the year
 * itself determines. A year whose dates overlap another stored year fails with an error naming
 * that year.
 */
using System.Collections.ObjectModel;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Core;

namespace Alvilia.Aplikace
{
	#line 1 "UcetniRokValiadce.adc1"
		[AXProxy(typeof(UcetniRok))]
		public class UcetniRokValiadce : AXDataRule<UcetniRok>
		{
			public UcetniRokValiadce(AXSpace dataSpace)
				: base(dataSpace)
			{
			}
			public override void OnChanged(UcetniRok data, IAXObjectChangedEventArgs e)
			{
				base.OnChanged(data, e);
				// Forcing validation here runs the block below as soon as editing starts.
				if (DataSpace as DatovyProstor != null && (DataSpace as DatovyProstor).UrcujiciTypDatLogiky == typeof(UcetniRok) && e.BecomeEditable)
				{
					data.ForceObjectValidation();
				}
				if (e.Reason == IAXObjectChangedReasonEnum.Validating && e.PropertyName == null)
				{
					#line 25 "UcetniRokValiadce.adc1"
						// Times are dropped so the overlap test compares whole days.
						data.DatumOd = data.DatumOd.Date;
						data.DatumDo = data.DatumDo.Date;
						// A year overlapping another one is refused and gets no months.
						var vice = data.Session.Query<UcetniRok>().FirstOrDefault(x => x != data && !(x.DatumOd.Date > data.DatumDo || x.DatumDo < data.DatumOd));
						if (vice != null)
						{
							e.Error = string.Format("Konflikt období s rokem {0}", vice.ThisString);
							// Returning here skips the month creation and the wait window.
							return;
						}
						SupervisorCore.ShowWaitWindow("Zakládají se účetní měsíce", null);
						data.ZalozUcetniMesice();
						SupervisorCore.ShowWaitWindow("Zakládají se měsíce DPH", null);
						data.ZalozMesiceDPH();
						SupervisorCore.HideWaitForm();
						// The error is cleared only after both sets of months are created.
						e.Error = null;
				}
			}
			public override Collection<string> PropertiesToValidate
			{
				get
				{
					return new Collection<string>() { "Rok" };
				}
			}
		}
}
