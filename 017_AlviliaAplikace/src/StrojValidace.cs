/*
 * Reacts to changes on Stroj objects. On a Changed event it warns about serial numbers or codes
 * used by another machine, fills an empty Kod from VyrobniCislo, keeps JeVyrazen and DatumVyrazeni
 * consistent, and copies the product of a chosen series. On a Validation event it repeats the Kod
 * fallback and reports a series/product mismatch through e.Error. PropertiesToValidate names the
 * six properties involved.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Stroj))]
	public class StrojValidace : Validace<Stroj>
	{
		public StrojValidace(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(Stroj data, Torravio.Framework.IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
			if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.Changed)
			{
				if (e.PropertyName == nameof(data.VyrobniCislo) && !String.IsNullOrWhiteSpace(data.VyrobniCislo))
				{
					// Compares trimmed, lower-cased values against every other machine whose Oid
					// differs, so " AB12 " matches "ab12". The dialog only warns; the entered
					// value stays.
					if (data.Session.Query<Alvilia.Aplikace.Stroj>().Where(x => x.Oid != data.Oid && x.VyrobniCislo.ToLower().Trim() == data.VyrobniCislo.ToLower().Trim()).Any())
					{
						SupervisorCore.ShowDialogMessage("Výrobní číslo " + data.VyrobniCislo + " již v systému existuje!");
					}
				}
				if (e.PropertyName == nameof(data.Kod) && !String.IsNullOrWhiteSpace(data.Kod))
				{
					if (data.Session.Query<Alvilia.Aplikace.Stroj>().Where(x => x.Oid != data.Oid && x.Kod.ToLower().Trim() == data.Kod.ToLower().Trim()).Any())
					{
						SupervisorCore.ShowDialogMessage("Stroj s kódem " + data.Kod + " již v systému existuje!");
					}
				}
				// Runs after the duplicate checks and only while Kod is blank, so an existing code
				// is never overwritten.
				if (e.PropertyName == nameof(data.VyrobniCislo) && !data.IsDeleted && String.IsNullOrWhiteSpace(data.Kod) && !String.IsNullOrWhiteSpace(data.VyrobniCislo))
				{
					data.Kod = data.VyrobniCislo;
                }

				if (e.PropertyName == nameof(data.JeVyrazen) && !data.IsDeleted)
				{
					// Checking JeVyrazen with no date sets today's date. Unchecking it keeps any
					// existing date.
					if (!data.DatumVyrazeni.HasValue)
					{
						SuspendValidations();
						data.DatumVyrazeni = System.DateTime.Today;
						ResumeValidations();
                    }
                }

				if (e.PropertyName == nameof(data.DatumVyrazeni) && !data.IsDeleted)
				{
					SuspendValidations();
					// Any date marks the machine as retired, and a null date clears the flag.
					if (data.DatumVyrazeni == null)
					{
						data.JeVyrazen = false;
					}
					else
					{
						data.JeVyrazen = true;
					}
					ResumeValidations();
				}
				if (e.PropertyName == nameof(data.Serie) && !data.IsDeleted && data.Serie != null)
				{
					data.Produkt = data.Serie.Produkt;
				}
			}
			if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.Validation)
			{
				// Deleted objects and objects about to be deleted skip both the fallback and the
				// product check.
				if (!data.IsDeleted && !data.ToBeDeleted)
				{
					if (String.IsNullOrWhiteSpace(data.Kod) && !String.IsNullOrWhiteSpace(data.VyrobniCislo))
					{
						data.Kod = data.VyrobniCislo;
                    }
					// Also fails when the series has no product of its own, as long as Produkt is
					// set.
					if (data.Serie != null && data.Produkt != null && data.Serie.Produkt != data.Produkt)
					{
						e.Error = "Nesoulad mezi produktem serie " + data.Serie.Produkt?.ThisString + " a produktem " + data.Produkt.ThisString;
					}
				}
			}
		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				return new Collection<string>() { nameof(Stroj.JeVyrazen), nameof(Stroj.DatumVyrazeni), nameof(Stroj.VyrobniCislo), nameof(Stroj.Kod), nameof(Stroj.Serie), nameof(Stroj.Produkt) };
			}
		}
	}
}
