/*
 * Stores one scheduled automation job as an XPO-persisted object: what to run, for which user, on
 * which cron schedule and with which input, plus flags and a worker name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Text.Json;

namespace Alvilia.Aplikace;

[DataInfo("Naplánovaná úloha")]
[Persistent("Automatizace.NaplanovanaUloha")]
public class NaplanovanaUloha :  DatovyObjekt
{
	/// <summary>
	/// These backing fields are passed by ref to GetMemberValue and SetMemberValue. IsActive,
	/// JeKlubko and WorkerName use the overload without a field.
	/// </summary>
	private string _Nazev;
	private string _Uloha;
	private int _Priorita;
	private string _Skupina;
	private Uzivatel _Uzivatel;
	private string _CronExpression;
	private string _Input;

	/// <summary>
	/// A unique index, so the database rejects a second scheduled job with the same name.
	/// </summary>
	[AXBindable("Nazev")]
	[Indexed(Unique = true)]
	public string Nazev
	{
		get { return GetMemberValue<string>(nameof(Nazev),ref _Nazev); }
		set { SetMemberValue<string>(nameof(Nazev), value,ref _Nazev); }
	}

	[AXBindable("Uloha")]
	public string Uloha
	{
		get { return GetMemberValue<string>(nameof(Uloha),ref _Uloha); }
		set { SetMemberValue<string>(nameof(Uloha), value,ref _Uloha); }
	}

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

	[AXBindable("Uzivatel")]
	public Uzivatel Uzivatel
	{
		get { return GetMemberValue<Uzivatel>(nameof(Uzivatel),ref _Uzivatel); }
		set { SetMemberValue<Uzivatel>(nameof(Uzivatel), value,ref _Uzivatel); }
	}

	[AXBindable("Cron expression")]
	public string CronExpression
	{
		get { return GetMemberValue<string>(nameof(CronExpression),ref _CronExpression); }
		set { SetMemberValue<string>(nameof(CronExpression), value,ref _CronExpression); }
	}

	/// <summary>
	/// Size(-1) maps Input to an unlimited-length column, unlike the other strings here.
	/// </summary>
	[AXBindable("Input")]
	[Size(-1)]
	public string Input
	{
		get { return GetMemberValue<string>(nameof(Input),ref _Input); }
		set { SetMemberValue<string>(nameof(Input), value,ref _Input); }
	}

	[AXBindable("Aktivní")]
	public bool IsActive
	{
		get { return GetMemberValue<bool>(nameof(IsActive)); }
		set { SetMemberValue<bool>(value, nameof(IsActive)); }
	}

	[AXBindable("JeKlubko")]
	public bool JeKlubko
	{
		get { return GetMemberValue<bool>(nameof(JeKlubko)); }
		set { SetMemberValue<bool>(value, nameof(JeKlubko)); }
	}

	[AXBindable("Worker Name")]
	public string WorkerName
	{
		get { return GetMemberValue<string>(nameof(WorkerName)); }
		set { SetMemberValue<string>(value, nameof(WorkerName)); }
	}

	public NaplanovanaUloha(DevExpress.Xpo.Session session)
		: base(session)
	{
	}

	/// <summary>
	/// GUID generation is turned off for this type.
	/// </summary>
	public override bool GenerujeGUID => false;
}
