/*
 * Models a folder tree stored through XPO. Each folder points to its parent through Nadslozka,
 * holds child folders and file links, and may be tied to one data object (Objekt) or to one data
 * class (ProData). VsechnySoubory walks the tree recursively to collect files, and DejDlouhyPopis
 * joins the names of all ancestors. OpravSlozky rebuilds one folder per persistent class under a
 * shared root, mirroring class inheritance. It then places each object's folder under its class
 * folder and pushes the object down to every subfolder through OpravSlozkuObjektu, saving
 * everything in one unit.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace;

[DataInfo("Složka")]
public class Slozka(DevExpress.Xpo.Session session) : SouborSlozka(session)
{
    public const string NazevSlozkyDatovychObjektu = "Složky datových objektů";
	private AXGUID _Objekt;
	private bool _JeFotogalerie;
	private DataInfo datovyObjekt;
	private Slozka _Nadslozka;
	private int? _Barva;

	/// <summary>
	/// The fake flag is copied to the linked object only when that object is already persisted; a
	/// new linked object keeps its own flag.
	/// </summary>
	public override void OnFakeSet(bool value)
	{
		base.OnFakeSet(value);
		if(Objekt!=null && !Objekt.IsNew)
			Objekt.Fake = value;
	}

    [AXBindable("Objekt")]
    public AXGUID Objekt
    {
        get => GetMemberValue(ref _Objekt);
        set => SetMemberValue(ref _Objekt, value);
    }

	[AXBindable("Role")]
	public Role Role
	{
		get => GetMemberValue<Role>();
		set => SetMemberValue(value);
	}

	[AXBindable("Barva")]
	public int? Barva
	{
		get => GetMemberValue(ref _Barva);
		set => SetMemberValue(ref _Barva, value);
	}

    [AXBindable("ProData")]
    public DataInfo ProData
    {
        get => GetMemberValue(ref datovyObjekt);
        set => SetMemberValue(ref datovyObjekt, value);
    }

    [AXBindable("JeFotogalerie")]
    public bool JeFotogalerie
    {
        get => GetMemberValue(ref _JeFotogalerie);
        set => SetMemberValue(ref _JeFotogalerie, value);
    }

    [AXBindable("Je kořen")]
    [PersistentAlias("Nadslozka is null")]
    public bool JeKorenovyAdresar => AXEvaluateAlias<bool>();

    [Association("Slozka-Podslozky")]
    [AXBindable("Nadsložka"), AXTree(AXTreeAttribute.TreeMappingEnum.Parent)]
    public Slozka Nadslozka
    {
        get => GetMemberValue(ref _Nadslozka);
        set => SetMemberValue(ref _Nadslozka, value);
    }

    /// <summary>
    /// Display text is the linked object's short description when Objekt is set, otherwise the
    /// folder's own Nazev.
    /// </summary>
    [PersistentAlias("iif(isnull(Objekt), Nazev, Objekt.KratkyPopis)")]
    [AXBindable("Složka")]
    public string SlozkaPopis => AXEvaluateAlias<string>();

    [Association("Slozka-Podslozky"), PevnaVazba, AXBindable("Podsložky"), AXTree(AXTreeAttribute.TreeMappingEnum.Childen)]
    public XPCollection<Slozka> Podslozky => GetCollection<Slozka>();

    [Association("Slozka-Soubory"), PevnaVazba, AXBindable("Soubory")]
    public XPCollection<SouborVeSlozce> Soubory => GetCollection<SouborVeSlozce>();

    public List<Soubor> VsechnySoubory => DejVsechnySoubory(this);

    /// <summary>
    /// Depth-first: the folder's own files come first, then each subfolder's files in order. Links
    /// with a null Soubor are skipped, and a file linked in two folders of the tree appears twice.
    /// Example: a root holding file A and a subfolder holding B yields [A, B].
    /// </summary>
    private List<Soubor> DejVsechnySoubory(Slozka veSlozce)
    {
        var soubory = new List<Soubor>();
        foreach (var soubor in veSlozce.Soubory.Where(x => x.Soubor != null))
            soubory.Add(soubor.Soubor);
        foreach (var soubor in veSlozce.Podslozky)
	        soubory.AddRange(DejVsechnySoubory(soubor));
        return soubory;
    }

    public override string DejKratkyPopis()
    {
        return Nazev;
    }
    /// <summary>
    /// Recursive path text: a folder "Výkresy" under "Projekty" gives "Projekty - Výkresy", and a
    /// root folder gives just its name.
    /// </summary>
    public override string DejDlouhyPopis()
    {
	    string popis = null;
	    if (Nadslozka != null)
		    popis = $"{Nadslozka.DejDlouhyPopis()} - ";
	    popis += Nazev;
		return popis;
    }

    /// <summary>
    /// Returns the folder for class ci after first building folders for its persistent base
    /// classes, so each class folder hangs under its base class's folder and classes with no
    /// persistent base hang under root. The dictionary keeps one folder per class even though base
    /// classes are revisited many times. Existing folders are reused but always renamed and
    /// re-parented. Returns null if ci, slozky or root is null.
    /// </summary>
    static Slozka VytvorSlozkuDat(XPClassInfo ci, Dictionary<XPClassInfo, Slozka> slozky, Slozka root,
	    DatovyProstor p)
    {
	    if (ci != null && slozky != null && root != null)
	    {
		    Slozka predek;
		    if (ci.PersistentBaseClass != null)
			    predek = VytvorSlozkuDat(ci.PersistentBaseClass, slozky, root, p);
		    else
			    predek = root ;

		    if (!slozky.TryGetValue(ci,out var o))
		    {
			    o = new Slozka(p.Session){ProData=SupervisorKlasikCore.DejDataInfo(ci.ClassType,p)};
			    slozky.Add(ci, o);
		    }

		    // The name is the plural nominative form of the type's local name, taken from metadata
		    // when present, otherwise from the CLR type.
		    var meta = Torravio.Framework.SupervisorCore.GetMetadata(ci.ClassType);
		    var dataType = meta != null ? meta.DataType.GetLocalName() : ci.ClassType?.GetLocalName();
		    var pismeno= Cestina.VysklonujPodstaneJmeno(dataType, Cestina.PadovaOtazkaEnum.KdoCo, Cestina.CisloEnum.Mnozne);
		    o.Nazev = pismeno;

		    o.Nadslozka = predek;

		    return o;
	    }
		return null;
    }

    [GodFunction]
    public static void OpravSlozky()
    {
	    using (var p = new DatovyProstor{PerformValidations = false})
	    {
		    try
		    {
				var slozky = new Dictionary<XPClassInfo, Slozka>();
				// The root is the first folder with the fixed name, or a new one when none exists.
				var ms = p.Session.Query<Slozka>()
					.FirstOrDefault(x => x.Nazev == NazevSlozkyDatovychObjektu) ??
						new Slozka(p.Session){Nazev = NazevSlozkyDatovychObjektu};
				// Seeding with existing class folders lets a rerun reuse them instead of creating
				// duplicates; when two folders name the same class, the first one queried wins.
				foreach (var o in p.Query<Slozka>().Where(x => x.ProData != null).ToList())
				{
					var ci = p.Session.GetClassInfo(o.ProData.ObjectDataType);
					if (ci != null && !slozky.ContainsKey(ci))
						slozky.Add(ci , o);
				}

				foreach (var ci in p.Session.Dictionary.Classes)
				{
					if (ci.IsPersistent)
						VytvorSlozkuDat(ci, slozky, ms, p);
				}

				// Each object that owns a folder has it renamed to the object's short description
				// and stamped on the whole subtree. The folder is moved under its class folder
				// only when one is found.
				foreach (var o in p.Query<AXGUID>().Where(x => x.Slozka != null).ToList())
				{ 
					o.Slozka.Nazev = o.KratkyPopis;
					OpravSlozkuObjektu(o.Slozka, o);
					var ci = p.Session.GetClassInfo(o.DataInfo.ObjectDataType);
					if (ci != null)
					{
						if (slozky.TryGetValue(ci,out var sh))
						{
							o.Slozka.Nadslozka = sh;
						}
					}
				}

				// A failed save is thrown into the catch below, so any failure is only shown and
				// never reaches the caller.
				if (!p.Save(true))
					throw p.Exception;
		    }
		    catch (Exception ex)
		    {
			    Torravio.Framework.SupervisorCore.ShowException(ex);
		    }
	    }
    }

    /// <summary>
    /// Sets Objekt on s and, recursively, on every descendant folder.
    /// </summary>
    public static void OpravSlozkuObjektu(Slozka s,AXGUID o)
    {
	    s.Objekt = o;
	    foreach (var podslozka in s.Podslozky)
		    OpravSlozkuObjektu(podslozka, o);
    }
}
