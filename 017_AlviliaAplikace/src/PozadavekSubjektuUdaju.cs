/*
 * Stores one request from a data subject as a persistent object: the request type, date of
 * receipt, identifying details supplied by the requester, whether and how identity was confirmed,
 * the matched Subjekt, the reply date and a free-text description. Every property reads and writes
 * through the framework's GetMemberValue and SetMemberValue with its own backing field.
 * JeZpracovavan is derived rather than stored.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Data.Filtering;
 

namespace Alvilia.Aplikace
{
	[DataInfo("Požadavek subjektu")]
	public class PozadavekSubjektuUdaju : DatovyObjekt
	{
		private TypPozadavkuSubjektuUdajuEnum _TypPozadavku;
		/// <summary>
		/// The receipt and reply dates are non-nullable, so a record never given them holds
		/// DateTime's default value.
		/// </summary>
		private DateTime _přijetí;
		private String _Prijmeni;
		private String _Jmeno;
		private String _Email;
		private String _Obec;
		private String _Ulice;
		private String _Ico;
		private String _JinyIdentifikator;
		private Boolean _JeIdentifikovan;
		private String _ZpusobIdentifikace;
		private Subjekt _Subjekt;
		private DateTime _DatumOdpovedi;
		private string _Popis;

		public PozadavekSubjektuUdaju(Session session) : base(session) { }

		/// <summary>
		/// The short description joins the request type, surname and first name with spaces. Null
		/// names leave empty slots.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return String.Format("{0} {1} {2}", TypPozadavku, Prijmeni, Jmeno);
		}

		[AXBindable("Typ požadavku")]
		public TypPozadavkuSubjektuUdajuEnum TypPozadavku
		{
			get { return GetMemberValue(nameof(TypPozadavku), ref _TypPozadavku); }
			set { SetMemberValue(nameof(TypPozadavku), value, ref _TypPozadavku); }
		}
		[AXBindable("Datum přijetí")]
		public DateTime přijetí
		{
			get
			{
				return GetMemberValue(nameof(přijetí), ref _přijetí);
			}
			set { SetMemberValue(nameof(přijetí), value, ref _přijetí); }
		}
		[AXBindable("Přijmeni")]
		public string Prijmeni
		{
			get
			{
				return GetMemberValue(nameof(Prijmeni), ref _Prijmeni);
			}
			set
			{
				SetMemberValue(nameof(Prijmeni), value, ref _Prijmeni);
			}
		}
		[AXBindable("Jméno")]
		public string Jmeno
		{
			get
			{
				return GetMemberValue(nameof(Jmeno), ref _Jmeno);
			}
			set
			{
				SetMemberValue(nameof(Jmeno), value, ref _Jmeno);
			}
		}

		[AXBindable("Email")]
		public string Email
		{
			get
			{
				return GetMemberValue(nameof(Email), ref _Email);
			}
			set
			{
				SetMemberValue(nameof(Email), value, ref _Email);
			}
		}

		[AXBindable("Obec")]
		public string Obec
		{
			get
			{
				return GetMemberValue(nameof(Obec), ref _Obec);
			}
			set
			{
				SetMemberValue(nameof(Obec), value, ref _Obec);
			}
		}

		[AXBindable("Ulice")]
		public string Ulice
		{
			get
			{
				return GetMemberValue(nameof(Ulice), ref _Ulice);
			}
			set
			{
				SetMemberValue(nameof(Ulice), value, ref _Ulice);
			}
		}

		[AXBindable("Ičo")]
		public string Ico
		{
			get
			{
				return GetMemberValue(nameof(Ico), ref _Ico);
			}
			set
			{
				SetMemberValue(nameof(Ico), value, ref _Ico);
			}
		}
		[AXBindable("Jiný identifikátor")]
		public string JinyIdentifikator
		{
			get
			{
				return GetMemberValue(nameof(JinyIdentifikator), ref _JinyIdentifikator);
			}
			set
			{
				SetMemberValue(nameof(JinyIdentifikator), value, ref _JinyIdentifikator);
			}
		}
		[AXBindable("Identifikován?")]
		public Boolean JeIdentifikovan
		{
			get
			{
				return GetMemberValue(nameof(JeIdentifikovan), ref _JeIdentifikovan);
			}
			set
			{
				SetMemberValue(nameof(JeIdentifikovan), value, ref _JeIdentifikovan);
			}
		}
		[AXBindable("Způsob identifikace")]
		public string ZpusobIdentifikace
		{
			get
			{
				return GetMemberValue(nameof(ZpusobIdentifikace), ref _ZpusobIdentifikace);
			}
			set
			{
				SetMemberValue(nameof(ZpusobIdentifikace), value, ref _ZpusobIdentifikace);
			}
		}
		[AXBindable("Subjekt")]
		public Subjekt Subjekt
		{
			get
			{
				return GetMemberValue(nameof(Subjekt), ref _Subjekt);
			}
			set
			{
				SetMemberValue(nameof(Subjekt), value, ref _Subjekt);
			}
		}
		[AXBindable("Zpracováván?")]
		[PersistentAlias("Subjekt!=null")]
		public bool JeZpracovavan
		{
			get
			{
				return AXEvaluateAlias<bool>("JeZpracovavan", true);
			}
		}
		[AXBindable("Datum odpovědi")]
		public DateTime DatumOdpovedi
		{
			get
			{
				return GetMemberValue(nameof(DatumOdpovedi), ref _DatumOdpovedi);
			}
			set
			{
				SetMemberValue(nameof(DatumOdpovedi), value, ref _DatumOdpovedi);
			}
		}

		/// <summary>
		/// Unlimited size lets the description hold arbitrarily long text.
		/// </summary>
		[AXBindable("Popis"), Size(SizeAttribute.Unlimited)]
		public String Popis
		{
			get
			{
				return GetMemberValue(nameof(Popis), ref _Popis);
			}
			set
			{
				SetMemberValue(nameof(Popis), value, ref _Popis);
			}
		}
	}
}
