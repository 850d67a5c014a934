/*
 * Defines a persistent storage-location record used as a code list. Each record holds a unique
 * code, a display order and a name. It also holds the warehouse it belongs to and several flags
 * (packing place, default, receipt, temporary, default packing). It can reference a document and a
 * maker. Every property reads and writes through GetMemberValue and SetMemberValue, passing the
 * property's own name and its backing field by ref, so that name string must match the property.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Úložné místo
    /// </summary>
    [DataInfo("Úložné místo"), Ciselnik]
    public class UlozneMisto : DatovyObjekt
    {

	    #region 	Constructors
	    /// <summary>
	    /// XPO objects need a Session, and the constructor only forwards it to DatovyObjekt.
	    /// </summary>
	    public UlozneMisto(Session session): base(session){}
	    #endregion

	/// <summary>
	/// Joins code and name with one space, e.g. Kod "A01" and Nazev "Regal" give "A01 Regal".
	/// string.Format turns a null argument into an empty string, so a location with only a code
	/// yields "A01 " with a trailing space.
	/// </summary>
	public override string DejKratkyPopis()
	{
		return string.Format("{0} {1}", this.Kod, this.Nazev);
	}

    #region 	Properties

	/// <summary>
	/// Kód
	/// </summary>
	[Indexed(Unique = true), AXBindable("Kód"), MainDisplay]
	public string Kod
	{
		// The unique index means the database refuses a second location with the same code when it
		// is saved.
		get { return this.GetMemberValue<string>("Kod", ref _Kod); }
		set { this.SetMemberValue<string>("Kod", value, ref _Kod); }	}
	/// <summary>
	/// Pořadí
	/// </summary>
	[AXBindable("Pořadí")]
	public int Poradi
	{
		get { return this.GetMemberValue<int>("Poradi", ref _Poradi); }
		set { this.SetMemberValue<int>("Poradi", value, ref _Poradi); }	}
	/// <summary>
	/// Název
	/// </summary>
	[AXBindable("Název")]
	public string Nazev
	{
		get { return this.GetMemberValue<string>("Nazev", ref _Nazev); }
		set { this.SetMemberValue<string>("Nazev", value, ref _Nazev); }	}
	/// <summary>
	/// Sklad
	/// </summary>
	[Association("Sklad-UloznaMista"), AXBindable("Sklad")]
	public Sklad Sklad
	{
		// The Association name pairs this reference with the matching collection on Sklad. Both
		// sides must carry the same name, "Sklad-UloznaMista", for XPO to link them.
		get { return this.GetMemberValue<Sklad>("Sklad", ref _Sklad); }
		set { this.SetMemberValue<Sklad>("Sklad", value, ref _Sklad); }	}
	/// <summary>
	/// Misto k balení
	/// </summary>
	[AXBindable("Misto k balení")]
	public bool MistoKBaleni
	{
		get { return this.GetMemberValue<bool>("MistoKBaleni", ref _MistoKBaleni); }
		set { this.SetMemberValue<bool>("MistoKBaleni", value, ref _MistoKBaleni); }	}
	/// <summary>
	/// Objednavka
	/// </summary>
	[AXBindable("Objednavka")]
	public int Objednavka
	{
		get { return this.GetMemberValue<int>("Objednavka", ref _Objednavka); }
		set { this.SetMemberValue<int>("Objednavka", value, ref _Objednavka); }	}
	[AXBindable("Doklad")]
	public Doklad Doklad
	{
		get { return this.GetMemberValue<Doklad>("Doklad", ref _Doklad); }
		set { this.SetMemberValue<Doklad>("Doklad", value, ref _Doklad); }	}
	[AXBindable("PouzeJedenDoklad")]
	public bool PouzeJedenDoklad
	{
		get { return this.GetMemberValue<bool>("PouzeJedenDoklad", ref _PouzeJedenDoklad); }
		set { this.SetMemberValue<bool>("PouzeJedenDoklad", value, ref _PouzeJedenDoklad); }	}
	/// <summary>
	/// Výrobce, který bude jako výchozí dán do pole značka v položkách
	/// </summary>
	[AXBindable("Vychozí místo pro výrobce")]
	public Vyrobce VychoziMistoProZnacku
	{
		get { return this.GetMemberValue<Vyrobce>("VychoziMistoProZnacku", ref _VychoziMistoProZnacku); }
		set { this.SetMemberValue<Vyrobce>("VychoziMistoProZnacku", value, ref _VychoziMistoProZnacku); }	}
	/// <summary>
	/// Výchozí
	/// </summary>
	[AXBindable("Vychozí")]
	public bool Vychozi
	{
		get { return this.GetMemberValue<bool>("Vychozi", ref _Vychozi); }
		set { this.SetMemberValue<bool>("Vychozi", value, ref _Vychozi); }	}
	/// <summary>
	/// Je příjem
	/// </summary>
	[AXBindable("Je příjem")]
	public bool JePrijem
	{
		get { return this.GetMemberValue<bool>("JePrijem", ref _JePrijem); }
		set { this.SetMemberValue<bool>("JePrijem", value, ref _JePrijem); }	}	
	/// <summary>
	/// JeDocasne
	/// </summary>
	[AXBindable("JeDocasne"), Nullable(false), ColumnDefaultValue(false)]
	public bool JeDocasne
	{
		// Nullable(false) together with ColumnDefaultValue(false) makes the column non-null with a
		// database default of false.
		get { return this.GetMemberValue<bool>("JeDocasne", ref _JeDocasne); }
		set { this.SetMemberValue<bool>("JeDocasne", value, ref _JeDocasne); }	}
	/// <summary>
	/// VychoziBaleni
	/// </summary>
	[AXBindable("VychoziBaleni")]
	public bool VychoziBaleni
	{
		get { return this.GetMemberValue<bool>("VychoziBaleni", ref _VychoziBaleni); }
		set { this.SetMemberValue<bool>("VychoziBaleni", value, ref _VychoziBaleni); }	}	
    #endregion

    #region 	Members
	/// <summary>
	/// Backing fields handed by ref to GetMemberValue and SetMemberValue; each holds the in-memory
	/// value of the property with the matching name.
	/// </summary>
	private int _Poradi;


	private bool _MistoKBaleni;
	private int _Objednavka;
	private Doklad _Doklad;
	private bool _PouzeJedenDoklad;
	private Vyrobce _VychoziMistoProZnacku;
	private bool _Vychozi;
	private bool _JePrijem;
	private bool _JeDocasne;
	private bool _VychoziBaleni;
	private Sklad _Sklad;
	private string _Nazev;
	private string _Kod;
    #endregion    	
	}
}
