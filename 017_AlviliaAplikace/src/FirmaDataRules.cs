/*
 * Reacts to property edits on a company (Firma), skipping deleted records. A new Nazev is copied,
 * trimmed, to the seat address's first addressee line. Ico is trimmed, and a warning dialog
 * appears when a company with that Ico already exists in the session's data. Dic sets the
 * PlatceDPH flag.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Firma))]
	public class FirmaDataRules : SubjektDataRules<Firma>
	{

		public FirmaDataRules(AXSpace dataSpace) : base(dataSpace)
		{
		}
		public override void OnChanged(Firma data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
			{
				// zkopirovat nazev do adresy
				if (e.PropertyName == "Nazev" && data.Nazev != null && data.Sidlo != null)
				{
					// Only runs when an address (Sidlo) is attached. Without one, the name is not
					// copied anywhere.
					data.Sidlo.Adresat1 = data.Nazev.Trim();
				}

				// zkopirovat ic
				if (e.PropertyName == "Ico" && !string.IsNullOrWhiteSpace(data.Ico))
				{
					data.Ico = data.Ico.Trim();

					// upozornit na existenci zaznamu s touto IC
					if (data.Session.Query<Firma>().Any(x => x.Ico == data.Ico))
					{
						SupervisorCore.ShowDialogMessage(String.Format("DUPLICITA!{1}Firma s Ič {0} již v adresáři existuje!", data.Ico, Environment.NewLine), "Upozornění", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
					}
				}

				// zkopirovat dic
				if (e.PropertyName == "Dic")
				{
					// A Dic longer than two characters that starts with a non-digit counts as
					// VAT-registered, e.g. "CZ12345678" gives true. "12345678", "CZ" or null give
					// false.
					if (data.Dic != null && data.Dic.Length > 2 && !Char.IsDigit(data.Dic[0]))
					{
						data.PlatceDPH = true;
					}
					else
					{
						data.PlatceDPH = false;
					}
				}
			}
		}

		#region Vlastnosti
		/// <summary>
		/// Ico, Dic and Nazev are the properties this rule asks the framework to validate.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				return new Collection<string> { "Ico","Dic","Nazev" };
			}
		}
		#endregion
	}
}
