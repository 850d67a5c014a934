/*
 * Reacts to edits and saves of Firma records. OnChanged handles value edits on companies that are
 * not deleted. A name change copies the trimmed name into the registered office addressee, and an
 * Ico change trims the value and warns about duplicates. A Dic change resets stored VAT
 * verification and derives the VAT-payer flag, and the ISDOC flag is pushed down to every branch.
 * PropertiesToValidate lists the four members these handlers watch. AfterSaved queues a
 * synchronization request for an automat when an API setting is configured.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using static Alvilia.Aplikace.Firma;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using System.ServiceModel;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Validace a absolutní práva <see cref="FirmaBase"/>
	/// </summary>
	[AXProxy(typeof(Firma))]
	public class FirmaValidace : SubjektDataRules<Firma>
	{
		public FirmaValidace(AXSpace dataSpace) : base(dataSpace)
		{
		}

		/// <inheritdoc />
		public override void OnChanged(Firma data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			if (e.Reason == IAXObjectChangedReasonEnum.Loaded)
			{
				_ = data.IsNew;
			}
			if (e.Reason == IAXObjectChangedReasonEnum.EditValue && !data.IsDeleted)
			{
				if (e.PropertyName == nameof(Firma.Nazev))
				{
					if (data.Nazev != null)
					{
						if (data.Sidlo != null)
						{
							// The addressee is only updated when both the name and the Sidlo
							// exist, and it receives the trimmed name.
							data.Sidlo.Adresat1 = data.Nazev.Trim();
						}
					}
				}
				if (e.PropertyName == nameof(data.Ico))
				{
					if (!string.IsNullOrWhiteSpace(data.Ico))
					{
						// Trimming before the lookup means a padded entry such as " 12345678 " is
						// compared as "12345678".
						data.Ico = data.Ico.Trim();

						var dav = data.DatovyProstor?.DavkovaCacheImportuFakturDoslych;
						// When a batch import cache is available, the lookup goes through its
						// ExistujeIco and the session query is passed as a delegate. Without the
						// cache, the session is queried directly.
						var existuje = dav == null
							? data.Session.Query<Firma>().Any(x => x.Ico == data.Ico)
							: dav.ExistujeIco(data.Ico, () => data.Session.Query<Firma>().Any(x => x.Ico == data.Ico));

						if (existuje)
						{
							// A duplicate only raises a warning dialog; the entered Ico is kept.
							ProtokolDotazuDokladu.Zobrazit(this.DataSpace, $"DUPLICITA!{Environment.NewLine}Firma s Ič {data.Ico} již v adresáři existuje!", "Upozornění", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
						}
					}
				}

				if (e.PropertyName == nameof(Firma.Dic))
				{
					// The comparison ignores surrounding whitespace and case, so changing "cz123 "
					// to "CZ123" keeps the verification data. Any real change clears all stored
					// VAT check results.
					if (!string.Equals((e.OldValue as string)?.Trim(), (e.NewValue as string)?.Trim(), StringComparison.OrdinalIgnoreCase))
					{
						data.PotvrzenyPlatceDPH = null;
						data.DicPosledniKontrolyDPH = null;
						data.DatumOvereniDPH = null;
						data.PoslKontrolaDPH = null;
						data.VysledekKontrolyDPH = VysledekKontrolyDPHEnum.Neprovedena;
					}

					// Without required confirmation, the payer flag is derived from the Dic. A
					// value longer than two characters starting with a non-digit (e.g.
					// "CZ12345678") sets true; "12345678" or null sets false. With confirmation
					// required, the flag is only forced off for a blank or digit-led Dic and is
					// otherwise left as set.
					if (!SupervisorKlasikCore.Nastaveni.PotvrditPlatceDPH)
					{
						if (data.Dic != null && data.Dic.Length > 2 && !Char.IsDigit(data.Dic[0]))
						{
							data.PlatceDPH = true;
						}
						else
						{
							data.PlatceDPH = false;
						}
					}
					else
					{
						if (string.IsNullOrWhiteSpace(data.Dic) || (data.Dic.Length >= 1 && Char.IsDigit(data.Dic[0])))
						{
							data.PlatceDPH = false;
						}
					}
					// A Dic longer than two characters starting with "SK" stores the rest as the
					// local number, so "SK2020123456" gives "2020123456". Other prefixes leave
					// DicLokalni unchanged.
					if (data.Dic != null && data.Dic.Length > 2 && data.Dic.Substring(0, 2) == "SK")
					{
						data.DicLokalni = data.Dic.Substring(2);
					}
				}
				if (e.PropertyName == nameof(Firma.PlatceDPH))
				{
					// The payer flag cannot be switched on while the Dic is blank or starts with a
					// digit; it is set back to false.
					if (string.IsNullOrWhiteSpace(data.Dic) || (data.Dic.Length >= 1 && Char.IsDigit(data.Dic[0])))
					{
						data.PlatceDPH = false;
					}
				}
				if (e.PropertyName == nameof(data.OdesilatFVBezISDOC))
				{
					// Copies the company's flag onto each branch in Pobocky, overwriting any
					// per-branch value.
					foreach (var item in data.Pobocky)
					{
						item.OdesilatFVBezISDOC = data.OdesilatFVBezISDOC;
					}
				}
			}
		}

		public override Collection<string> PropertiesToValidate => new Collection<string>() { nameof(Firma.Ico), nameof(Firma.Dic), nameof(Firma.Nazev), nameof(Firma.OdesilatFVBezISDOC) };


		public override void AfterSaved(Firma data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
			base.AfterSaved(data, allObjectsInTransaction);
			// Runs only when the API setting is non-empty. The request is built in a session from
			// SupervisorCore that is disposed when the method ends.
			if (!string.IsNullOrEmpty(Nastaveni.DaktelaApi))
			{
				using var ses = SupervisorCore.GetSession();
				// The signed-in user is loaded by Oid into this same session so the request can
				// reference it.
				Uzivatel uzivatel = ses.GetObjectByKey<Uzivatel>(SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele);
				// The request input is the company's Oid and the type name "Firma", serialized to
				// JSON text.
				DaktelaSynchronizaceParams daktelaSynchronizaceParams = new DaktelaSynchronizaceParams(data.Oid, nameof(Firma));

				new PozadavekNaAutomat(ses)
				{
					Uloha = "DaktelaSynchronizaceAutomat",
					Priorita = 1,
					Skupina = null,
					Input = System.Text.Json.JsonSerializer.SerializeToElement(daktelaSynchronizaceParams).GetRawText(),
					Datum = DateTime.Now,
					Opakovani = 1,
					Uzivatel = uzivatel,


				}.Save();
			}
		}
	}
}
