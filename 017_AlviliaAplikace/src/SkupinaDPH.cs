/*
 * Persistent VAT group record holding its validity window, rate kind, place of supply, offer flags
 * and linked accounts, plus static helpers that pick one group from a supplied collection. Every
 * picker filters the collection with LINQ and keeps groups whose PlatnaOd to PlatnaDo window
 * contains the date, both ends inclusive. It then orders by PlatnaOd descending and takes the
 * first, so the group with the latest start wins and null comes back when nothing matches. The
 * sales picker branches on place of supply and product settings, the purchase picker on domestic
 * versus other places, and the transfer picker handles domestic supply only.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;
using System;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Datový objekt "SkupinaDPH"
	/// </summary>
	[DataInfo("Skupina DPH"), Ciselnik]
	public class SkupinaDPH : DatovyObjekt
	{
		/// <summary>
		/// Backing fields for the persistent properties below, read and written through
		/// GetMemberValue and SetMemberValue.
		/// </summary>
		private int _Poradi;
		private Ucet _UcetOdpocet;
		private Ucet _UcetPovinnost;
		private int _DanSkupWinklasik;
		private DruhSazbyDPHEnum _DruhSazby;
		private bool _JeOdpocet;
		private bool _JePovinnost;
		private bool _JePrenesenaDanovaPovinnost;
		private string _Kod;
		private MistoPlneniDPHEnum _MistoPlneni;
		private bool _NabizetProNakup;
		private bool _NabizetProProdej;
		private DateTime _PlatnaDo;
		private DateTime _PlatnaOd;
		private int _RadekOdpocet;
		private int _RadekPovinost;
		private double _Sazba;
		private string _Text;
		private string _Zkratka;
		private Zeme _Zeme;

		/// <summary>
		/// Two constructors let the object be created either in a plain XPO session or in an
		/// AXSpace.
		/// </summary>
		public SkupinaDPH(Session session) : base(session)
		{ }

		public SkupinaDPH(AXSpace dataSpace) : base(dataSpace)
		{ }

		public override string DejKratkyPopis()
		{
			return Zkratka;
		}

		public override string DejDlouhyPopis()
		{
			// Example: Zkratka "A", Text "B" and Sazba 21 give "A B 21"; null parts become empty
			// text.
			return $"{Zkratka} {Text} {Sazba}";
		}

		public static SkupinaDPH VyberSkupinuPodleDanskupWinklasik(int dan_skup, DateTime datum, 
			XPCollection<SkupinaDPH> skupinyDPH)
		{
			// Looks up by the numeric WinKlasik group code instead of rate kind; if two groups
			// with the same code are valid, the one starting later is returned.
			return skupinyDPH.Where(x => x.DanSkupWinklasik == dan_skup && x.PlatnaOd <= datum && x.PlatnaDo >= datum).OrderByDescending(y => y.PlatnaOd).FirstOrDefault();
		}

		public static SkupinaDPH DejSkupinuProdejPodleProduktu(Produkt produkt, bool jePDP,
			MistoPlneniDPHEnum mistoPlneni, RegistracekDPH registrace, DateTime datum, XPCollection<SkupinaDPH> skupinyDPH, Doklad doklad = null)
		{
			SkupinaDPH skupinaDPH = null;
			// Working copy of the product's rate kind; it may be remapped below, but the product
			// itself is not changed.
			DruhSazbyDPHEnum druhSazbyZJS = produkt.DruhSazbyDPH;

			if (mistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
			{
				if (SupervisorKlasikCore.Nastaveni.LegislativaZeme != "SK")
				{
					// Outside "SK" legislation, for dates from the year 2024 on, a second reduced
					// rate is looked up as the reduced rate, so the search matches reduced-rate
					// groups instead.
					if (datum.Year >= 2024 && druhSazbyZJS == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
						druhSazbyZJS = DruhSazbyDPHEnum.Snížená_sazba;
				}
				else
				{
					if (doklad != null)
					{
						// Under "SK" legislation, a document with PlatceDPH set, for a product
						// that has a PredmetPlneniDPH, turns on transfer of tax liability and
						// overrides the caller's jePDP.
						if (doklad.PlatceDPH && produkt.PredmetPlneniDPH != null)
						{
							jePDP = true;
						}
					}
				}

				if (jePDP) // Přenesená daňová povinnost
				{
					if (SupervisorKlasikCore.Nastaveni.LegislativaZeme != "SK")
					{
						skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
																 x.JePrenesenaDanovaPovinnost &&
																 x.DruhSazby == druhSazbyZJS &&
																 x.MistoPlneni == mistoPlneni &&
																 x.PlatnaOd <= datum &&
																 x.PlatnaDo >= datum).OrderByDescending(y => y.PlatnaOd).
							FirstOrDefault();
					}
					else
					{
						// The "SK" transfer search leaves out the rate kind, so any domestic
						// transfer group offered for sales can match.
						skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
																 x.JePrenesenaDanovaPovinnost &&
																 x.MistoPlneni == mistoPlneni &&
																 x.PlatnaOd <= datum &&
																 x.PlatnaDo >= datum).OrderByDescending(y => y.PlatnaOd).
							FirstOrDefault();
					}
				}
				else
				{
					// Without transfer, only groups not marked JePrenesenaDanovaPovinnost qualify,
					// so a transfer group with the same rate is never returned here.
					skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
															 !x.JePrenesenaDanovaPovinnost &&
															 x.DruhSazby == druhSazbyZJS &&
															 x.MistoPlneni == mistoPlneni &&
															 x.PlatnaOd <= datum && x.PlatnaDo >= datum).
						OrderByDescending(y => y.PlatnaOd).FirstOrDefault();
				}
			}
			else if (mistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && registrace != null)
			{
				// For registration in another EU country, the rate kind comes from the product's
				// setting for the registration country, and the group must belong to that country.
				// With registrace null this branch is skipped and the DPHuDodaniMimoCR checks
				// below apply.
				druhSazbyZJS = produkt.dejDruhSazbyZeme(registrace.Zeme);
				skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
														 x.DruhSazby == druhSazbyZJS &&
														 x.MistoPlneni == mistoPlneni &&
														 x.Zeme == registrace.Zeme &&
														 x.PlatnaOd <= datum &&
														 x.PlatnaDo >= datum).OrderByDescending(y => y.PlatnaOd).
					FirstOrDefault();
			}
			else if (produkt.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Není_předmětem_DPH)
			{
				// A product outside the scope of VAT gets a group only for EU or non-EU supply;
				// any other place leaves the result null. The group's own place of supply is not
				// compared.
				if (mistoPlneni == MistoPlneniDPHEnum.EU || mistoPlneni == MistoPlneniDPHEnum.MimoEU)
				{
					skupinaDPH = skupinyDPH.Where(p => p.PlatnaOd <= datum &&
															   p.PlatnaDo >= datum &&
															   p.NabizetProProdej &&
															   p.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH).
						OrderByDescending(x => x.PlatnaOd).
						FirstOrDefault();
				}
			}
			else // Osvobozeno
			{
				// The abbreviation must contain "zboží" or "služba". A product marked Služba, or
				// one defaulting to exempt whose MS has a service system kind, switches the text
				// to "služba".
				string textVeZkratce = "zboží";

				if (produkt.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba)
				{
					textVeZkratce = "služba";
				}
				else if (produkt.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Z_hlediska_CR_default_Osvobozeno)
				{
					if (produkt.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba)
					{
						textVeZkratce = "služba";
					}
				}

				// Exempt groups are searched only for EU and non-EU supply and must match the
				// place exactly; other places return null.
				if (mistoPlneni == MistoPlneniDPHEnum.EU || mistoPlneni == MistoPlneniDPHEnum.MimoEU)
				{
					skupinaDPH = skupinyDPH.Where(p => p.PlatnaOd <= datum &&
															   p.PlatnaDo >= datum &&
															   p.NabizetProProdej &&
															   p.DruhSazby == DruhSazbyDPHEnum.Osvobozeno &&
															   p.MistoPlneni == mistoPlneni && p.Zkratka.Contains(textVeZkratce)).
						OrderByDescending(x => x.PlatnaOd).
						FirstOrDefault();
				}
			}

			return skupinaDPH;
		}

		public static SkupinaDPH DejSkupinuNakupPodleProduktu(Produkt produkt,
			MistoPlneniDPHEnum mistoPlneni, DateTime datum, XPCollection<SkupinaDPH> skupinyDPH)
		{
			if (produkt == null)
				return null;

			// Dates before the year 2000, such as an unset DateTime, are replaced with today so
			// the validity window test can match.
			if (datum.Year < 2000)
				datum = DateTime.Today;

			// Domestic and undetermined supply are treated alike and accept groups from either of
			// those two places.
			if (mistoPlneni == MistoPlneniDPHEnum.Tuzemsko || mistoPlneni == MistoPlneniDPHEnum.Neurceno)
			{
				DruhSazbyDPHEnum druhSazbyZJS = produkt.DruhSazbyDPH;

				if (SupervisorKlasikCore.Nastaveni.LegislativaZeme != "SK")
				{
					// Same remapping of the second reduced rate as in the sales picker, applied
					// outside "SK" legislation only.
					if (datum.Year >= 2024 && druhSazbyZJS == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
						druhSazbyZJS = DruhSazbyDPHEnum.Snížená_sazba;
				}

				return skupinyDPH.Where(x =>
					x.NabizetProNakup && x.DruhSazby == druhSazbyZJS && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) &&
										  x.PlatnaOd <= datum && x.PlatnaDo >= datum).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
			}
			else
			{
				// Any other place of supply ignores the product's rate and looks for an exempt
				// purchase group for that place or an undetermined one.
				return skupinyDPH.Where(x =>
					x.NabizetProNakup && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && (x.MistoPlneni == mistoPlneni || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) &&
										  x.PlatnaOd <= datum && x.PlatnaDo >= datum).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
			}
		}
		/// <summary>
		/// Like the domestic part of the sales picker, but without legislation checks or rate
		/// remapping; for any place other than Tuzemsko it returns null without searching. It
		/// filters on NabizetProProdej, not NabizetProNakup.
		/// </summary>
		public static SkupinaDPH DejSkupinuPdpPodleProduktu(Produkt produkt, bool jePDP,
			MistoPlneniDPHEnum mistoPlneni, DateTime datum, XPCollection<SkupinaDPH> skupinyDPH)
		{
			SkupinaDPH skupinaDPH = null;
			DruhSazbyDPHEnum druhSazbyZJS = produkt.DruhSazbyDPH;

			if (mistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
			{
				if (jePDP) // Přenesená daňová povinnost
				{
					skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
										   x.JePrenesenaDanovaPovinnost &&
										   x.DruhSazby == druhSazbyZJS &&
										   x.MistoPlneni == mistoPlneni &&
										   x.PlatnaOd <= datum &&
										   x.PlatnaDo >= datum).OrderByDescending(y => y.PlatnaOd).
					FirstOrDefault();
				}
				else
				{
					skupinaDPH = skupinyDPH.Where(x => x.NabizetProProdej &&
															 !x.JePrenesenaDanovaPovinnost &&
															 x.DruhSazby == druhSazbyZJS &&
															 x.MistoPlneni == mistoPlneni &&
															 x.PlatnaOd <= datum && x.PlatnaDo >= datum).
					OrderByDescending(y => y.PlatnaOd).FirstOrDefault();
				}
			}

			return skupinaDPH;
		}

		[AXBindable("Země")]
		public Zeme Zeme { get => GetMemberValue<Zeme>(nameof(Zeme), ref this._Zeme); set => SetMemberValue(nameof(Zeme), value, ref this._Zeme); }
		[AXBindable("Skupina WinKlasik")]
		public int DanSkupWinklasik { get => GetMemberValue(nameof(DanSkupWinklasik), ref this._DanSkupWinklasik); set => SetMemberValue(nameof(DanSkupWinklasik), value, ref this._DanSkupWinklasik); }
		[AXBindable("Druh sazby")]
		public DruhSazbyDPHEnum DruhSazby { get => GetMemberValue(nameof(DruhSazby), ref this._DruhSazby); set => SetMemberValue(nameof(DruhSazby), value, ref this._DruhSazby); }
		[AXBindable("Je odpočet?")]
		public bool JeOdpocet { get => GetMemberValue(nameof(JeOdpocet), ref this._JeOdpocet); set => SetMemberValue(nameof(JeOdpocet), value, ref this._JeOdpocet); }
		[AXBindable("Je povinnost?")]
		public bool JePovinnost { get => GetMemberValue(nameof(JePovinnost), ref this._JePovinnost); set => SetMemberValue(nameof(JePovinnost), value, ref this._JePovinnost); }
		[AXBindable("Přenesená daňová povinnost?")]
		public bool JePrenesenaDanovaPovinnost { get => GetMemberValue(nameof(JePrenesenaDanovaPovinnost), ref this._JePrenesenaDanovaPovinnost); set => SetMemberValue(nameof(JePrenesenaDanovaPovinnost), value, ref this._JePrenesenaDanovaPovinnost); }
		[AXBindable("Kód")]
		public string Kod { get => GetMemberValue(nameof(Kod), ref this._Kod); set => SetMemberValue(nameof(Kod), value, ref this._Kod); }
		[AXBindable("Místo plnění")]
		public MistoPlneniDPHEnum MistoPlneni { get => GetMemberValue(nameof(MistoPlneni), ref this._MistoPlneni); set => SetMemberValue(nameof(MistoPlneni), value, ref this._MistoPlneni); }
		[AXBindable("Nabízet pro nákup")]
		public bool NabizetProNakup { get => GetMemberValue(nameof(NabizetProNakup), ref this._NabizetProNakup); set => SetMemberValue(nameof(NabizetProNakup), value, ref this._NabizetProNakup); }
		[AXBindable("Nabízet pro prodej")]
		public bool NabizetProProdej { get => GetMemberValue(nameof(NabizetProProdej), ref this._NabizetProProdej); set => SetMemberValue(nameof(NabizetProProdej), value, ref this._NabizetProProdej); }
		[AXBindable("Platná do")]
		public DateTime PlatnaDo { get => GetMemberValue(nameof(PlatnaDo), ref this._PlatnaDo); set => SetMemberValue(nameof(PlatnaDo), value, ref this._PlatnaDo); }
		[AXBindable("Platná od")]
		public DateTime PlatnaOd { get => GetMemberValue(nameof(PlatnaOd), ref this._PlatnaOd); set => SetMemberValue(nameof(PlatnaOd), value, ref this._PlatnaOd); }
		[AXBindable("Řadek hlášení odpočet")]
		public int RadekOdpocet { get => GetMemberValue(nameof(RadekOdpocet), ref this._RadekOdpocet); set => SetMemberValue(nameof(RadekOdpocet), value, ref this._RadekOdpocet); }
		[AXBindable("Řadek hlášení povinnost")]
		public int RadekPovinost { get => GetMemberValue(nameof(RadekPovinost), ref this._RadekPovinost); set => SetMemberValue(nameof(RadekPovinost), value, ref this._RadekPovinost); }
		[AXBindable("Sazba", "n0")]
		public double Sazba { get => GetMemberValue(nameof(Sazba), ref this._Sazba); set => SetMemberValue(nameof(Sazba), value, ref this._Sazba); }
		[AXBindable("Text")]
		public string Text { get => GetMemberValue(nameof(Text), ref this._Text); set => SetMemberValue(nameof(Text), value, ref this._Text); }
		[AXBindable("Zkratka")]
		public string Zkratka { get => GetMemberValue(nameof(Zkratka), ref this._Zkratka); set => SetMemberValue(nameof(Zkratka), value, ref this._Zkratka); }

		#region Atributy
		[AXBindable("Účet povinnost")]
		public Ucet UcetPovinnost { get => GetMemberValue<Ucet>(nameof(UcetPovinnost), ref this._UcetPovinnost); set => SetMemberValue(nameof(UcetPovinnost), value, ref this._UcetPovinnost); }
		[AXBindable("Účet odpočet")]
		public Ucet UcetOdpocet { get => GetMemberValue(nameof(UcetOdpocet), ref this._UcetOdpocet); set => SetMemberValue(nameof(UcetOdpocet), value, ref this._UcetOdpocet); }

		[AXBindable("Pořadí")]
		public int Poradi { get => GetMemberValue(nameof(Poradi), ref _Poradi); set => SetMemberValue(nameof(Poradi), value, ref _Poradi); }

		#endregion Atributy
	}
}
