/*
 * Applies the business rules for Osoba records by reacting to framework change notifications and
 * to saves. OnChanged branches on the change reason. A newly loaded person gets GDPR set. A copy
 * fills an empty VychoziVazba. A deletion clears the contact person on firms. Edits to the names
 * or the birth number look for matching people or firms and can relink employees. The birth number
 * also fills the birth date and sex. After a save, when the DaktelaApi setting is filled,
 * AfterSaved queues a synchronization job for the saved person in a separate session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.ObjectModel;
using System.Windows;
using Torravio.Shared;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(Osoba))]
	public class OsobaValidace : SubjektDataRules<Osoba>
	{
		public OsobaValidace(AXSpace dataSpace) : base(dataSpace) { }

		public override void OnChanged(Osoba data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			// DataLoaded with IsNew marks a freshly created person, so GDPR starts as true only
			// for new records, never for loaded existing ones.
			if (e.Reason == IAXObjectChangedReasonEnum.DataLoaded)
			{
				if (data.IsNew)
				{
					data.GDPR = true;
				}
			}


			// After a copy, an empty default link falls back to the private link, so a copied
			// person always has VychoziVazba when SoukromaVazba exists.
			if (e.Reason == IAXObjectChangedReasonEnum.CopyComplete)
			{
				if (data.VychoziVazba == null)
				{
					data.VychoziVazba = data.SoukromaVazba;
				}
			}
			if (e.Reason == IAXObjectChangedReasonEnum.Deleted)
			{
				// When an Osoba is deleted, every Firma whose contact person it is loses that
				// contact.
				foreach (Firma nalezenaFirma in DataSpace.Query<Firma>().Where(x => x.KontaktniOsoba.Oid == data.Oid).ToList())
				{
					nalezenaFirma.KontaktniOsoba = null;
				}
			}
			if (e.Reason == IAXObjectChangedReasonEnum.Setter)
			{
				// The check runs only for new persons once both names are non-blank, so it fires
				// on whichever name is typed second.
				if (e.PropertyName == nameof(Osoba.Prijmeni) || e.PropertyName == nameof(Osoba.Jmeno))
				{
					if (data.IsNew && !string.IsNullOrWhiteSpace(data.Prijmeni) && !string.IsNullOrWhiteSpace(data.Jmeno))
					{
						// Matching compares trimmed surname and first name exactly and is
						// case-sensitive. It takes the first hit in the session, which may be the
						// new object itself if the session already contains it.
						Osoba nalezenaOsoba = data.Session.Query<Osoba>().FirstOrDefault(x => x.Prijmeni != null && x.Prijmeni.Trim() == data.Prijmeni.Trim() && x.Jmeno != null && x.Jmeno.Trim() == data.Jmeno.Trim());
						if (nalezenaOsoba != null)
						{
							foreach (Zamestnanec zamestnanec in data.DatovyProstor.GetLoadedObjects<Zamestnanec>())
							{
								// Each loaded employee that points at this new person triggers a
								// Yes/No prompt. On Yes, the employee is detached, the unsaved new
								// person is deleted, and the existing person is linked instead.
								if (zamestnanec.Osoba == data && SupervisorCore.ShowDialogMessage($"Již existuje osoba {Environment.NewLine}{Environment.NewLine}{nalezenaOsoba.ThisString} nar. {nalezenaOsoba.DatumNarozeni:d}{Environment.NewLine}{Environment.NewLine}Použít tuto osobu?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Exclamation) == SupervisorCore.AXDialogResultEnum.Yes)
								{
									Osoba vymazat = zamestnanec.Osoba;
									zamestnanec.Osoba = null;
									if (vymazat.IsNew) { vymazat.Delete(); }
									zamestnanec.Osoba = nalezenaOsoba;
								}
							}
						}
						else
						{
							// With no matching person, both name orders are tried against firm
							// names, trimmed and upper-cased. For example, surname " Abc" and
							// first name "Def" give "ABC DEF" and "DEF ABC". A hit only shows a
							// warning and changes nothing.
							string nazev1 = data.Prijmeni.Trim().ToUpper() + " " + data.Jmeno.Trim().ToUpper();
							string nazev2 = data.Jmeno.Trim().ToUpper() + " " + data.Prijmeni.Trim().ToUpper();
							Firma nalezenaFirma = data.Session.Query<Firma>().FirstOrDefault(x => x.Nazev != null && (x.Nazev.Trim().ToUpper() == nazev1 || x.Nazev.Trim().ToUpper() == nazev2));
							if (nalezenaFirma != null)
							{
								SupervisorCore.ShowDialogMessage($"V adresáři již existuje firma {Environment.NewLine}{Environment.NewLine}{nalezenaFirma.DlouhyPopis}", "Upozornění", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Exclamation);
							}
						}
					}
				}

				if (e.PropertyName == nameof(Osoba.RodneCislo))
				{
					DateTime? datumNarozeni = null;
					PohlaviEnum? pohlavi = null;

					Boolean roc = true;
					Boolean mesic = true;
					Boolean vse = true;

					Int32 rok = 0;
					Int32 m = 0;
					Int32 den = 0;

					// The first six characters are read as two-digit year, month and day. Shorter
					// input, or non-digits that make Convert throw, leave the date and sex
					// untouched.
					if (data.RodneCislo is not null && data.RodneCislo.Length > 6)
					{

						try
						{
							rok = Convert.ToInt32(data.RodneCislo.Substring(0, 2));
							m = Convert.ToInt32(data.RodneCislo.Substring(2, 2));
							den = Convert.ToInt32(data.RodneCislo.Substring(4, 2));
						}
						catch (Exception ex)
						{
							vse = false;
						}

						if (vse)
						{
							// Months 1–12 mean male and 51–62 mean female with 50 subtracted. For
							// example, "855312…" gives year 85, month 53 (female, March) and day
							// 12. Any other month blocks the update.
							if (m >= 1 && m <= 12)
							{
								pohlavi = PohlaviEnum.Muž;
							}
							else if (m >= 51 && m <= 62)
							{
								pohlavi = PohlaviEnum.Žena;
								m = m - 50;
							}
							else
							{
								roc = false;
							}

							if (den < 1 || den > 31)
							{
								mesic = false;
							}

							// Two-digit years up to 30 map to 2000–2030 and the rest to 1931–1999,
							// so 85 becomes 1985 and 05 becomes 2005.
							if (rok <= 30)
							{
								rok = 2000 + rok;
							}
							else
							{
								rok = 1900 + rok;
							}

							if ((roc && mesic))
							{
								try
								{
									// Days are only range-checked against 1–31, so an impossible
									// date such as 31 February throws here and only the birth date
									// is skipped.
									datumNarozeni = new DateTime(rok, m, den);
								}
								catch (Exception ex)
								{
									vse = false;
								}

								if (vse)
								{
									// An existing person's birth date or sex is overwritten only
									// when it is empty. A new person always takes the parsed
									// values.
									if ((data.IsNew || !data.DatumNarozeni.HasValue))
									{
										data.DatumNarozeni = datumNarozeni;
									}
								}

								// Sex is assigned even when the date construction above failed.
								if ((data.IsNew || !data.Pohlaví.HasValue))
								{
									data.Pohlaví = pohlavi;
								}
							}
						}

					}

					// The same name-based duplicate person and firm lookup as for name edits runs
					// after a birth-number change too.
					if (data.IsNew && !string.IsNullOrWhiteSpace(data.Prijmeni) && !string.IsNullOrWhiteSpace(data.Jmeno))
					{
						Osoba nalezenaOsoba = data.Session.Query<Osoba>().FirstOrDefault(x => x.Prijmeni != null && x.Prijmeni.Trim() == data.Prijmeni.Trim() && x.Jmeno != null && x.Jmeno.Trim() == data.Jmeno.Trim());
						if (nalezenaOsoba != null)
						{
							foreach (Zamestnanec zamestnanec in data.DatovyProstor.GetLoadedObjects<Zamestnanec>())
							{
								if (zamestnanec.Osoba == data && SupervisorCore.ShowDialogMessage($"Již existuje osoba {Environment.NewLine}{Environment.NewLine}{nalezenaOsoba.ThisString} nar. {nalezenaOsoba.DatumNarozeni:d}{Environment.NewLine}{Environment.NewLine}Použít tuto osobu?", "Upozornění", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Exclamation) == SupervisorCore.AXDialogResultEnum.Yes)
								{
									Osoba vymazat = zamestnanec.Osoba;
									zamestnanec.Osoba = null;
									if (vymazat.IsNew) { vymazat.Delete(); }
									zamestnanec.Osoba = nalezenaOsoba;
								}
							}
						}
						else
						{
							string nazev1 = data.Prijmeni.Trim().ToUpper() + " " + data.Jmeno.Trim().ToUpper();
							string nazev2 = data.Jmeno.Trim().ToUpper() + " " + data.Prijmeni.Trim().ToUpper();
							Firma nalezenaFirma = data.Session.Query<Firma>().FirstOrDefault(x => x.Nazev != null && (x.Nazev.Trim().ToUpper() == nazev1 || x.Nazev.Trim().ToUpper() == nazev2));
							if (nalezenaFirma != null)
							{
								SupervisorCore.ShowDialogMessage($"V adresáři již existuje firma {Environment.NewLine}{Environment.NewLine}{nalezenaFirma.DlouhyPopis}", "Upozornění", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Exclamation);
							}
						}
					}

				}
			}



		}

		public override Collection<string> PropertiesToValidate
		{
			get
			{
				// The three property names are appended to whatever list the base class returns.
				Collection<string> col = base.PropertiesToValidate;
				col.Add(nameof(Osoba.Prijmeni));
				col.Add(nameof(Osoba.Jmeno));
				col.Add(nameof(Osoba.RodneCislo));
				return col;
			}
		}
		public override void AfterSaved(Osoba data, IEnumerable<IAXObject> allObjectsInTransaction)
		{
			base.AfterSaved(data, allObjectsInTransaction);

			// Nothing is queued when the DaktelaApi setting is null or empty.
			if (!string.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.DaktelaApi))
			{
				// The job is written through its own session obtained from SupervisorCore and
				// saved there, independent of the transaction that saved the person.
				using (Session session = SupervisorCore.GetSession())
				{
					Uzivatel uzivatel = session.GetObjectByKey<Uzivatel>(SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele);
					new PozadavekNaAutomat(session)
					{
						Uloha = "DaktelaSynchronizaceAutomat",
						Priorita = 1,
						Skupina = null,
						Input = System.Text.Json.JsonSerializer.SerializeToElement(new DaktelaSynchronizaceParams(data.Oid, nameof(Osoba))).GetRawText(),
						Datum = DateTime.Now,
						Opakovani = 1,
						Uzivatel = uzivatel

					}.Save();
				}
			}
		}
	}
}
