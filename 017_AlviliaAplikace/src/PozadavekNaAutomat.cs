/*
 * Stores one automation run request as an XPO-persisted object. It holds what to run and for whom,
 * a parent link that forms a tree of subtasks, timing and progress fields, and the input, output,
 * error flag and log of the run. Whether the request is running or finished is derived from
 * Zacatek and Konec instead of being stored.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Požadavek na automat")]
[Persistent("Automatizace.PozadavekNaAutomat")]
public class PozadavekNaAutomat : DatovyObjekt
{
	/// <summary>
	/// Severity levels for TypLogu, with underlying values 0, 1 and 2.
	/// </summary>
	public enum TypLoguEnum
	{
		Info, Warning, Error
	}

	private string _Uloha;
	private PozadavekNaAutomat _Parent;
	private int _Priorita;
	private string _Skupina;
	private int _Opakovani;
	private Uzivatel _Uzivatel;
	private DateTime _Datum;
	private DateTime? _Zacatek;
	private DateTime? _Konec;
	private int? _PrubehKZpracovani;
	private int? _PrubehZpracovano;
	private string _PrubehHlaska;

	private string _Input;
	private string _Output;
	private bool _Chyba;
	private string _Log;

	/// <summary>
	/// GUID generation is turned off for this type.
	/// </summary>
	public override bool GenerujeGUID => false;

	[AXBindable("Uloha")]
	public string Uloha
	{
		get { return GetMemberValue<string>(nameof(Uloha),ref _Uloha); }
		set { SetMemberValue<string>(nameof(Uloha), value,ref _Uloha); }
	}

	/// <summary>
	/// Parent and Podukoly share one association name, so they are two ends of the same one-to-many
	/// link. Setting Parent on a request puts it into the parent's Podukoly, and a null Parent
	/// marks a top-level request.
	/// </summary>
	[AXBindable("Rodič")]
	[Association("PozadavekNaAutomat-Podukoly")]
	public PozadavekNaAutomat Parent
	{
		get { return GetMemberValue<PozadavekNaAutomat>(nameof(Parent),ref _Parent); }
		set { SetMemberValue<PozadavekNaAutomat>(nameof(Parent), value,ref _Parent); }
	}

	/// <summary>
	/// The collection has no setter; XPO fills it from the Parent links of other requests.
	/// </summary>
	[AXBindable("Podúkoly")]
	[Association("PozadavekNaAutomat-Podukoly")]
	public XPCollection<PozadavekNaAutomat> Podukoly => GetCollection<PozadavekNaAutomat>(nameof(Podukoly));

	[AXBindable("Priorita")]
	public int Priorita
	{
		get { return GetMemberValue<int>(nameof(Priorita),ref _Priorita); }
		set { SetMemberValue<int>(nameof(Priorita), value,ref _Priorita); }
	}

	[AXBindable("Skupina")]
	public string Skupina
	{
		get { return GetMemberValue<string>(nameof(Skupina),ref _Skupina); }
		set { SetMemberValue<string>(nameof(Skupina), value,ref _Skupina); }
	}

	[AXBindable("Opakování")]
	public int Opakovani
	{
		get { return GetMemberValue<int>(nameof(Opakovani),ref _Opakovani); }
		set { SetMemberValue<int>(nameof(Opakovani), value,ref _Opakovani); }
	}

	[AXBindable("Uzivatel")]
	public Uzivatel Uzivatel
	{
		get { return GetMemberValue<Uzivatel>(nameof(Uzivatel),ref _Uzivatel); }
		set { SetMemberValue<Uzivatel>(nameof(Uzivatel), value,ref _Uzivatel); }
	}

	[AXBindable("Datum")]
	public DateTime Datum
	{
		get { return GetMemberValue<DateTime>(nameof(Datum),ref _Datum); }
		set { SetMemberValue<DateTime>(nameof(Datum), value,ref _Datum); }
	}

	[AXBindable("Zacatek")]
	public DateTime? Zacatek
	{
		get { return GetMemberValue<DateTime?>(nameof(Zacatek),ref _Zacatek); }
		set { SetMemberValue<DateTime?>(nameof(Zacatek), value,ref _Zacatek); }
	}

	/// <summary>
	/// Spustena is computed in memory from the two dates, while PersistentAlias states the same
	/// rule as a criteria expression, so queries can filter on it in the database. Both definitions
	/// must be changed together.
	/// </summary>
	[AXBindable("Spuštěna")]
	[PersistentAlias("Zacatek is not null and Konec is null")]
	public bool Spustena => Zacatek.HasValue && !Konec.HasValue;

	/// <summary>
	/// True only when both dates are set. A request with Konec but no Zacatek is neither running
	/// nor finished.
	/// </summary>
	[AXBindable("Hotová")]
	[PersistentAlias("Zacatek is not null and Konec is not null")]
	public bool Hotova => Zacatek.HasValue && Konec.HasValue;

	[AXBindable("Konec")]
	public DateTime? Konec
	{
		get { return GetMemberValue<DateTime?>(nameof(Konec),ref _Konec); }
		set { SetMemberValue<DateTime?>(nameof(Konec), value,ref _Konec); }
	}

	/// <summary>
	/// Both progress counts are nullable, so a request can exist without any progress numbers.
	/// </summary>
	[AXBindable("PrubehKZpracovani")]
	public int? PrubehKZpracovani
	{
		get { return GetMemberValue<int?>(nameof(PrubehKZpracovani),ref _PrubehKZpracovani); }
		set { SetMemberValue<int?>(nameof(PrubehKZpracovani), value,ref _PrubehKZpracovani); }
	}

	[AXBindable("PrubehZpracovano")]
	public int? PrubehZpracovano
	{
		get { return GetMemberValue<int?>(nameof(PrubehZpracovano),ref _PrubehZpracovano); }
		set { SetMemberValue<int?>(nameof(PrubehZpracovano), value,ref _PrubehZpracovano); }
	}

	[AXBindable("PrubehHlaska")]
	public string PrubehHlaska
	{
		get { return GetMemberValue<string>(nameof(PrubehHlaska),ref _PrubehHlaska); }
		set { SetMemberValue<string>(nameof(PrubehHlaska), value,ref _PrubehHlaska); }
	}

	/// <summary>
	/// Input and Log are unlimited-length. Output keeps the default string size.
	/// </summary>
	[AXBindable("Input")]
	[Size(-1)]
	public string Input
	{
		get { return GetMemberValue<string>(nameof(Input),ref _Input); }
		set { SetMemberValue<string>(nameof(Input), value,ref _Input); }
	}

	[AXBindable("Output")]
	public string Output
	{
		get { return GetMemberValue<string>(nameof(Output),ref _Output); }
		set { SetMemberValue<string>(nameof(Output), value,ref _Output); }
	}

	[AXBindable("Chyba")]
	public bool Chyba
	{
		get { return GetMemberValue<bool>(nameof(Chyba),ref _Chyba); }
		set { SetMemberValue<bool>(nameof(Chyba), value,ref _Chyba); }
	}

	/// <summary>
	/// TypLogu uses the overload without a backing field, like JeKlubko and WorkerName.
	/// </summary>
	[AXBindable("Typ logu")]
	public TypLoguEnum TypLogu
	{
		get { return GetMemberValue<TypLoguEnum>(nameof(TypLogu)); }
		set { SetMemberValue<TypLoguEnum>(value, nameof(TypLogu)); }
	}

	[AXBindable("JeKlubko")]
	public bool JeKlubko
	{
		get { return GetMemberValue<bool>(nameof(JeKlubko)); }
		set { SetMemberValue<bool>(value, nameof(JeKlubko)); }
	}

	public PozadavekNaAutomat(DevExpress.Xpo.Session session)
		: base(session)
	{
	}

	[AXBindable("Log")]
	[Size(-1)]
	public string Log
	{
		get { return GetMemberValue<string>(nameof(Log),ref _Log); }
		set { SetMemberValue<string>(nameof(Log), value,ref _Log); }
	}

	[AXBindable("Worker Name")]
	public string WorkerName
	{
		get { return GetMemberValue<string>(nameof(WorkerName)); }
		set { SetMemberValue<string>(value, nameof(WorkerName)); }
	}
}
