/*
 * Builds the object of print-header values for this report. Month-range labels come from the year
 * and month pickers, and the description gets the chosen tax-account variant as a prefix.
 */
using System;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	public partial class FormSestavaVysledovky : FormSestavaTyp2<UcetniZapis>
	{
		public override object DejObjektPopisu()
		{
			string tiskPoleMesic = "", tiskPoleKumulativ = "", tiskPoleMesicDoBodu = "", tiskLabelMesic = "";
			// The month labels stay empty unless all three pickers hold values of the expected
			// types.
			if (this.hledacekMesicOd.Data is UcetniMesic && this.hledacekMesicDo.Data is UcetniMesic && this.hledacekRok.Data is UcetniRok)
			{
				string roka = (this.hledacekRok.Data as UcetniRok)?.Rok ?? UcetniRok.AktualniRok?.Rok ?? "";
				var mesicOd = Math.Max(1, (this.hledacekMesicOd.Data as UcetniMesic)?.Cislo ?? 1);
				// The end month is raised to at least the start month, so a start of 5 and an end
				// of 3 gives 5-5.
				var mesicDo = Math.Max(mesicOd, (this.hledacekMesicDo.Data as UcetniMesic)?.Cislo ?? DateTime.Now.Month);

				tiskPoleMesic = string.Format("{1}-{2}/{0}", roka, mesicOd, mesicDo);
				tiskPoleKumulativ = string.Format("Celkem {1}-{2}/{0}", roka, mesicOd, mesicDo);
				tiskLabelMesic = string.Format("Měsíc {1}/{0}", roka, mesicDo);
				// This label covers the months before the last one, so 3 to 6 gives "Měsíce 3-5".
				// A single-month range gives null.
				tiskPoleMesicDoBodu = mesicOd < mesicDo ? string.Format("Měsíce {1}-{2}/{0}", roka, mesicOd, mesicDo - 1) : null;
			}

			string nazvyDanovychUctu = "";
			// Any other variant leaves the prefix empty, so Popis then starts with a space.
			switch (this.comboVariantaDanove.Data.ToString())
			{
				case "Daňově uznané účty":
					nazvyDanovychUctu = "Daňově uznané účty";
					break;

				case "Daňově neuznané účty":
					nazvyDanovychUctu = "Daňově neuznané účty";
					break;
			}

			return new
			{
				Popis = string.Format("{0} {1}", nazvyDanovychUctu, DejPopisCriteria()),
				Datum = DateTime.Today,
				PoleMesic = tiskPoleMesic,
				PoleMesicDo = tiskPoleMesicDoBodu,
				LabelMesic = tiskLabelMesic,
				PoleKumulativ = tiskPoleKumulativ
			};
		}
	}
}
