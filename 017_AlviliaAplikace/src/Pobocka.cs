/*
 * Models a branch (Pobocka) as a persistent Subjekt with place, name and contact person held in
 * framework-managed member fields. DSPohybyProdeju lazily builds a collection of product movements
 * that match this branch's place and its company's ICO. OpravPobockyYPSILON is a one-off
 * maintenance routine that reparses branch addresses across all branches. The short and long
 * descriptions and the keyword lists combine the company with the branch's own fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using Torravio.Shared;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
	[DataInfo("Pobočka")]
	[Obrazek("usergroup")]
	public class Pobocka : Subjekt
	{
		private Osoba _KontaktniOsoba;
		private string _Misto;
		private string _Nazev;
		private XPCollection<DS_PohybProduktu> _DSPohybyProduktu;

		public Pobocka(Session session) : base(session) {

		}

		[AXBindable("Místo")]
		public string Misto
		{
			get
			{
				return GetMemberValue<string>(nameof(Misto), ref _Misto);
			}
			set
			{
				SetMemberValue<string>(nameof(Misto), value, ref _Misto);
			}
		}
		[AXBindable("Název"), Size(512)]
		public string Nazev
		{
			get
			{
				return GetMemberValue<string>(nameof(Nazev), ref _Nazev);
			}
			set
			{
				SetMemberValue<string>(nameof(Nazev), value, ref _Nazev);
			}
		}

		[AXBindable("Kontaktní osoba")]
		public Osoba KontaktniOsoba
		{
			get
			{
				return GetMemberValue(nameof(KontaktniOsoba), ref _KontaktniOsoba);
			}
			set
			{
				SetMemberValue(nameof(KontaktniOsoba), value, ref _KontaktniOsoba);
			}
		}

		[AXBindable("Pohyby prodejů (DS)"), MemberDesignTimeVisibility]
		public XPCollection<DS_PohybProduktu> DSPohybyProdeju
		{
			// The collection is only built once the company has a non-blank ICO. Before that the
			// getter returns null. The criteria are fixed at first build, so later changes to
			// Misto or ICO are not reflected.
			get
			{
				if (Firma != null && !string.IsNullOrWhiteSpace(Firma.Ico))
				{
					if (_DSPohybyProduktu == null)
					{
						_DSPohybyProduktu = new XPCollection<DS_PohybProduktu>(Session);
						// Movements match by the branch's place text and the company ICO rather
						// than by object identity, restricted to DruhPohybu codes "50" and "51".
						_DSPohybyProduktu.Criteria =
							new BinaryOperator("Pobocka.Misto", Misto) &
							new BinaryOperator("Pobocka.Firma.Ico", Firma.Ico) &
							new InOperator("DruhPohybu.Kod", new object[] { "50", "51" });
					}
				}
				return _DSPohybyProduktu;
			}
		}
		[GodFunction]
		public static void OpravPobockyYPSILON()
		{
			// Every branch is processed in one data space with validations switched off and saved
			// together at the end. A failed save rethrows the data space exception, which is then
			// shown to the user.
			using (DatovyProstor datProstr = new DatovyProstor())
			{
				datProstr.PerformValidations = false;
				try
				{
					foreach (Pobocka pobocka in datProstr.Query<Pobocka>().ToList<Pobocka>())
					{
						pobocka.PotlacitZaznamPosledniZmeny = true;
						string ulice = pobocka.Sidlo?.Ulice;
						string s = pobocka.Nazev;
						int poradi = 0;
						bool obsahujeId = false;
						if (ulice is not null)
						{
							// poradi counts the leading run of digits and spaces in Ulice and
							// stops at the first other character. obsahujeId records whether that
							// run held a digit.
							foreach (char c in ulice)
							{
								if (Char.IsNumber(c))
								{
									obsahujeId = true;
								}
								if (Char.IsNumber(c) == false && c != ' ') { break; }
								poradi++;
							}
							// When the branch name is null or contains a digit, it is moved into
							// Sidlo.Ulice and the old street text is split instead. For example,
							// "110 00 Praha 1 - Centrum" gives PSC "11000", Obec "Praha 1 -
							// Centrum" and Nazev "Praha 1".
							if (s is null || s.Any(x => Char.IsNumber(x)))
							{
								if (pobocka.Sidlo == null)
								{
									pobocka.VychoziVazba.CreateIfNull(nameof(pobocka.Sidlo));
								}
								pobocka.Sidlo.Ulice = s;
								if (poradi < ulice.Length)
								{
									if (obsahujeId)
									{
										pobocka.Sidlo.Obec = ulice.Substring(poradi);
										if (poradi > 0)
										{
											pobocka.Sidlo.PSC = ulice.Substring(0, poradi).Replace(" ", "");
										}
										pobocka.Sidlo.Obec = ulice.Substring(poradi).Trim();
										pobocka.Nazev = ulice.Substring(poradi).Split('-')[0].Trim();
									}
								}
							}
						}
						// Any non-blank name, repaired or not, is copied into Zkratka.
						if (!string.IsNullOrWhiteSpace(pobocka.Nazev))
						{
							pobocka.Zkratka = pobocka.Nazev;
						}
					}
					if (datProstr.Save(true) == false)
					{
						throw datProstr.Exception;
					}
				}
				catch (Exception ex)
				{
					SupervisorCore.ShowException(ex);
				}
			}
		}
		public override string DejKratkyPopis()
		{
			// The company's short description leads, followed by a space. Then comes Zkratka if
			// set, otherwise "Misto Nazev". For example, firm "X" with Misto "Brno" and Nazev
			// "Sklad" gives "X Brno Sklad".
			string head = Firma?.DejKratkyPopis();
			if (head != null) { head += " "; }

			if (!string.IsNullOrWhiteSpace(Zkratka))
			{
				return head + Zkratka;
			}
			else
			{
				return head + (!string.IsNullOrWhiteSpace(Misto) ? Misto + " " : null) + Nazev;
			}
		}
		public override string DejDlouhyPopis()
		{
			if (Firma != null)
			{
				// With a company the result reads "company name, Ičo: ICO - place name street".
				// Null parts leave their gaps and separators in place.
				return string.Format("{0}, {1} - {2} {3} {4}",
					Firma.Nazev,
					Firma.Ico == null ? null : "Ičo: " + Firma.Ico,
					Misto,
					Nazev,
					Sidlo?.Ulice);
			}
			else
			{
				return string.Format("{0} {1}", Misto, Nazev);
			}
		}

		public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
		{
			List<object> l = base.DejObjektyKlicovychSlov(detailni);
			l.AddRange(new object[] { Misto, Nazev });
			// The company is added as a keyword object only for the detailed variant.
			if(detailni)
			{
				l.AddRange(new object[] { Firma });
			}
			return l;
		}
		protected override void NastavObjektyKlicovychSlov(PomocnikSVyberemKlicovychSlov e)
		{
			base.NastavObjektyKlicovychSlov(e);
			e.PridejZakladniKlicovaSlova(Misto, Nazev);
			e.PridejDetailniKlicovaSlova(Firma, VychoziVazba);
		}
	}
}
