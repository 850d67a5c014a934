/*
 * Persistent attendance entry holding one moment in time (Cas), the user, an optional car, the
 * expected return time, a note and the shift it belongs to. The kind of entry is carried by four
 * flags. Typ and its query alias read the flags in one fixed priority, and setting Typ raises a
 * single change event that ZaznamDochazkyValidace turns into flag values. Entries are chained
 * through Predchazejici and Nasledujici: CasDo takes its end time from the next entry, and
 * OnDeleted cuts both links. GetPopisDochazky builds the display text.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Zaznam docházky
	/// </summary>
	[DataInfo("Záznam docházky")
		]
	public class ZaznamDochazky : DatovyObjekt
	{
		public ZaznamDochazky(Session session) : base(session) { }
		public override bool GenerujeGUID { get { return false; } }
		private Nullable<DateTime> _PredpokladanyCasUkonceni;
		private FiremniAutomobil _Automobil;
		/// <summary>
		/// Set on the first Typ assignment of this instance; after that, Typ only stores the value
		/// and raises no further change event.
		/// </summary>
		private bool typassigned;
		/// <summary>
		/// Written by the Typ setter but not read by its getter, which derives the type from the
		/// four flags.
		/// </summary>
		private TypDochazkyEnum _Typ;

		#region PII
		private Uzivatel _Kdo;
		[AXBindable("Kdo")
			]
		public Uzivatel Kdo
		{
			get
			{
				return GetMemberValue<Uzivatel>(ref _Kdo);
			}
			set
			{

				SetMemberValue<Uzivatel>(value, ref _Kdo);

			}
		}

		private static FieldsClass _Fields;


		#endregion

		#region Funkční PI

		/// <summary>
		/// Not stored. It checks arrival before end, departure and start, which is a different
		/// order from Typ. An entry with both JeZacatekSmeny and JePrichod set, as the validation
		/// rule sets for a start with the matching type code, shows Příchod here but Začátek in
		/// Typ. With no flag set the result is an empty string.
		/// </summary>
		[AXCalendar(AXCalendarAttribute.CalendarMappingEnum.CalendarSubject), NonPersistent()]
		public string Popis
		{
			get
			{
				if (JePrichod) return "Příchod";
				if (JeKonecSmeny) return "Konec";
				if (JeOdchod) return "Odchod";
				if (JeZacatekSmeny) return "Začátek";
				return "";
			}
		}
		/// <summary>
		/// The alias repeats the getter's priority for database queries: start 0, end 3, arrival 1,
		/// departure 2, otherwise 4. These are the positions of TypDochazkyEnum's members, so
		/// reordering that enum changes what queries match.
		/// </summary>
		[AXBindable("Typ"), PersistentAlias("iif(JeZacatekSmeny,0,JeKonecSmeny,3, JePrichod, 1, JeOdchod, 2, 4)")
			]
		public TypDochazkyEnum Typ
		{
			get
			{
				if (JeZacatekSmeny) return TypDochazkyEnum.Začátek;
				if (JeKonecSmeny) return TypDochazkyEnum.Konec;
				if (JePrichod) return TypDochazkyEnum.Příchod;
				if (JeOdchod) return TypDochazkyEnum.Odchod;
				return TypDochazkyEnum.Jiný;
			}
			set
			{
				SetMemberValue<TypDochazkyEnum>(value, ref _Typ);
				// This explicit event is raised only for the first assignment. It is how
				// ZaznamDochazkyValidace learns the chosen type and sets the flags; without it,
				// assigning Typ would change nothing the getter reads.
				if (!typassigned)
				{
					typassigned = true;
					OnObjectChanged(this, new IAXObjectChangedEventArgs { PropertyName = "Typ", Data = this, NewValue = value, Reason = IAXObjectChangedReasonEnum.UpdateOfData });
				}

			}
		}


		[AXBindable("Automobil")
			]
		public FiremniAutomobil Automobil
		{
			get
			{
				return GetMemberValue<FiremniAutomobil>(ref _Automobil);
			}
			set
			{

				SetMemberValue<FiremniAutomobil>(value, ref _Automobil);

			}
		}

		/// <summary>
		/// Předpokládaný čas ukončení
		/// </summary>
		[AXBindable("Před. čas ukončení", "d.M.yyyy H:mm")
			]
		public Nullable<DateTime> PredpokladanyCasUkonceni
		{
			get
			{
				return GetMemberValue<Nullable<DateTime>>(ref _PredpokladanyCasUkonceni);
			}
			set
			{

				SetMemberValue<Nullable<DateTime>>(value, ref _PredpokladanyCasUkonceni);

			}
		}

		/// <summary>
		/// Backs CasSystem; the validation rule fills it with the current time when a new entry is
		/// created.
		/// </summary>
		private DateTime _CasProgram;

		[AXBindable("Systémový čas")
			]
		public DateTime CasSystem
		{
			get
			{
				return GetMemberValue<DateTime>(ref _CasProgram);
			}
			set
			{
				SetMemberValue<DateTime>(value, ref _CasProgram);
			}
		}

		private DateTime _Cas;

		[AXBindable("Čas", "f"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.DateTimeStart), Indexed()
			]
		public DateTime Cas
		{
			get
			{
				return GetMemberValue<DateTime>(ref _Cas);
			}
			set
			{
				SetMemberValue<DateTime>(value, ref _Cas);
			}
		}

		/// <summary>
		/// Not stored. The end is the next entry's Cas, or this entry's own Cas when there is no
		/// next one, which gives a zero-length span. Setting it moves the next entry's time; with
		/// no next entry the value is dropped.
		/// </summary>
		[NonPersistent(), AXBindable("Do", "f"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.DateTimeEnd)
			]
		public DateTime CasDo
		{
			get
			{
				if (Nasledujici is not null) return Nasledujici.Cas;
				return Cas;
			}
			set
			{
				if (Nasledujici is not null)
				{
					Nasledujici.Cas = value;
				}
			}
		}


		private TimeSpan _Doba;
		/// <summary>
		/// Doba směny
		/// </summary>
		[AXBindable("Doba směny")
			]
		public TimeSpan DobaSmeny
		{
			get
			{
				return GetMemberValue<TimeSpan>(ref _Doba);
			}
			set
			{

				SetMemberValue<TimeSpan>(value, ref _Doba);

			}
		}


		private TypPrichodOdchod _KodDochazky;
		private TypZapisuDochazkyEnum _TypZapisu;

		private string _Poznamka;
		/// <summary>
		/// Poznámka
		/// </summary>

		[AXBindable("Poznámka")
			]
		public string Poznamka
		{
			get
			{
				return GetMemberValue<string>(ref _Poznamka);
			}
			set
			{


				SetMemberValue<string>(value, ref _Poznamka);

			}
		}

		/// <summary>
		/// Je příchod
		/// </summary>

		private bool _JePrichod;
		[AXBindable("Je příchod")
			]
		public bool JePrichod
		{
			get
			{
				return GetMemberValue<bool>(ref _JePrichod);
			}
			set
			{


				SetMemberValue<bool>(value, ref _JePrichod);

			}
		}

		private bool _JeOdchod;

		/// <summary>
		/// Je odchod
		/// </summary>
		[AXBindable("Je odchod")
			]
		public bool JeOdchod
		{
			get
			{
				return GetMemberValue<bool>(ref _JeOdchod);
			}
			set
			{


				SetMemberValue<bool>(value, ref _JeOdchod);

			}
		}


		private bool _JeZacatekSmeny;
		/// <summary>
		/// Je začátek směny
		/// </summary>
		[AXBindable("Je začátek směny")
			]
		public bool JeZacatekSmeny
		{
			get
			{
				return GetMemberValue<bool>(ref _JeZacatekSmeny);
			}
			set
			{

				SetMemberValue<bool>(value, ref _JeZacatekSmeny);

			}
		}

		private bool _JeKonecSmeny;
		/// <summary>
		/// Je konec směny
		/// </summary>
		[AXBindable("Je konec směny")
			]
		public bool JeKonecSmeny
		{
			get
			{
				return GetMemberValue<bool>(ref _JeKonecSmeny);
			}
			set
			{

				SetMemberValue<bool>(value, ref _JeKonecSmeny);

			}
		}

		private TypPrichodOdchod _KodPrichodOdchod;

		[AXBindable("TypPrichodOdchod")
			]
		public TypPrichodOdchod TypPrichodOdchod
		{
			get
			{
				return GetMemberValue<TypPrichodOdchod>(ref _KodPrichodOdchod);
			}
			set
			{

				SetMemberValue<TypPrichodOdchod>(value, ref _KodPrichodOdchod);

			}
		}


		[AXBindable("TypDochazky")
			]
		public TypPrichodOdchod TypDochazky
		{
			get
			{
				return GetMemberValue<TypPrichodOdchod>(ref _KodDochazky);
			}
			set
			{

				SetMemberValue<TypPrichodOdchod>(value, ref _KodDochazky);

			}
		}

		/// <summary>
		/// Predchazejici and Nasledujici form a doubly linked chain. Each side of a link is set by
		/// its own setter, and OnDeleted clears both sides.
		/// </summary>
		private ZaznamDochazky _Predchazejici;
		[AXBindable("Predchazejici")
			]
		public ZaznamDochazky Predchazejici
		{
			get
			{
				return GetMemberValue<ZaznamDochazky>(ref _Predchazejici);
			}
			set
			{

				SetMemberValue<ZaznamDochazky>(value, ref _Predchazejici);

			}
		}

		private ZaznamDochazky _Nasledujici;
		[AXBindable("Nasledujici")
			]
		public ZaznamDochazky Nasledujici
		{
			get
			{
				return GetMemberValue<ZaznamDochazky>(ref _Nasledujici);
			}
			set
			{

				SetMemberValue<ZaznamDochazky>(value, ref _Nasledujici);

			}
		}

		/// <summary>
		/// Part of the Smena-Dochazka association, so the shift's collection of entries follows
		/// this reference.
		/// </summary>
		private PracovniSmena _Smena;
		[AXBindable("Smena")
			, Association("Smena-Dochazka")]
		public PracovniSmena Smena
		{
			get
			{
				return GetMemberValue<PracovniSmena>(ref _Smena);
			}
			set
			{

				SetMemberValue<PracovniSmena>(value, ref _Smena);

			}
		}

		[AXBindable("Popis")
			]
		public string PopisPoznamky
		{
			get
			{
				return GetPopisDochazky(Poznamka, Automobil?.ToString(), PredpokladanyCasUkonceni);
			}
		}

		/// <summary>
		/// Composes three optional parts in the order note, return time, car. A null or MinValue
		/// date adds no time part. Year 9999 means until the end of the shift. A date today shows
		/// only the culture's short time, and any other date uses d.M. H:mm. For example, an empty
		/// note, car ABC and a year 9999 date give "do konce směny - ABC"; note X with no car and
		/// no date gives just "X".
		/// </summary>
		public static string GetPopisDochazky(string poznamka, string auto, DateTime? datum)
		{
			string doba = null;

			string celkovyText = "před. návrat";

			if ((datum != null) && (datum != DateTime.MinValue))
			{
				if (datum.Value.Year != 9999)
				{
					doba = celkovyText + " " + ((datum.Value.Date == DateTime.Today) ? datum.Value.ToShortTimeString() : datum.Value.ToString("d.M. H:mm"));
				}
				else
				{
					doba = "do konce směny";
				}
			}

			string automobil = null;
			if (String.IsNullOrWhiteSpace(auto))
				automobil = doba;
			else
				if (String.IsNullOrWhiteSpace(doba))
				automobil = auto;
			else
				automobil = $"{doba} - {auto}";

			// A blank note returns the time and car part alone, which is null when both of those
			// are missing.
			if (String.IsNullOrWhiteSpace(poznamka)) return automobil;

			// When the time and car part is null nothing is appended, so no trailing space is
			// left.
			return $"{poznamka}{(automobil is null ? null : " " + automobil)}";
		}

		[AXBindable("Typ zápisu")
			]
		public TypZapisuDochazkyEnum TypZapisu
		{
			get
			{
				return GetMemberValue<TypZapisuDochazkyEnum>(ref _TypZapisu);
			}
			set
			{

				SetMemberValue<TypZapisuDochazkyEnum>(value, ref _TypZapisu);

			}
		}

		#endregion
		#region Pomocné metody
		/// <summary>
		/// Clears the link on both neighbours and on this entry, so no remaining entry points at
		/// the deleted one. The previous and next entries are not joined to each other, so the
		/// chain is split at this point.
		/// </summary>
		protected override void OnDeleted()
		{
			base.OnDeleted();
			if (Nasledujici is not null)
			{
				Nasledujici.Predchazejici = null;
			}
			Nasledujici = null;
			if (Predchazejici is not null)
			{
				Predchazejici.Nasledujici = null;
			}
			Predchazejici = null;
		}
		#endregion

		/// <summary>
		/// Without a next entry, only the day, date and start time are shown. With one, the end
		/// time from CasDo and the TypDochazky record are added.
		/// </summary>
		public override string DejKratkyPopis()
		{
			if (Nasledujici is null) return $"{Cas:ddd d.MMMM} {Cas:t}";
			return $"{Cas:ddd d.MMMM} {Cas:t} - {CasDo:t} {TypDochazky}";
		}

		#region Fields
		public static ZaznamDochazky.FieldsClass Fields
		{
			get
			{
				if (_Fields is null)
				{
					_Fields = new FieldsClass();
				}
				return _Fields;
			}
		}
		/// <summary>
		/// Each member returns an operand whose name GetNestedName prefixes with the path this
		/// instance was created for, so Fields.Predchazejici.Cas names the previous entry's time in
		/// a criterion.
		/// </summary>
		public class FieldsClass : PersistentBase.FieldsClass
		{
			public FieldsClass() : base() { }
			public FieldsClass(string propertyName) : base(propertyName) { }

			public PersistentBase.FieldsClass Kdo
			{
				get
				{
					return new PersistentBase.FieldsClass(GetNestedName("Kdo"));
				}
			}
			public OperandProperty CasSystem
			{
				get
				{
					return new OperandProperty(GetNestedName("CasSystem"));
				}
			}
			public OperandProperty Cas
			{
				get
				{
					return new OperandProperty(GetNestedName("Cas"));
				}
			}
			public OperandProperty DobaSmeny
			{
				get
				{
					return new OperandProperty(GetNestedName("DobaSmeny"));
				}
			}
			public OperandProperty Poznamka
			{
				get
				{
					return new OperandProperty(GetNestedName("Poznamka"));
				}
			}
			public OperandProperty JePrichod
			{
				get
				{
					return new OperandProperty(GetNestedName("JePrichod"));
				}
			}
			public OperandProperty JeOdchod
			{
				get
				{
					return new OperandProperty(GetNestedName("JeOdchod"));
				}
			}
			public OperandProperty JeZacatekSmeny
			{
				get
				{
					return new OperandProperty(GetNestedName("JeZacatekSmeny"));
				}
			}
			public OperandProperty JeKonecSmeny
			{
				get
				{
					return new OperandProperty(GetNestedName("JeKonecSmeny"));
				}
			}
			public TypPrichodOdchod.FieldsClass TypPrichodOdchod
			{
				get
				{
					return new TypPrichodOdchod.FieldsClass(GetNestedName("TypPrichodOdchod"));
				}
			}
			public TypPrichodOdchod.FieldsClass TypDochazky
			{
				get
				{
					return new TypPrichodOdchod.FieldsClass(GetNestedName("TypDochazky"));
				}
			}
			public ZaznamDochazky.FieldsClass Predchazejici
			{
				get
				{
					return new ZaznamDochazky.FieldsClass(GetNestedName("Predchazejici"));
				}
			}
			public OperandProperty PracujeImage
			{
				get
				{
					return new OperandProperty(GetNestedName("PracujeImage"));
				}
			}
			public OperandProperty VBudoveImage
			{
				get
				{
					return new OperandProperty(GetNestedName("VBudoveImage"));
				}
			}
			public ZaznamDochazky.FieldsClass Nasledujici
			{
				get
				{
					return new ZaznamDochazky.FieldsClass(GetNestedName("Nasledujici"));
				}
			}
			public PersistentBase.FieldsClass Smena
			{
				get
				{
					return new PersistentBase.FieldsClass(GetNestedName("Smena"));
				}
			}
			public OperandProperty TypZapisu
			{
				get
				{
					return new OperandProperty(GetNestedName("TypZapisu"));
				}
			}
		}

		#endregion

		/// <summary>
		/// Member order fixes the numbers 0 to 4 that the Typ alias returns; Jiný is the result
		/// when no flag is set.
		/// </summary>
		public enum TypDochazkyEnum
		{ Začátek, Příchod, Odchod, Konec, Jiný }
		/// <summary>
		/// New entries get EditaceUživatelem from the validation rule, and only entries with that
		/// value have Kdo and Cas filled from a newly chosen shift.
		/// </summary>
		public enum TypZapisuDochazkyEnum
		{ HardwarovýTerminál, VirtuálníTerminál, EditaceUživatelem, GenerovanýProgramem, Prima, Ucetni }

	}



	[AXProxy(typeof(ZaznamDochazky))
		]
	public class ZaznamDochazkyMetadata : Metadata<ZaznamDochazky>
	{

	}

}
