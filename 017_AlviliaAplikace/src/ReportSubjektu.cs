/*
 * Persists a report assigned to a Subjekt. It holds the object type the report applies to, the
 * serialized report and how its output is exported with which parameters. Each property uses the
 * framework's member accessors. GUID generation is turned off for these records.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Report subjektu")]
	public class ReportSubjektu : DatovyObjekt
	{
		private Subjekt _Subjekt;
		private DataInfo _TypDokladu;
		private Serializace _Report;
		private TypExportuReportuEnum _TypExportu;
		private string _ParametryExportu;

		public ReportSubjektu(Session session) : base(session) {}

		public override bool GenerujeGUID 
		{ 
			get { return false; }
		}

		[AXBindable("Subjekt")]
		[Association("Subjekt-Report")]
		public Subjekt Subjekt
		{
			get { return GetMemberValue(nameof(Subjekt), ref _Subjekt); }
			set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
		}

		[AXBindable("Typ objektu")]
		public DataInfo TypObjektu
		{
			// The TypObjektu property stores its value in the _TypDokladu field.
			get { return GetMemberValue(nameof(TypObjektu), ref _TypDokladu); }
			set { SetMemberValue(nameof(TypObjektu), value, ref _TypDokladu); }
		}

		[AXBindable("Report")]
		public Serializace Report 
		{
			get { return GetMemberValue(nameof(Report), ref _Report); }
			set { SetMemberValue(nameof(Report), value, ref _Report); }
		}

		[AXBindable("Typ exportu")]
		public TypExportuReportuEnum TypExportu
		{
			get { return GetMemberValue(nameof(TypExportu), ref _TypExportu); }
			set { SetMemberValue(nameof(TypExportu), value, ref _TypExportu); }
		}

		[AXBindable("Parametry exportu")]
		public string ParametryExportu
		{
			get { return GetMemberValue(nameof(ParametryExportu), ref _ParametryExportu); }
			set { SetMemberValue(nameof(ParametryExportu), value, ref _ParametryExportu); }
		}
	}
}
