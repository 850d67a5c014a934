/*
 * A persistent XPO record, keyed by a Guid, that links one data object of some type to shared
 * information about it. That type is resolved through DataInfo, and the shared information covers
 * short and long descriptions, keywords, a file folder with a photo gallery, and collections of
 * activities, workflows, changes, reminders and reservations. The linked data object is found by
 * querying the type from ProTyp for rows whose GUID matches: lazily through Oid and
 * DejDatovyObjekt, or as a count in ExistujeDatovyObjekt. Gallery images and thumbnails are built
 * on first read and kept in fields after that. On save, an empty, fully loaded folder is removed
 * and a kept one is renamed after KratkyPopis. On delete, the folder, changes and workflow
 * instances may be removed before DatovyObjekt.Vymaz runs.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace Alvilia.Aplikace;

public class AXGUID : AXDataObject
{
    private DataInfo _DataInfo;

    private DateTime _DatumPoslZmeny;

    private DateTime _DatumZalozeni;

    private string _Description;

    private string _DlouhyPopis;

    private List<byte[]> _Fotogalerie;

    private System.Guid _GUID;

    private string _KlicovaSlova;

    private string _KratkyPopis;

    private List<Soubor> _Nahledy;

    private DatovyObjekt _Objekt;

    private Soubor _Obrazek;

    private string _ObrazekTypu;

    private int _Oid;

    private int _Poradi;

    private Slozka _Slozka;

    private string _Typ;

    private Uzivatel _UzivatelPoslZmeny;

    private Uzivatel _Zalozil;

    [NonPersistent]
    public Type ProTyp
    {
        get
        {
            // Without DataInfo there is no target type, so every lookup built on ProTyp gives up
            // early.
            if (DataInfo == null)
                return null;
            return SupervisorKlasikCore.DejTypDat(DataInfo.Oid);
        }
    }

    [AXBindable("Typ")]
    public string Typ
    {
        get => GetMemberValue("Typ", ref _Typ);
        set => SetMemberValue("Typ", value, ref _Typ);
    }

    [AXBindable("ObrazekTypu")]
    public string ObrazekTypu
    {
        get => GetMemberValue("ObrazekTypu", ref _ObrazekTypu);
        set => SetMemberValue("ObrazekTypu", value, ref _ObrazekTypu);
    }

    [AXBindable("Poradi")]
    public int Poradi
    {
        get => GetMemberValue("Poradi", ref _Poradi);
        set => SetMemberValue("Poradi", value, ref _Poradi);
    }

    /// <summary>
    /// The key is filled in AfterConstruction, and DejDatovyObjektOid, DejDatovyObjekt,
    /// ExistujeDatovyObjekt and DatumPoslAktivity all match rows against it.
    /// </summary>
    [Key(true)]
    public System.Guid GUID
    {
        get
        {
            return _GUID;
        }
        set
        {
            SetPropertyValue("GUID", ref _GUID, value);
        }
    }

    [NonPersistent]
    public DatovyObjekt Objekt
    {
        get => _Objekt;
        set
        {
            _Objekt = value;
            // Setting Objekt overwrites Oid as well; a null object gives 0, which makes the Oid
            // getter search again on its next read.
            Oid = value?.Oid ?? 0;
        }
    }

    [NonPersistent]
    [AXBindable("Oid")]
    public int Oid
    {
        get
        {
            // Zero means the Oid is not yet known. The getter tries the Objekt already held, then
            // a database view; for example, an Objekt with Oid 42 stores 42. If neither source
            // yields an int, the value stays 0 and the search repeats on every read.
            if (_Oid == 0)
            {
                if (Objekt?.Oid > 0)
                {
                    Oid = Objekt.Oid;
                }
                else
                {
                    var dt = DejDatovyObjektOid();
                    if (dt is int dtOid)
                    {
                        Oid = dtOid;
                    }
                }
            }
            return _Oid;
        }
        set
        {
            _Oid = value;
        }
    }

    [AXBindable("Description")]
    public string Description
    {
        get => GetMemberValue("Description", ref _Description);
        set => SetMemberValue("Description", value, ref _Description);
    }

    [AXBindable("Fulltext popis")]
    [PersistentAlias("iif(DlouhyPopis is null, KratkyPopis, DlouhyPopis)")]
    public string FulltextPopis
    {
        get
        {
            // The alias falls back to KratkyPopis when DlouhyPopis is null: KratkyPopis "Stůl"
            // with no DlouhyPopis gives "Stůl".
            return EvaluateAlias("FulltextPopis") as string;
        }
    }

    /// <summary>
    /// Same fallback as FulltextPopis, prefixed with Typ: Typ "Sklad" and KratkyPopis "Stůl" give
    /// "Sklad - Stůl".
    /// </summary>
    [AXBindable("Fulltext popis")]
    [PersistentAlias("Typ + ' - ' + iif(DlouhyPopis is null, KratkyPopis, DlouhyPopis)")]
    public string FulltextPopisSTypem
    {
        get => EvaluateAlias("FulltextPopisSTypem") as string;
    }

    [AXBindable("Krátky popis")]
    [Size(128)]
    [Indexed]
    [MainDisplay]
    public string KratkyPopis
    {
        get => GetMemberValue("KratkyPopis", ref _KratkyPopis);
        set => SetMemberValue("KratkyPopis", value, ref _KratkyPopis);
    }

    [AXBindable("Dlouhý popis")]
    [Size(256)]
    [Indexed]
    public string DlouhyPopis
    {
        get => GetMemberValue("DlouhyPopis", ref _DlouhyPopis);
        set => SetMemberValue("DlouhyPopis", value, ref _DlouhyPopis);
    }

    [AXBindable("Kličová slova")]
    [Size(4000)]
    public string KlicovaSlova
    {
        get => GetMemberValue("KlicovaSlova", ref _KlicovaSlova);
        set => SetMemberValue("KlicovaSlova", value, ref _KlicovaSlova);
    }

    public List<byte[]> Fotogalerie
    {
        get
        {
            // Built once: the first subfolder flagged JeFotogalerie is used, and its files that
            // have a thumbnail are ordered by ascending Oblibenost. At most three images are kept.
            // An exception is logged and the list keeps whatever was added before it; because the
            // field is now non-null, no retry happens until the setter replaces it.
            if (_Fotogalerie == null)
            {
                _Fotogalerie = new List<byte[]>();
                try
                {
                    var podslozkaFotogalerie = Slozka?.Podslozky.FirstOrDefault(x => x.JeFotogalerie);
                    if (podslozkaFotogalerie != null)
                    {
                        foreach (var soub in podslozkaFotogalerie.Soubory.Where(x => x.Soubor?.Nahled != null)
                            .OrderBy(x => x.Soubor.Oblibenost).Select(x => x.Soubor).Take(3))
                        {
                            // Blocks on the asynchronous image load, so each gallery read waits
                            // for up to three loads.
                            _Fotogalerie.Add(soub.DejObrazek().GetAwaiter().GetResult());
                        }
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex);
                }
            }

            return _Fotogalerie;
        }
        set => _Fotogalerie = value;
    }

    public List<Soubor> Nahledy
    {
        get
        {
            // Uses the same folder and selection as Fotogalerie, but with no limit of three and no
            // exception handling, and it holds the file objects instead of image bytes.
            if (_Nahledy == null)
            {
                _Nahledy = new List<Soubor>();
                var podslozkaFotogalerie = Slozka?.Podslozky.FirstOrDefault(x => x.JeFotogalerie);
                if (podslozkaFotogalerie != null)
                {
                    foreach (var soub in podslozkaFotogalerie.Soubory.Where(x => x.Soubor?.Nahled != null)
                        .OrderBy(x => x.Soubor.Oblibenost).Select(x => x.Soubor))
                    {
                        _Nahledy.Add(soub);
                    }
                }
            }

            return _Nahledy;
        }
        set => _Nahledy = value;
    }

    [AXBindable("Obrazek")]
    public Soubor Obrazek
    {
        get => GetMemberValue("Obrazek", ref _Obrazek);
        set => SetMemberValue("Obrazek", value, ref _Obrazek);
    }

    [AXBindable("Obr.1")]
    [PersistentAlias("Obrazek.Nahled")]
    public byte[] Obrazek1
    {
        // Taken from the thumbnail of Obrazek, not from the gallery.
        get => Obrazek?.Nahled;
    }

    [NonPersistent]
    [AXBindable("Obr.2")]
    public byte[] Obrazek2
    {
        // Reading this loads the whole gallery if it is not loaded yet; with fewer than two images
        // it returns null.
        get => Fotogalerie.Skip(1).FirstOrDefault();
    }

    [NonPersistent]
    [AXBindable("Obr.3")]
    public byte[] Obrazek3
    {
        get => Fotogalerie.Skip(2).FirstOrDefault();
    }

    [AXBindable("Slozka")]
    [VynutitSpusteniLogiky]
    public Slozka Slozka
    {
        get => GetMemberValue("Slozka", ref _Slozka);
        set => SetMemberValue("Slozka", value, ref _Slozka);
    }

    /// <summary>
    /// Pokud true - při zápisu nezkontroluje, zda je složka prázdná
    /// </summary>
    [NonPersistent]
    public bool NemazPrazdnouSlozkuPriUlozeni { get; set; }

    [AXBindable("Soubory")]
    public XPCollection<SouborVeSlozce> Soubory
    {
        get
        {
            // Creates a placeholder folder first, so Slozka is not null here; if the folder stays
            // empty and loaded, OnSaving may delete it again.
            VytvorSlozkuObjektuPokudPotreba();
            return Slozka.Soubory;
        }
    }

    /// <summary>
    /// Uživatel, který provedl posl. změnu.
    /// </summary>
    [AXBindable("Změnil")]
    public Uzivatel UzivatelPoslZmeny
    {
        get => GetMemberValue("UzivatelPoslZmeny", ref _UzivatelPoslZmeny);
        set => SetMemberValue("UzivatelPoslZmeny", value, ref _UzivatelPoslZmeny);
    }

    /// <summary>
    /// Datum posl. změny.
    /// </summary>
    [AXBindable("Datum změny", format: "dd.MM.yyyy H:mm:ss")]
    public DateTime DatumPoslZmeny
    {
        get => GetMemberValue("DatumPoslZmeny", ref _DatumPoslZmeny);
        set => SetMemberValue("DatumPoslZmeny", value, ref _DatumPoslZmeny);
    }

    /// <summary>
    /// Datum založení.
    /// </summary>
    [AXBindable("Datum založení", format: "dd.MM.yyyy H:mm:ss")]
    public DateTime DatumZalozeni
    {
        get => GetMemberValue("DatumZalozeni", ref _DatumZalozeni);
        set => SetMemberValue("DatumZalozeni", value, ref _DatumZalozeni);
    }

    /// <summary>
    /// Uživatel, který založil.
    /// </summary>
    [AXBindable("Založil")]
    public Uzivatel Zalozil
    {
        get => GetMemberValue("Zalozil", ref _Zalozil);
        set => SetMemberValue("Zalozil", value, ref _Zalozil);
    }

    [AXBindable("DataInfo")]
    public DataInfo DataInfo
    {
        get => GetMemberValue("DataInfo", ref _DataInfo);
        set => SetMemberValue("DataInfo", value, ref _DataInfo);
    }

    [Association("GUID-Vazba")]
    [AXBindable("Aktivity")]
    [PevnaVazba]
    public XPCollection<VazbaAktivityNaGUID> Aktivity => GetCollection<VazbaAktivityNaGUID>(nameof(Aktivity));

    [Association("AXGUID-Synchronizace")]
    [AXBindable("Synchronizace")]
    [PevnaVazba]
    public XPCollection<SynchronizaceID> Synchronizace => GetCollection<SynchronizaceID>(nameof(Synchronizace));

    [Association("AXGUID-InstanceWorkflow")]
    [AXBindable("Workflow")]
    [PevnaVazba]
    public XPCollection<InstanceWorkflow> Procesy => GetCollection<InstanceWorkflow>(nameof(Procesy));

    [AXBindable("Průběh procesů")]
    public IEnumerable<PrubehInstanceWorkFlow> PrubehProcesu
    {
        get
        {
            // Starts empty, so with no workflow instances the result is an empty sequence.
            IEnumerable<PrubehInstanceWorkFlow> prubehProcesu = new List<PrubehInstanceWorkFlow>();
            foreach (InstanceWorkflow process in Procesy)
            {
                // Union drops duplicate progress entries and runs lazily, so the Prubeh
                // collections are read when the result is enumerated.
                prubehProcesu = prubehProcesu.Union(process.Prubeh);
            }
            return prubehProcesu;
        }
    }

    [Association("Objekt-Pripominky")]
    [AXBindable("Připomínky")]
    [PevnaVazba]
    public XPCollection<Pripominka> Pripominky => GetCollection<Pripominka>(nameof(Pripominky));

    [AXBindable("Datum posl. aktivity")]
    [PersistentAlias("[<VazbaAktivityNaGUID>][Objekt.GUID = ^.GUID].Max(Aktivita.Datum)")]
    public DateTime? DatumPoslAktivity => (DateTime?)Session.Evaluate<VazbaAktivityNaGUID>(CriteriaOperator.Parse("Max(Aktivita.Datum)"), CriteriaOperator.Parse("Objekt.GUID = ?", GUID));

    [Association("AXGUID-Zmeny")]
    [AXBindable("Změny")]
    [PevnaVazba]
    public XPCollection<ZmenaObjektu> Zmeny => GetCollection<ZmenaObjektu>(nameof(Zmeny));

    [Association("AXGUID-Popisy")]
    [AXBindable("Popisy")]
    [PevnaVazba]
    public XPCollection<PopisObjektu> Popisy => GetCollection<PopisObjektu>(nameof(Popisy));

    [Association("AXGUID-AiOdpovedi")]
    [AXBindable("Odpovědi AI")]
    [PevnaVazba]
    [Aggregated]
    public XPCollection<AiOdpoved> AiOdpovedi  => GetCollection<AiOdpoved>(nameof(AiOdpovedi));

    [PersistentAlias("KratkyPopis")]
    public string ThisString => EvaluateAlias("ThisString") as string;


    [Association("AXGUID-RezervaceCo")]
    [AXBindable("Rezervace čeho")]
    [PevnaVazba]
    public XPCollection<Rezervace> RezervaceCo => GetCollection<Rezervace>(nameof(RezervaceCo));

    [Association("AXGUID-RezervaceKdo")]
    [AXBindable("Rezervace kým")]
    [PevnaVazba]
    public XPCollection<Rezervace> RezervaceKdo => GetCollection<Rezervace>(nameof(RezervaceKdo));

    /// <summary>
    /// The constructors that take a type bind DataInfo to it; the session-only constructor leaves
    /// DataInfo as stored.
    /// </summary>
    public AXGUID(Type typu) : base()
    {
        NastavDataInfo(typu);
    }

    public AXGUID(Session session) : base(session)
    {
    }

    public AXGUID(Type typu, Session session) : base(session)
    {
        NastavDataInfo(typu);
    }

    public override System.Nullable<System.Guid> GetGuid()
    {
        return GUID;
    }

    public override void AfterConstruction()
    {
        base.AfterConstruction();
        // Gives each newly created record a fresh key.
        GUID = System.Guid.NewGuid();
    }

    private void NastavDataInfo(Type proTyp)
    {
        if (proTyp != null)
        {
            // DataInfo is reloaded only when it is missing or describes another type, and never
            // while the object is saving; a null type leaves it unchanged.
            if (DataInfo == null || DataInfo.ObjectDataType != proTyp)
            {
                if (!IsSaving)
                {
                    DataInfo = Session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.DejKlicDataInfa(proTyp));
                }
            }
        }
    }

    public void VytvorSlozkuObjektuPokudPotreba(bool fake = true)
    {
        // An existing folder is kept as is; a new one takes KratkyPopis as its name, this record
        // as owner and the given Fake flag.
        if (Slozka == null)
        {
            Slozka = new Slozka(Session) { Nazev = this.KratkyPopis, Objekt = this, Fake = fake };
        }
    }

    protected override void OnSaving()
    {
        // NemazPrazdnouSlozkuPriUlozeni turns off both the removal and the renaming below.
        if (!NemazPrazdnouSlozkuPriUlozeni)
        {
            if (Slozka != null)
            {
                // The folder is deleted only when both of its collections are already loaded and
                // empty; an unloaded collection counts as possibly non-empty, so the folder is
                // kept.
                if (Slozka.Soubory.IsLoaded && Slozka.Soubory.Count == 0 && Slozka.Podslozky.IsLoaded && Slozka.Podslozky.Count == 0)
                {
                    Slozka.Delete();
                    Slozka = null;
                }
                else
                {
                    // A kept folder is renamed to the current KratkyPopis and pointed back at this
                    // record on every save.
                    Slozka.Nazev = this.KratkyPopis;
                    Slozka.Objekt = this;
                }
            }
        }
        base.OnSaving();
    }

    protected override void OnDeleting()
    {
        base.OnDeleting();
        // Cleanup of the folder, changes and workflow instances runs only without a Space or
        // inside an explicit AXSession transaction; otherwise only DatovyObjekt.Vymaz runs.
        if (Space == null || (Space.Session is AXSession axss && axss.InExplicitTransaction))
        {
            if (Slozka != null)
            {
                // A saved folder first has references to it detached through the Slozka member and
                // its key; a folder that was never saved is simply deleted.
                if (!Slozka.IsNew)
                {
                    DatovyObjekt.OdpojReferenceNaObjektPredVymazem(Session, ClassInfo.GetMember("Slozka"), Slozka.GetKey());
                }
                Slozka.Delete();
            }
            // Reloading first makes the delete cover the change records currently in the database.
            Zmeny.Reload();
            Session.Delete(Zmeny);
            Session.Delete(Procesy);
        }

        DatovyObjekt.Vymaz(this);
    }

    public object DejDatovyObjektOid()
    {
        object oid = null;
        if (DataInfo != null)
        {
            // Reads only the Oid column of rows of ProTyp whose GUID.GUID equals this key. It
            // returns the first row's Oid, or null when DataInfo is missing or no row matches.
            using (XPView view = new(Session, ProTyp) {Criteria = new BinaryOperator("GUID.GUID", GUID) })
            {
                view.Properties.Add(new ViewProperty("Oid", SortDirection.None, "Oid", true, true));
                if (view.Count > 0)
                {
                    oid = view[0][0];
                }
            }
        }
        return oid;
    }

    public DatovyObjekt DejDatovyObjekt()
    {
        if (ProTyp == null)
            return null;
        // The found object is cached through the Objekt setter, which also fills Oid. Later calls
        // return it without querying.
        if (Objekt == null)
        {
            var dataCol = new XPCollection(Session, ProTyp)
            {
                TopReturnedObjects = 1,
                Criteria = new BinaryOperator("GUID", GUID)

            };
            // TopReturnedObjects limits the query to one row, so the count is 0 or 1, and no match
            // leaves Objekt null.
            if (dataCol.Count == 1)
            {
                Objekt = (DatovyObjekt)dataCol[0];
            }
        }
        return Objekt;
    }

    public bool ExistujeDatovyObjekt()
    {
        if (ProTyp == null)
            return false;
        // Counts matching rows in the database; the check fails only when ProTyp is null or the
        // count is zero.
        int celkem = (int)Session.Evaluate(ProTyp, CriteriaOperator.Parse("count()"), new BinaryOperator("GUID", GUID));
        return (celkem > 0);
    }

    [GodFunction]
    public static void VycistiPrazdneGUID()
    {
        using (DatovyProstor prostor = new DatovyProstor())
        {
            var celkem = prostor.Query<AXGUID>().Count();
            int poz = 0;
            int pocet = 0;
            // Walks all records in a separate data space, shows progress, and deletes those with
            // no data object. Deletions are committed every 1000 and once more at the end, so 2500
            // orphans are committed after 1000, 2000 and the final 500.
            foreach (var g in prostor.Query<AXGUID>())
            {
                poz++;
                SupervisorCore.ShowWaitWindow("Čistím tabulku globalních ID...", $"jsem u řádku {poz}/{celkem}");

                if (!g.ExistujeDatovyObjekt())
                {
                    pocet++;
                    g.Delete();
                    if (pocet == 1000)
                    {
                        prostor.CommitChanges();
                        pocet = 0;
                    }
                }
            }
            prostor.CommitChanges();
        }
    }

    public override string ToString()
    {
        // Prefers the long description and falls back to the short one.
        return DlouhyPopis ?? KratkyPopis;
    }

    public void ZapisPopis(TypPopisuObjektuEnum typ, string nazev, string popis)
    {
        // Each enum value writes one property; any other value leaves the record unchanged.
        if (typ == TypPopisuObjektuEnum.Kratky) KratkyPopis = popis;
        if (typ == TypPopisuObjektuEnum.Dlouhy) DlouhyPopis = popis;
        if (typ == TypPopisuObjektuEnum.KlicovaSlova) KlicovaSlova = popis;
    }
}
