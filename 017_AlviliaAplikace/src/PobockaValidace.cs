/*
 * Keeps a branch's seat address in step with its names and inherits the company's ISDOC setting on
 * copy. Edits to the branch name, place or company rewrite the two addressee lines of Sidlo. A
 * completed copy takes OdesilatFVBezISDOC from the company.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Security.Cryptography;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Pobocka))]
	public class PobockaValidace : SubjektDataRules<Pobocka>
	{
		public PobockaValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(Pobocka data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);
			if (e.Reason == IAXObjectChangedReasonEnum.Setter)
			{
				if (e.PropertyName == nameof(Pobocka.Nazev) || e.PropertyName == nameof(Pobocka.Misto) || e.PropertyName == nameof(Pobocka.Firma))
				{
					// Addressee lines are updated only when a seat address exists. A blank branch
					// name leaves Adresat2 as it was.
					if (data.Sidlo != null)
					{
						if (data.Firma != null)
						{
							data.Sidlo.Adresat1 = data.Firma.Nazev.Trim();
						}
						if (!string.IsNullOrWhiteSpace(data.Nazev))
						{
							data.Sidlo.Adresat2 = data.Nazev.Trim();
						}
					}
				}
			}
			if (e.Reason == IAXObjectChangedReasonEnum.CopyComplete)
			{
				if (data.Firma != null)
				{

					data.OdesilatFVBezISDOC = data.Firma.OdesilatFVBezISDOC;
				}
			}
		}
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				// The list is built fresh rather than extended from the base list.
				return new Collection<string> { nameof(Pobocka.Nazev), nameof(Pobocka.Misto), nameof(Pobocka.Firma), nameof(Pobocka.OdesilatFVBezISDOC) };
			}
		}
	}
}
