using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Alvilia.Komunikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Alvilia.Aplikace;


[DataInfoAttribute("Serializace")]
public partial class Serializace : DatovyObjekt, IAXSerialization
{
    public Serializace(Session session) : base(session)
    {
    }

    #region RegionName=a

    #region ReportUrl

    [NonPersistent()]
    public string ReportUrl => Varianta + " - " + Nazev;

    #endregion ReportUrl

    #region Rozliseni

    [DevExpress.Xpo.PersistentAlias("iif(typ='sestava', 'sestava', typ = 'AXNamedFilter', 'filtr', typ is null, 'nastaveni', 'formular')")]
    [AXBindable("Rozliseni")]
    public string Rozliseni
    {
        get { return AXEvaluateAlias<string>(nameof(Rozliseni)); }
    }

    #endregion Rozliseni

    #region Seskupeni

    [DevExpress.Xpo.PersistentAlias("iif(typ='sestava' or typ='AXNamedFilter', ProTyp, Typ)")]
    [AXBindable("Seskupeni")]
    public string Seskupeni
    {
        get { return AXEvaluateAlias<string>(nameof(Seskupeni)); }
    }

    #endregion Seskupeni

    #region Barva

    private int? _Barva;
    [AXBindable("Barva")]
    public int? Barva
    {
        get { return GetMemberValue<int?>(nameof(Barva), ref _Barva); }
        set { SetMemberValue<int?>(nameof(Barva), value, ref _Barva); }
    }

    #endregion Barva

    #region Poradi

    private int _Poradi;
    [AXBindable("Pořadí")]
    public int Poradi
    {
        get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
        set { SetMemberValue<int>(nameof(Poradi), value, ref _Poradi); }
    }

    #endregion Poradi

    #region Order

    public int Order
    {
        get
        {
            return Poradi;
        }
    }

    #endregion Order

    #region FunkcePoradiNacitani

    /// <summary>
    /// Pravidlo pro výběr serializace tam, kde chceme získat právě jednu.
    /// Vyšší hodnota = vyšší priorita.
    /// </summary>
    public static Func<Serializace, int> FunkcePoradiNacitani
            => x => (x.Vychozi ? 10 : 0)
                + (x.Uzivatel != null ? 3 : x.Role != null ? 2 : x.Systemove ? 0 : 1);

    public int PoradiNacitani => FunkcePoradiNacitani(this);

    #endregion FunkcePoradiNacitani

    #region Nazev

    private string _Nazev;
    [AXBindable("Nazev")]
    public string Nazev
    {
        get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
        set { SetMemberValue<string>(nameof(Nazev), value, ref _Nazev); }
    }

    #endregion Nazev

    #region Popisek

    private string _Popisek;
    [AXBindable("Popisek")]
    public string Popisek
    {
        get { return GetMemberValue<string>(nameof(Popisek), ref _Popisek); }
        set { SetMemberValue<string>(nameof(Popisek), value, ref _Popisek); }
    }

    #endregion Popisek

    #region SerializaceVNebi

    // Cache serializací z online databáze.
    // Načteno je provedeno při prvním použití.

    Serializace _serializaceVNebi = null;
    bool _serializaceVNebiNactena = false;
    static XPCollection<Serializace> _cacheSerializaceVNebi = null;

    [NonPersistent()]
    [AXBindable("Serializace v nebi")]
    public Serializace SerializaceVNebi
    {
        get
        {
            if (Torravio.Framework.SupervisorCore.DatabaseName.ToUpper().StartsWith("DATA"))
                return null;

            if (!_serializaceVNebiNactena)
            {
                _serializaceVNebiNactena = true;

                if (_cacheSerializaceVNebi == null)
                    _cacheSerializaceVNebi = new XPCollection<Serializace>(SupervisorKlasikCore.SystemovaSession);

                _serializaceVNebi = _cacheSerializaceVNebi.FirstOrDefault(ExactWhereEx(Nazev, Trida, Varianta));
            }

            return _serializaceVNebi;
        }
    }

    #endregion SerializaceVNebi

    #region Sada

    private SadaSerializaci _Sada;
    [AXBindable("Sada")]
    public SadaSerializaci Sada
    {
        get { return GetMemberValue<SadaSerializaci>(nameof(Sada), ref _Sada); }
        set { SetMemberValue<SadaSerializaci>(nameof(Sada), value, ref _Sada); }
    }

    #endregion Sada

    #region Aktualnost

    [NonPersistent]
    [AXBindable("Aktuálnost")]
    public int Aktualnost
    {
        get
        {
            if (SerializaceVNebi == null)
                return 0;

            return Version.Build - SerializaceVNebi.Version.Build;
        }
    }

    #endregion Aktualnost


    #region Obrazek

    private string _NazevObrazku;
    [AXBindable("Název obrázku")]
    public string NazevObrazku
    {
        get { return GetMemberValue<string>(nameof(NazevObrazku), ref _NazevObrazku); }
        set { SetMemberValue<string>(nameof(NazevObrazku), value, ref _NazevObrazku); }
    }

    #endregion Obrazek

    #region Popis

    private string _Popis;
    [AXBindable("Popis")]
    public string Popis
    {
        get { return GetMemberValue<string>(nameof(Popis), ref _Popis); }
        set { SetMemberValue<string>(nameof(Popis), value, ref _Popis); }
    }

    #endregion Popis

    private string _Typ;
    [AXBindable("Typ")]
    public string Typ
    {
        get { return GetMemberValue<string>(nameof(Typ), ref _Typ); }
        set { SetMemberValue<string>(nameof(Typ), value, ref _Typ); }
    }

    #region Trida

    private string _Trida;
    [AXBindable("Trida")]
    public string Trida
    {
        get { return GetMemberValue<string>(nameof(Trida), ref _Trida).GetNewName(); }
        set { SetMemberValue<string>(nameof(Trida), value, ref _Trida); }
    }

    #endregion Trida

    #region Varianta

    private string _Varianta;
    [AXBindable("Varianta")]
    public string Varianta
    {
        get { return GetMemberValue<string>(nameof(Varianta), ref _Varianta).GetNewName(); }
        set { SetMemberValue<string>(nameof(Varianta), value, ref _Varianta); }
    }

    #endregion Varianta

    #region Typ1

    private TypSerializaceEnum _Typ1;
    [AXBindable("Typ1")]
    public TypSerializaceEnum Typ1
    {
        get { return GetMemberValue<TypSerializaceEnum>(nameof(Typ1), ref _Typ1); }
        set { SetMemberValue<TypSerializaceEnum>(nameof(Typ1), value, ref _Typ1); }
    }

    #region TypSerializaceEnum enum

    public enum TypSerializaceEnum
    {
        Neurceno = 0,
        Formular = 1,
        Tisk = 2,
        Karta = 3,
        Nastenka = 4,
        Doklad = 5,
        Nastaveni = 6,
        Ciselnik = 7,
        Filtr = 8,
        Kniha = 9,
        Sestava = 11,
        Analyza = 13,
        Definice = 14,
        Tabulka = 15,
        TypTridaPrvni = 16,
        TiskovaSestava = 17,
    }

    #endregion TypSerializaceEnum enum

    #endregion Typ1

    private string _ProKoho;
    [AXBindable("ProKoho")]
    public string ProKoho
    {
        get { return GetMemberValue<string>(nameof(ProKoho), ref _ProKoho); }
        set { SetMemberValue<string>(nameof(ProKoho), value, ref _ProKoho); }
    }

    private string _VRezimu;
    [AXBindable("VRezimu")]
    public string VRezimu
    {
        get { return GetMemberValue<string>(nameof(VRezimu), ref _VRezimu); }
        set { SetMemberValue<string>(nameof(VRezimu), value, ref _VRezimu); }
    }

    #region Zapsal

    private string _Zapsal;
    [AXBindable("Zapsal")]
    public string Zapsal
    {
        get { return GetMemberValue<string>(nameof(Zapsal), ref _Zapsal); }
        set { SetMemberValue<string>(nameof(Zapsal), value, ref _Zapsal); }
    }

    #endregion Zapsal

    private bool _Vychozi;
    [AXBindable("Vychozi")]
    public bool Vychozi
    {
        get { return GetMemberValue<bool>(nameof(Vychozi), ref _Vychozi); }
        set { SetMemberValue<bool>(nameof(Vychozi), value, ref _Vychozi); }
    }

    protected override void OnChanged(string propertyName, object oldValue, object newValue)
    {
        base.OnChanged(propertyName, oldValue, newValue);

        if (propertyName == nameof(Vychozi) && Vychozi)
        {
            foreach (var item in DejSourozenceProVychozi())
            {
                if (item != this)
                {
                    item.Vychozi = false;
                }
            }
        }
    }

    List<Serializace> DejSourozenceProVychozi()
    {
        var query = (_ProstorNastaveni == null || Session != _ProstorNastaveni.Session)
            ? Session.Query<Serializace>()
            : Query();

        return query.Where(x =>
            x.Trida == Trida
            && x.Varianta == (Varianta ?? null)
            && x.Uzivatel == (Uzivatel ?? null)
            && x.Role == (Role ?? null)
            && x.Systemove == Systemove
        ).ToList();
    }

    #region Systemove

    private bool _Systemove;
    [AXBindable("Systemove")]
    public bool Systemove
    {
        get { return GetMemberValue<bool>(nameof(Systemove), ref _Systemove); }
        set { SetMemberValue<bool>(nameof(Systemove), value, ref _Systemove); }
    }

    #endregion Systemove

    #region Viditelna

    private bool _Viditelna;
    [AXBindable("Viditelná")]
    public bool Viditelna
    {
        get { return GetMemberValue<bool>(nameof(Viditelna), ref _Viditelna); }
        set { SetMemberValue<bool>(nameof(Viditelna), value, ref _Viditelna); }
    }

    #endregion Viditelna

    #region Uzivatel

    private Uzivatel _Uzivatel;
    [AXBindable("Uzivatel")]
    public Uzivatel Uzivatel
    {
        get { return GetMemberValue<Uzivatel>(nameof(Uzivatel), ref _Uzivatel); }
        set { SetMemberValue<Uzivatel>(nameof(Uzivatel), value, ref _Uzivatel); }
    }

    #endregion Uzivatel

    #region Role

    private Role _Role;
    [AXBindable("Role")]
    public Role Role
    {
        get { return GetMemberValue<Role>(nameof(Role), ref _Role); }
        set { SetMemberValue<Role>(nameof(Role), value, ref _Role); }
    }

    #endregion Role

    #region Subjekt

    private Subjekt _Subjekt;
    [AXBindable("Subjekt")]
    public Subjekt Subjekt
    {
        get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
        set { SetMemberValue<Subjekt>(nameof(Subjekt), value, ref _Subjekt); }
    }

    #endregion Subjekt

    #region XmlSerialization

    [NonPersistent]
    public string Name
    {
        get { return Nazev; }
        set { Nazev = value; }
    }

    [NonPersistent]
    public XElement XmlSerialization
    {
        get
        {
            XElement element;

            if (XML != null)
            {
                bool jeWorkflow = Trida != null && Trida.ToLower() == "workflow";

                if (jeWorkflow)
                {
                    return new MemoryStream(XML).ToXml();
                }

                element = XML.Decompress().ToXml();

                if (element?.Name == "serializace")
                {
                    // staraVerze
                    element = element.Elements().Last();
                }

                if (element != null && Trida != "menu" && Trida != "tisk" && Trida != "filtr" && element.Name != "property")
                {
                    element = ConvertSerialization(element);
                }
            }
            else
            {
                element = null;
            }



            if (Varianta != "umisteni" && Parent is Serializace par)
            {
                var parent = par as Serializace;

                if (Session == ProstorNastaveni.Session)
                {
                    var cachedParent = CacheSerializaci.FirstOrDefault(x => x.Oid == Rodic.Oid);
                    if (cachedParent == null)
                    {
                        SupervisorCore.LogEvent(nameof(Serializace), $"Rodič {Rodic.Oid} serializace {Oid} ({Trida}/{Nazev}) není v cache, dědí se z načtené vazby.", LogSeverityEnum.Error);
                    }
                    else
                    {
                        parent = cachedParent;
                    }
                }

                XElement parentElement = parent?.XmlSerialization;

                if (parentElement != null)
                {
                    if (element == null)
                    {
                        element = parentElement;
                    }
                    else
                    {
                        Combine(ref parentElement, element);
                    }

                    return parentElement;
                }
            }

            return element;
        }
        set
        {
            if (value != null)
            {
                value = DejXmlSMetadatty(value);

                XML = value.ToStream().Compress();
            }
        }
    }

    static public XElement ConvertSerialization(XElement oldOne)
    {
        if (oldOne != null)
        {
            XElement result = new XElement("property");
            result.SetAttributeValue("name", oldOne.Name);

            foreach (var item in oldOne.Attributes())
            {
                result.SetAttributeValue(item.Name, item.Value);
            }

            if (oldOne.HasElements)
            {
                var type = oldOne.Attribute("type");
                if (type == null || type.Value == "object")
                {
                    foreach (var item in oldOne.Elements())
                    {
                        result.Add(ConvertSerialization(item));
                    }
                }
                else
                {
                    foreach (var item in oldOne.Elements())
                    {
                        result.Add(new XElement(item));
                    }
                }
            }
            else if (!oldOne.IsEmpty)
            {
                result.Value = oldOne.Value;
            }

            return result;
        }

        return null;
    }

    static private void SignElementsInParentWithExistsInParent(ref XElement parent)
    {
        foreach (var item in parent.Elements())
        {
            var type = item.Attribute("type");
            if ((type == null && item.HasElements) || (type != null && type.Value == "object" && item.HasElements))
            {
                item.SetAttributeValue("existsInParent", true);
            }
        }
    }

    static public void Combine(ref XElement parent, params XElement[] elements)
    {
        var overridenAttr = parent.Attribute("Overriden");

        if (overridenAttr != null)
        {
            overridenAttr.Remove();
        }

        SignElementsInParentWithExistsInParent(ref parent);

        foreach (var item in elements)
        {
            var type = item.Attribute("type");

            foreach (var phild in parent.Elements())
            {
                phild.SetAttributeValue("Overriden", false);
            }

            if ((type == null && item.HasElements) || (type != null && type.Value == "object" && item.HasElements))
            {
                foreach (var child in item.Elements())
                {
                    var childname = child.Attributes().Where(x => x.Name == "name").Select(x => x.Value).FirstOrDefault();

                    var parenet_child = parent.Elements().Where(x => x.Attribute("name") != null && x.Attribute("name").Value == childname).FirstOrDefault();

                    if (parenet_child == null)
                    {
                        // vytvorit novy neznamy element
                        XElement newChild = new XElement(child);
                        newChild.SetAttributeValue("existsInParent", false);

                        parent.Add(newChild);

                        Serializace.Combine(ref newChild, child);
                    }
                    else
                    {
                        var canBeOverRidden = parenet_child.Attribute("canBeOverRidden");
                        if (canBeOverRidden == null || Convert.ToBoolean(canBeOverRidden.Value))
                        {
                            Serializace.Combine(ref parenet_child, child);
                            parenet_child.SetAttributeValue("Overriden", true);
                        }
                    }
                }
            }
            else if (!item.IsEmpty)
            {
                if (item.HasElements)
                {
                    if (parent.HasElements)
                    {
                        parent.RemoveNodes();
                    }

                    foreach (var citem in item.Elements())
                    {
                        parent.Add(new XElement(citem));
                    }
                }
                else
                {
                    parent.Value = item.Value;
                }
            }
        }
    }

    #endregion XmlSerialization

    XElement DejXmlSMetadatty(XElement value)
    {
        if (value?.Name == "serializace" && !value.Descendants().Any(x => x.Name.LocalName == "VRezimu"))
        {
            return value;
        }

        var result = new XElement("serializace",
            new XElement("metadata",
                DejKlicXml("me"), Rodic?.DejKlicXml("rodic")),
            value);

        return result;
    }

    public XElement DejKlicXml(string nazev)
    {
        return new XElement(nazev,
                        new XElement("Trida", Trida),
                        new XElement("Nazev", Nazev),
                        new XElement("GUID", GUID.GUID),
                        new XElement("Varianta", Varianta),
                        new XElement("Uzivatel", Uzivatel?.Name),
                        new XElement("Role", Role?.Nazev),
                        new XElement("Systemove", Systemove),
                        new XElement("Popis", Popis),
                        new XElement("Popisek", Popisek),
                        new XElement("Poradi", Poradi),
                        new XElement("Vychozi", Vychozi),
                        new XElement("Zapsal", Zapsal),
                        new XElement("Vyexportovano_datum", DateTime.Now),
                        new XElement("Vyexportovano_zdroj", SupervisorCore.DatabaseName)
                    );
    }

    public void PrepisZXml(XElement xml)
    {
        Nazev = xml.Element(nameof(Nazev))?.Value;
        Trida = xml.Element(nameof(Trida))?.Value;
        Varianta = xml.Element(nameof(Varianta))?.Value;
        Zapsal = xml.Element(nameof(Zapsal))?.Value;
        Popis = xml.Element(nameof(Popis))?.Value;
        Popisek = xml.Element(nameof(Popisek))?.Value;

        Poradi = Convert.ToInt32(xml.Element(nameof(Poradi))?.Value);
        Systemove = Convert.ToBoolean(xml.Element(nameof(Systemove))?.Value);
        Vychozi = Convert.ToBoolean(xml.Element(nameof(Vychozi))?.Value);

        GUID.GUID = System.Guid.Parse(xml.Element(nameof(GUID))?.Value);

        XElement uzivatelElement = xml.Element(nameof(Uzivatel));

        if (uzivatelElement != null)
        {
            Uzivatel = Session.Query<Uzivatel>().FirstOrDefault(x => x.Name == uzivatelElement.Value);
        }
    }

    [NonPersistent]
    public int Stupen
    {
        get
        {
            if (Rodic != null)
            {
                return Rodic.Stupen + 1;
            }

            return 1;
        }
    }

    #region RegionName=aa

    public static void AktualizujSerializaceZAzure(Version odVerze)
    {
        using (var kolekceServerSerializaci = new XPCollection<Serializace>(
                 SupervisorKlasikCore.SystemovaSession,
                 new BinaryOperator("Verze", VersionToString(odVerze), BinaryOperatorType.Greater) &
                 new NullOperator("Sada") & new BinaryOperator("Systemove", true)))
        {
            var sb = new StringBuilder();
            sb.AppendLine("Začínám stahovat serializace v " + DateTime.Now.ToString());

            kolekceServerSerializaci.Load();

            sb.AppendLine(string.Format("Začínám aktualizovat({0}) serializace v {1}", kolekceServerSerializaci.Count, DateTime.Now.ToString()));

            ZacniSledovatZmeny();

            foreach (var serverSerializace in kolekceServerSerializaci)
            {
                sb.AppendLine(KopirujSerializaciSLogem(serverSerializace, null));
            }

            Ulozit(true);

            sb.AppendLine("Končím s aktualizací serializací v " + DateTime.Now.ToString());

            SupervisorCore.LogEvent("aktualizace serializaci", sb.ToString());
        }
    }

    [GodFunction]
    public static void AktualizujSerializaceZAzure()
    {
        AktualizujSerializaceZAzure(new Version());
    }

    public static void AktualizujSerializaceNaAzure(Version odVerze)
    {
        using (var session = SupervisorCore.GetSession())
        {
            foreach (var item in new XPCollection<Serializace>(session,
                 new BinaryOperator("Verze", VersionToString(odVerze), BinaryOperatorType.Greater) &
                 new BinaryOperator("Systemove", true)))
            {
                item.NahratNaAzure(false);
            }
        }
    }

    [GodFunction]
    public static void AktualizujSerializaceNaAzure()
    {
        AktualizujSerializaceNaAzure(new Version());
    }

    public Serializace NahratNaAzure(bool ukecanaVerze = true)
    {
        NahratNaAzureSVysledkem(UrciCilNahraniNaAzure(), ukecanaVerze);

        return null;
    }

    public static SupervisorKlasikCore.TypNebeEnum UrciCilNahraniNaAzure()
    {
        return UrciCilNahraniNaAzure(SupervisorCore.DatabaseName);
    }

    internal static SupervisorKlasikCore.TypNebeEnum UrciCilNahraniNaAzure(string aktualniDatabaze)
    {
        return string.Equals(aktualniDatabaze, "beta_nebe", StringComparison.OrdinalIgnoreCase)
            ? SupervisorKlasikCore.TypNebeEnum.Aplha
            : SupervisorKlasikCore.TypNebeEnum.Beta;
    }

    public VysledekKopirovaniSerializace NahratNaAzureSVysledkem(SupervisorKlasikCore.TypNebeEnum cil, bool ukecanaVerze = true)
    {
        if (cil == SupervisorKlasikCore.TypNebeEnum.None)
        {
            cil = UrciCilNahraniNaAzure();
        }

        var nazevCiloveDatabaze = SupervisorKlasikCore.DejNazevDatabazeNebe(cil);
        VysledekKopirovaniSerializace vysledek;

        if (IsNew)
        {
            vysledek = VysledekKopirovaniSerializace.Preskoceno(this, "Serializace před odesláním nebyla uložena v lokální databázi.");
            vysledek.CilovaDatabaze = nazevCiloveDatabaze;
        }
        else
        {
            try
            {
                using var session = SupervisorKlasikCore.VytvorSessionNebe(cil);
                vysledek = KopirujSerializaciSVysledkem(this, session, true);
                vysledek.CilovaDatabaze = nazevCiloveDatabaze;
            }
            catch (Exception ex)
            {
                vysledek = VysledekKopirovaniSerializace.Chyba(DejDlouhyPopis(), nazevCiloveDatabaze, ex);
            }
        }

        if (vysledek.Stav == StavKopirovaniSerializaceEnum.Chyba && vysledek.Vyjimka != null)
        {
            SupervisorCore.LogException(vysledek.Vyjimka, LogSeverityEnum.Warning);
        }

        if (ukecanaVerze)
        {
            SupervisorCore.ShowDialogMessage(VysledekKopirovaniSerializace.VytvorSouhrn(nazevCiloveDatabaze, new[] { vysledek }),
                "Odeslání serializace do nebe", default, vysledek.Stav == StavKopirovaniSerializaceEnum.Chyba
                    ? SupervisorCore.AXDialogIcons.Error
                    : SupervisorCore.AXDialogIcons.Information);
        }

        return vysledek;
    }

    public Serializace StahnoutZAzure(bool ukecanaVerze = true)
    {
        try
        {
            if (SerializaceVNebi != null)
            {
                KopirujSerializaci(SerializaceVNebi, Session, !ukecanaVerze);
            }
        }
        catch (Exception ex)
        {
            SupervisorCore.ShowException(ex);
        }

        return null;
    }

    #endregion RegionName=aa

    static DatovyProstor _ProstorNastaveni;

    public static DatovyProstor ProstorNastaveni
    {
        get
        {
            OverZeNejsmeVeScopeUzivatele();

            if (_ProstorNastaveni == null)
                InicializaceSerializaci();

            return _ProstorNastaveni;
        }
    }

    public static Session SessionNastaveni => ProstorNastaveni.Session;

    #region OdVerze

    private VerzeProgramu _OdVerze;
    [AXBindable("OdVerze")]
    public VerzeProgramu OdVerze
    {
        get { return GetMemberValue<VerzeProgramu>(nameof(OdVerze), ref _OdVerze); }
        set { SetMemberValue<VerzeProgramu>(nameof(OdVerze), value, ref _OdVerze); }
    }

    #endregion OdVerze

    #region PoVerzi

    private VerzeSouboru _PoVerzi;
    [AXBindable("PoVerzi")]
    public VerzeSouboru PoVerzi
    {
        get { return GetMemberValue<VerzeSouboru>(nameof(PoVerzi), ref _PoVerzi); }
        set { SetMemberValue<VerzeSouboru>(nameof(PoVerzi), value, ref _PoVerzi); }
    }

    #endregion PoVerzi

    static bool _RezimAktualizaceSestavenich = false;
    public static bool RezimAktualizaceSestavenich
    {
        get
        {
            return _RezimAktualizaceSestavenich;
        }
        set
        {
            if (_RezimAktualizaceSestavenich != value)
            {
                _RezimAktualizaceSestavenich = value;

                _CacheSerializaci = null;
                _CacheSerializaciIndex = null;
            }
        }
    }

    static void OverZeNejsmeVeScopeUzivatele([System.Runtime.CompilerServices.CallerMemberName] string volajici = null)
    {
        if (!SupervisorKlasikCore.JeVeScopeUzivatele)
            return;

        throw new InvalidOperationException($"Serializace.{volajici} je sdilena staticka cache nastaveni a nesmi se pouzivat uvnitr scope uzivatele (API). Index je filtrovany podle prvniho prihlaseneho uzivatele, takze by vracel cizi nastaveni. Nacti nastaveni pres DatovyProstor daneho pozadavku.");
    }

    public static void InicializaceSerializaci()
    {
        OverZeNejsmeVeScopeUzivatele();

        if (_ProstorNastaveni == null)
        {
            _ProstorNastaveni = new DatovyProstor<Serializace>();

#if !DataPouze
            if (_ProstorNastaveni.Session == null)
            {
                _ProstorNastaveni = null;
                return;
            }
#endif
            XPTypeInfo info = (XPTypeInfo)_ProstorNastaveni.Session.GetClassInfo<Serializace>().GetMember("GUID");
            info.RemoveAttribute(typeof(DelayedAttribute));
            info.AddAttribute(new ExplicitLoadingAttribute(1));

            _ProstorNastaveni.SuspendTrackingChanges();
        }

        if (_ProstorNastaveni != null && _CacheSerializaciIndex == null)
        {
            _CacheSerializaciIndex = new Index<string, Serializace>(_ProstorNastaveni, x => x.Trida, x => x.Uzivatel == null || x.Uzivatel.Oid == Uzivatel.PrihlasenehyUzivatel.Oid, OmezeniCacheSerializaci);
        }
    }

    static Index<string, Serializace> _CacheSerializaciIndex;
    public static Index<string, Serializace> CacheSerializaciIndex
    {
        get
        {
            OverZeNejsmeVeScopeUzivatele();

            if (_CacheSerializaciIndex == null) { InicializaceSerializaci(); }

            return _CacheSerializaciIndex;
        }
    }

    static ObservableCollection<Serializace> _CacheSerializaci;
    public static ObservableCollection<Serializace> CacheSerializaci
    {
        get
        {
            OverZeNejsmeVeScopeUzivatele();

            if (_CacheSerializaciIndex == null) { InicializaceSerializaci(); }

            if (_CacheSerializaci == null)
            {
                _CacheSerializaci = new ObservableCollection<Serializace>();

                foreach (KeyValuePair<string, IList<Serializace>> item in _CacheSerializaciIndex)
                {
                    foreach (var serializace in item.Value) _CacheSerializaci.Add(serializace);
                }

                _CacheSerializaci.CollectionChanged += _CacheSerializaci_CollectionChanged;
            }

            return _CacheSerializaci;
        }
    }

    private static void _CacheSerializaci_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            Serializace serializace = e.OldItems[0] as Serializace;

            IList<Serializace> list;

            if (CacheSerializaciIndex.TryGetValue(serializace.Trida, out list))
            {
                list.Remove(serializace);
            }
        }

        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            Serializace serializace = e.NewItems[0] as Serializace;

            IList<Serializace> list;

            if (!CacheSerializaciIndex.TryGetValue(serializace.Trida, out list))
            {
                list = new List<Serializace>();
                CacheSerializaciIndex.Add(serializace.Trida, list);
            }

            list.Add(serializace);
        }
    }

    static public void ZacniSledovatZmeny()
    {
        if (ProstorNastaveni.IsTrackingChanges)
        {
            ProstorNastaveni.Cancel(false);
        }

        ProstorNastaveni.ResumeTrackingChanges(true);

        CacheXMLDatDisabled = true;
    }

    static public void VymazCacheSerializaci(Serializace serializace = null)
    {
        if (_CacheSerializaci != null)
        {
            if (serializace != null)
            {
                if (_CacheSerializaci.Contains(serializace))
                {
                    _CacheSerializaci.Remove(serializace);
                }
            }
            else
            {
                SupervisorCore.CurrentEnviroment.ClearCachedData(nameof(Serializace), null);
                _CacheSerializaci.Clear();
                _CacheSerializaciIndex.Clear();
                cacheXMLDat = null;
            }
        }

        if (serializace == null)
        {
            _CacheSerializaci = null;
            _CacheSerializaciIndex = null;

            ProstorNastaveni.SuspendTrackingChanges();
        }
    }

    static public IQueryable<Serializace> Query(Session session = null, string trida = null)
    {
        session = session ?? ProstorNastaveni;

        if (session == ProstorNastaveni.Session)
        {
            IQueryable<Serializace> query;

            if (trida != null && CacheSerializaciIndex.TryGetValue(trida, out var list))
            {
                query = list.AsQueryable();
            }
            else
            {
                query = CacheSerializaci.AsQueryable().Where(x => trida == null || x.Trida == trida);
            }

            return SupervisorCore.UserMode switch
            {
                SupervisorCore.UserTypeEnum.User => query.Where(x => x.Viditelna && (
                    (x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                    ||
                    (x.Role != null && x.Role.Oid == Role.OidRolePrihlasenehoUzivatele)
                    ||
                    (x.Uzivatel == null && x.Role == null))),
                SupervisorCore.UserTypeEnum.Administrator => query.Where(x =>
                    (x.Uzivatel == null && x.Role == null)),
                _ => query.Where(x => x.Systemove),
            };
        }
        else
        {
            return session.Query<Serializace>();
        }
    }

    static public IQueryable<Serializace> Query(string trida, Session session = null)
    {
        return Query(session, trida);
    }

    static public IQueryable<Serializace> QueryProUzivatele(Session session, string trida, int oidUzivatele, int oidRole)
    {
        if (session == null)
        {
            throw new ArgumentNullException(nameof(session));
        }

        IQueryable<Serializace> query = session.Query<Serializace>();

        if (trida != null)
        {
            query = query.Where(x => x.Trida == trida);
        }

        return SupervisorCore.UserMode switch
        {
            SupervisorCore.UserTypeEnum.User => query.Where(x => x.Viditelna && (
                (x.Uzivatel != null && x.Uzivatel.Oid == oidUzivatele)
                ||
                (x.Role != null && x.Role.Oid == oidRole)
                ||
                (x.Uzivatel == null && x.Role == null))),

            SupervisorCore.UserTypeEnum.Administrator => query.Where(x =>
                (x.Uzivatel == null && x.Role == null)),

            _ => query.Where(x => x.Systemove),
        };
    }

    static public Serializace DejProUzivatele(Session session, string trida, string varianta = null, string nazev = null, string popisek = null)
    {
        var pu = SupervisorKlasikCore.ProstrediUzivatele;

        var query = QueryProUzivatele(session, trida, pu.OidPrihlasenehoUzivatele, pu.OidPrihlaseneRole);

        if (nazev != null)
        {
            query = query.Where(x => x.Nazev == nazev);
        }

        if (popisek != null)
        {
            query = query.Where(x => x.Popisek == popisek);
        }

        var kandidati = query.ToList();

        if (varianta != null)
        {
            var sVariantou = kandidati.Where(x => x.Varianta == varianta).ToList();
            kandidati = sVariantou.Count > 0 ? sVariantou : kandidati.Where(x => x.Varianta == null).ToList();
        }
        else
        {
            kandidati = kandidati.Where(x => x.Varianta == null).ToList();
        }

        return kandidati.OrderByDescending(FunkcePoradiNacitani).FirstOrDefault();
    }

    static public IQueryable<Serializace> Query(string trida, string varianta, Session session = null, bool zkusNajitJinouBezVarianty = true)
    {
        var typy = Query(session, trida).Where(x => x.Trida == (trida ?? null));
        var query = typy.Where(x => x.Varianta == (varianta ?? null));

        if (varianta == null
            || !zkusNajitJinouBezVarianty)
        {
            return query;
        }

        if (query.Any())
        {
            return query;
        }

        return typy.Where(x => x.Varianta == null);
    }

    static public IQueryable<Serializace> ExactQuery(string nazev, string trida, string varianta, Session session = null)
    {
        if (session == null)
        {
            return CacheSerializaci.Where(ExactWhereEx(nazev, trida, varianta)).AsQueryable();
        }
        else
        {
            return session.Query<Serializace>().Where(ExactWhere(nazev, trida, varianta));
        }
    }

    static public IQueryable<Serializace> ExactQuery(string nazev, string trida, string varianta, bool podnikova, string uzivatel, Session session = null)
    {
        if (session == null)
        {
            return CacheSerializaci.Where(ExactWhereEx(nazev, trida, varianta, podnikova, uzivatel)).AsQueryable();
        }
        else
        {
            return session.Query<Serializace>().Where(ExactWhere(nazev, trida, varianta, podnikova, uzivatel));
        }
    }

    static public bool ExistujeDuplicitniNazev(Session session, string nazev, string trida, string varianta,
        bool systemove, Uzivatel uzivatel, Role role, Serializace ignorovanaSerializace = null)
    {
        var query = session.Query<Serializace>()
            .Where(x => x.Nazev == nazev
                && x.Trida == trida
                && x.Varianta == varianta
                && x.Systemove == systemove
                && x.Uzivatel == uzivatel
                && x.Role == role);

        if (ignorovanaSerializace != null)
        {
            var ignorovaneOid = ignorovanaSerializace.Oid;
            query = query.Where(x => x.Oid != ignorovaneOid);
        }

        return query.Any();
    }

    static public Expression<Func<Serializace, bool>> ExactWhere(string nazev, string trida, string varianta)
    {
        return x => x.Nazev == nazev && x.Trida == trida && x.Varianta == varianta;
    }

    /// <summary>Also the kind (a company one is not a system one) and the user by name, or none.</summary>
    static public Expression<Func<Serializace, bool>> ExactWhere(string nazev, string trida, string varianta, bool podnikova, string uzivatel)
    {
        return x => x.Nazev == nazev && x.Trida == trida && x.Varianta == varianta && x.Systemove == !podnikova
            && (uzivatel == null ? x.Uzivatel == null : x.Uzivatel != null && x.Uzivatel.Name == uzivatel);
    }

    static public Func<Serializace, bool> ExactWhereEx(string nazev, string trida, string varianta)
    {
        return ExactWhere(nazev, trida, varianta).Compile();
    }

    static public Func<Serializace, bool> ExactWhereEx(string nazev, string trida, string varianta, bool podnikova, string uzivatel)
    {
        return ExactWhere(nazev, trida, varianta, podnikova, uzivatel).Compile();
    }

    static public IQueryable<Serializace> DejSerializace(string trida, string varianta, string nazev, Session session = null)
    {
        return Query(trida, varianta, session).Where(x => nazev == null ? x.Nazev == null : x.Nazev == nazev)
            .OrderByDescending(x => FunkcePoradiNacitani(x)).ThenByDescending(x => x.Oid);
    }

    /// <summary>
    /// Všechny serializace (uložená rozložení) dané třídy, pro všechny varianty.
    /// </summary>
    static public IQueryable<Serializace> DejSerializace(string trida)
    {
        return Query(trida).Where(x => x.Trida == trida);
    }

    static public IQueryable<Serializace> DejSerializace(string trida, string varianta, Session session = null)
    {
        var result = new List<Serializace>();

        foreach (var nazev in Query(trida, varianta, session).GroupBy(x => x.Nazev).Select(x => x.Key))
        {
            var item = DejSerializace(trida, varianta, nazev, session).FirstOrDefault();

            if (item != null)
            {
                result.Add(item);
            }
        }

        return result.AsQueryable();
    }

    [GodFunction]
    static public void UpravSerializaceNaAutomaticke()
    {
        using (DatovyProstor prostor = new DatovyProstor())
        {
            foreach (var item in prostor.Query<Serializace>())
            {
                item.Trida = item.Trida.GetNewName();
                item.Varianta = item.Varianta.GetNewName();
            }

            if (prostor.Save() == false)
            {
                SupervisorCore.LogException(prostor.Exception);
                throw prostor.Exception;
            }
        }
    }

    public Serializace KopirujSerializaci(Session s = null, bool vTichemRezimu = false) => KopirujSerializaci((Serializace)this, s, vTichemRezimu);

    [GodFunction]
    public static void OcislujSestavy()
    {
        using (Session session = SupervisorCore.GetSession())
        {
            var sestavy = session.Query<Serializace>().Where(x => x.Trida == "tisk");

            try
            {
                session.BeginTransaction();

                foreach (var group in sestavy.ToList().GroupBy(x => new { x.Nazev, x.Varianta }))
                {
                    int i = 1;

                    foreach (var item in group)
                    {
                        string nazev = item.Nazev.Split('#').FirstOrDefault();

                        item.Nazev = nazev + "#" + i.ToString();
                        item.Save();

                        i++;
                    }
                }

                session.CommitTransaction();
            }
            catch
            {
                session.RollbackTransaction();
            }
        }
    }


    [GodFunction]
    public static void OpravSestavy()
    {
        using (Session session = SupervisorCore.GetSession())
        {
            var sestavy = session.Query<Serializace>().Where(x => x.Trida == "tisk");


            try
            {
                session.BeginTransaction();

                foreach (var sestava in sestavy)
                {
                    if (sestava.XmlSerialization?.Name.LocalName == "property")
                    {
                        XElement newOne = new XElement(sestava.XmlSerialization.Attribute("name").Value);

                        foreach (var item in sestava.XmlSerialization.Attributes().Where(y => y.Name != "name"))
                        {
                            newOne.Add(new XAttribute(item));
                        }

                        newOne.Add(sestava.XmlSerialization.Elements());
                        sestava.XmlSerialization = newOne;
                        sestava.Save();
                    }
                }

                session.CommitTransaction();
            }
            catch
            {
                session.RollbackTransaction();
            }
        }
    }

    public static Serializace KopirujSerializaci(Serializace vzor, Session s = null, bool vTichemRezimu = false)
    {
        var vysledek = KopirujSerializaciSVysledkem(vzor, s, vTichemRezimu);

        if (vysledek.Stav == StavKopirovaniSerializaceEnum.Chyba)
        {
            throw new InvalidOperationException(vysledek.Zprava, vysledek.Vyjimka);
        }

        return vysledek.CilovaSerializace;
    }

    public static string KopirujSerializaciSLogem(Serializace vzor, Session s = null)
    {
        var vysledek = KopirujSerializaciSVysledkem(vzor, s, true);

        if (vysledek.Stav == StavKopirovaniSerializaceEnum.Chyba)
        {
            throw new InvalidOperationException(vysledek.Zprava, vysledek.Vyjimka);
        }

        return vysledek.Zprava;
    }

    public static VysledekKopirovaniSerializace KopirujSerializaciSVysledkem(Serializace vzor, Session s = null, bool vTichemRezimu = false)
    {
        try
        {
            return KopirujSerializaciLoguj(vzor, s, vTichemRezimu);
        }
        catch (Exception ex)
        {
            Exception vysledekVyjimka = ex;

            if (s != null && s.InTransaction)
            {
                try
                {
                    s.RollbackTransaction();
                }
                catch (Exception rollbackException)
                {
                    vysledekVyjimka = new AggregateException("Při kopírování serializace selhal cílový zápis i rollback transakce.", ex, rollbackException);
                }
            }

            return VysledekKopirovaniSerializace.Chyba(vzor?.DejDlouhyPopis(), null, vysledekVyjimka);
        }
    }

    internal static StavKopirovaniSerializaceEnum UrciStavKopirovani(bool cilExistuje, Version cilovaVerze, Version zdrojovaVerze)
    {
        if (!cilExistuje)
        {
            return StavKopirovaniSerializaceEnum.Vytvoreno;
        }

        return StavKopirovaniSerializaceEnum.Aktualizovano;
    }

    static private VysledekKopirovaniSerializace KopirujSerializaciLoguj(Serializace vzor, Session s, bool vTichemRezimu)
    {
        string message = null;
        Serializace rodic = null;

        if (vzor.Rodic != null)
        {
            rodic = KopirujSerializaci(vzor.Rodic, s, vTichemRezimu);
        }

        Serializace cil = NajdiPodleGuid(vzor.DejGuid(), s);

        if (cil == null)
        {
            var coSeDohledava = ExactQuery(vzor.Nazev, vzor.Trida, vzor.Varianta, s);

            if (vzor.Systemove)
            {
                cil = coSeDohledava.FirstOrDefault(x => x.Systemove && x.Role == null && x.Uzivatel == null);
            }
            else
            {
                cil = coSeDohledava.FirstOrDefault(x => x.Systemove == false && x.Role == null && x.Uzivatel == null);
            }
        }

        bool hotovoBylaExistujici = cil != null;
        var stavKopirovani = UrciStavKopirovani(cil != null, cil?.Version, vzor.Version);

        if (hotovoBylaExistujici == false)
        {
            cil = DejNovouSerializaciObjektu(vzor.Nazev, vzor.Trida, vzor.Varianta, true, s);
            message = "nová ";
        }
        else
        {
            if (s == SupervisorKlasikCore.SystemovaSession && vTichemRezimu == false)
            {
                if (SupervisorCore.ShowDialogMessage(string.Format(
                        "Nastavení objektu {0} s názvem {1}{2} již v nebi existuje s verzí {3}.{4}Přejete si jej přepsat?",
                        vzor.Trida,
                        vzor.Nazev,
                        (string.IsNullOrWhiteSpace(vzor.Varianta) ? null : Environment.NewLine + " ve variantě ") + vzor.Varianta,
                        cil.Version,
                        Environment.NewLine), "Dotaz", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
                {
                    message = "Přeskočeno na žádost uživatele: " + cil.DlouhyPopis;
                    return VysledekKopirovaniSerializace.Preskoceno(cil, message);
                }
            }
            else if (stavKopirovani == StavKopirovaniSerializaceEnum.Preskoceno)
            {
                message = $"Přeskočeno: cílová verze {cil.Version} je vyšší než zdrojová verze {vzor.Version}. ";
                return VysledekKopirovaniSerializace.Preskoceno(cil, message + cil.DlouhyPopis);
            }

            message = "existujici z verze " + cil.Version.ToString() + " do verze " + vzor.Version.ToString() + " ";
        }

        cil.Role = null;
        cil.Uzivatel = null;
        Version old = cil.Version;

        if (vzor.Trida.ToLower() == "menu")
        {
            XElement newElement = cil.XmlSerialization;
            XElement oldElement = vzor.XmlSerialization;

            if (newElement != null)
            {
                XElement originalVlastni = newElement.Descendants("item").FirstOrDefault(x => x.Attribute("nazev")?.Value == "Vlastní");

                if (originalVlastni != null)
                {
                    XElement nowVlastni = oldElement.Descendants("item").FirstOrDefault(x => x.Attribute("nazev")?.Value == "Vlastní");

                    if (nowVlastni != null)
                    {
                        nowVlastni.ReplaceWith(new XElement(originalVlastni));
                    }
                    else
                    {
                        oldElement.Add(new XElement(originalVlastni));
                    }

                    vzor.XmlSerialization = oldElement;
                }
            }
        }

        cil.XML = vzor.XML;

        Version novaVersion = null;

        if (SupervisorKlasikCore.JeAlfaNebe(cil.Session))
        {
            DateTime dnes = DateTime.Now;

            Version nova = new Version(string.Format("{0}.{1}.{2}.{3}", dnes.Year - 2000, dnes.Month, dnes.Day, dnes.ToString("HHmm")));
            cil.Version = nova;
            novaVersion = nova;
        }

        cil.Rodic = rodic;
        cil.Vychozi = vzor.Vychozi;
        cil.Popisek = vzor.Popisek;
        cil.Poradi = vzor.Poradi;
        cil.Viditelna = vzor.Viditelna;

        if (SupervisorKlasikCore.JeBetaNebe(cil.Session) || SupervisorKlasikCore.JeAlfaNebe(cil.Session))
        {
            // ukládat se muse do jude z duvodu zmeny verze
            cil.PoznamenatPosledniZmenu();

            cil.Session.BeginTransaction();
            cil.Save();
            cil.GUID?.Save();
            cil.Session.CommitTransaction();

            if (vTichemRezimu == false)
            {
                SupervisorCore.ShowDialogMessage(string.Format("Nastavení uloženo s verzí {0} z předchozí verze {1}", cil.Version, old));
            }
        }

        if (novaVersion != null)
        {
            vzor.Version = novaVersion;
            vzor.Systemove = true;
            vzor.Save();
        }

        message += cil.DejDlouhyPopis();

        return stavKopirovani == StavKopirovaniSerializaceEnum.Vytvoreno ?
            VysledekKopirovaniSerializace.Vytvoreno(cil, message) :
            VysledekKopirovaniSerializace.Aktualizovano(cil, message);
    }

    static public Serializace DejSerializaci(string trida, string varianta, string nazev)
    {
        return DejSerializace(trida, varianta, nazev).OrderByDescending(x => FunkcePoradiNacitani(x)).ThenByDescending(x => x.Oid).FirstOrDefault();
    }

    static public Serializace DejSerializaci(string trida, string varianta)
    {
        return Query(trida, varianta).OrderByDescending(x => FunkcePoradiNacitani(x)).ThenByDescending(x => x.Oid).FirstOrDefault();
    }

    static public Serializace NajdiPodleGuid(Guid guid, Session session = null)
    {
        if (guid == System.Guid.Empty)
        {
            return null;
        }

        if (session == null)
        {
            return CacheSerializaci.FirstOrDefault(x => (x.GUID != null) && x.GUID.GUID == guid);
        }

        return session.Query<Serializace>().FirstOrDefault(x => (x.GUID != null) && x.GUID.GUID == guid);
    }

    public Guid DejGuid()
    {
        return GUID?.GUID ?? System.Guid.Empty;
    }

    [NonPersistent]
    public string PopisUrovne
    {
        get
        {
            if (this.Uzivatel != null)
            {
                return "uživatel " + this.Uzivatel.Name;
            }

            if (this.Role != null)
            {
                return "role " + this.Role.Nazev;
            }

            return Systemove ? "systémová" : "podniková";
        }
    }

    [NonPersistent]
    public string PopisPuvodu
    {
        get
        {
            var sb = new StringBuilder();
            sb.AppendLine("Třída: " + (Trida ?? "-"));
            sb.AppendLine("Varianta: " + (Varianta ?? "-"));
            sb.AppendLine("Název: " + (Nazev ?? "-"));
            sb.AppendLine("Úroveň: " + PopisUrovne);
            sb.AppendLine("Výchozí: " + (Vychozi ? "ano" : "ne") + ", viditelná: " + (Viditelna ? "ano" : "ne"));
            sb.AppendLine("Priorita výběru: " + PoradiNacitani.ToString());
            sb.AppendLine("Verze: " + Version?.ToString());
            sb.AppendLine();
            sb.AppendLine("Skládá se z:");

            var navstivene = new HashSet<int>();
            Serializace serializace = this;
            int uroven = 0;

            while (serializace != null && navstivene.Add(serializace.Oid))
            {
                sb.AppendLine(new string(' ', 2 + uroven * 2) + (serializace.Nazev ?? "-")
                    + " (" + serializace.PopisUrovne + ")"
                    + (ReferenceEquals(serializace, this) ? " - tento pohled" : ""));

                Serializace rodic = serializace.Rodic;

                if (rodic != null && _ProstorNastaveni != null && Session == _ProstorNastaveni.Session && !CacheSerializaci.Any(x => x.Oid == rodic.Oid))
                {
                    sb.AppendLine(new string(' ', 4 + uroven * 2) + "pozor: rodič " + rodic.Oid.ToString() + " není v cache serializací");
                }

                serializace = rodic;
                uroven++;
            }

            return sb.ToString();
        }
    }

    static public Serializace DejSystemovouSerializaci(string trida, string varianta)
    {
        return Query(trida, varianta).Where(x => x.Systemove).OrderBy(x => x.Vychozi ? 0 : 1).FirstOrDefault();
    }

    static public List<string> DejNazvySerializaciTypu(string trida, string varianta = null)
    {
        return Query(trida, varianta).Where(x => (x.Role != null && x.Role.Oid == Role.OidRolePrihlasenehoUzivatele) || (x.Uzivatel == null && x.Role == null))
            .GroupBy(x => x.Nazev).Select(g => g.Key).ToList();
    }

    protected override void OnDeleted()
    {
        base.OnDeleted();
    }

    protected override void OnSaved()
    {
        base.OnSaved();

        if (GUID != null)
        {
            GUID.Save();
        }
    }

    static public Serializace DejNovouSerializaciObjektu(string nazev, string trida, string varianta = null, bool systemova = false, Session session = null)
    {
        session = session ?? ProstorNastaveni;

        if (string.IsNullOrWhiteSpace(varianta))
        {
            varianta = null;
        }

        Serializace novyCil = new Serializace(session) { Nazev = nazev, Trida = trida, Varianta = varianta, Systemove = systemova };

        if (session == ProstorNastaveni.Session)
        {
            CacheSerializaci.Add(novyCil);
        }

        return novyCil;
    }

    [NonPersistent]
    public IAXSerialization Parent
    {
        get { return Rodic; }
        set
        {
            if (value is Serializace)
            {
                if (((Serializace)value).IsDeleted)
                {
                    return;
                }

                value = relinkParentToSerializaceSession((Serializace)value);

                Rodic = (Serializace)value;
            }
        }
    }

    private Serializace relinkParentToSerializaceSession(Serializace par)
    {
        if (par.Session != this.Session && par.IsNew == false)
        {
            par = this.Session.GetObjectByKey<Serializace>(par.Oid);
        }

        return par;
    }

    #region RegionName=NEUPLNE NUTNO, ALE CO SE POUZIVA NEPRISITE PREKOPIROVAT S VERZI

    #region Rodic

    private Serializace _Rodic;
    [AXBindable("Rodic")]
    public Serializace Rodic
    {
        get { return GetMemberValue<Serializace>(nameof(Rodic), ref _Rodic); }
        set { SetMemberValue<Serializace>(nameof(Rodic), value, ref _Rodic); }
    }

    #endregion Rodic

    #region Verze

    private string _Verze;
    [AXBindable("Verze")]
    public string Verze
    {
        get { return GetMemberValue<string>(nameof(Verze), ref _Verze); }
        set { SetMemberValue<string>(nameof(Verze), value, ref _Verze); }
    }

    #endregion Verze

    #region Version

    [NonPersistent]
    public Version Version
    {
        get { return Verze != null ? StringToVersion(Verze) : new Version(); }
        set { Verze = VersionToString(value); }
    }

    #endregion Version

    private const int Length = 5;

    public static string VersionToString(Version v)
    {
        return string.Format("{0}.{1}.{2}.{3}",
            IntToString(v.Major), IntToString(v.Minor), IntToString(v.Build), IntToString(v.Revision));
    }

    public static Version StringToVersion(string v)
    {
        string[] Cislo = v.Split('.');

        if (Cislo.Length == 4)
        {
            try
            {
                return new Version(Convert.ToInt32(Cislo[0]), Convert.ToInt32(Cislo[1]), Convert.ToInt32(Cislo[2]), Convert.ToInt32(Cislo[3]));
            }
            catch
            {
            }
        }
        return new Version();
    }

    static private string IntToString(int x, int length = 5)
    {
        return x.ToString().Trim(length).PadLeft(5, '0');
    }

    #endregion RegionName=NEUPLNE NUTNO, ALE CO SE POUZIVA NEPRISITE PREKOPIROVAT S VERZI

    protected override void OnSaving()
    {
        if (string.IsNullOrWhiteSpace(Nazev))
        {
            Nazev = null;
        }

        if (string.IsNullOrWhiteSpace(Varianta))
        {
            Varianta = null;
        }

        if (string.IsNullOrWhiteSpace(Trida))
        {
            Trida = null;
        }

        if (Rodic == this)
        {
            Rodic = null;
        }

        Zapsal = Environment.UserName;
        base.OnSaving();
    }

    #region xml

    static Dictionary<int, byte[]> cacheXMLDat;
    static Dictionary<int, byte[]> CacheXMLDat => cacheXMLDat ??= new Dictionary<int, byte[]>();
    static bool cacheXMLDatLoading;

    public static int[] LoadXMLCache()
    {
        int[] klice = CacheXMLDat.Keys.ToArray();

        if (!cacheXMLDatLoading)
        {
            cacheXMLDatLoading = true;

            try
            {
                using (Session serializaceSession = SupervisorCore.GetTSSession("cache"))
                {
                    foreach (var serializace in serializaceSession.Query<Serializace>().Where(x => x.Uzivatel == null || x.Uzivatel.Oid == Uzivatel.PrihlasenehyUzivatel.Oid).Select(x => new { oid = x.Oid, xml = x.XML }))
                    {
                        if (CacheXMLDat.ContainsKey(serializace.oid) == false)
                        {
                            CacheXMLDat.Add(serializace.oid, serializace.xml);
                        }
                    }
                }
            }
            catch
            {
            }

            cacheXMLDatLoading = false;
        }

        return klice;
    }

    #region CacheDisabler

    static public bool CacheXMLDatDisabled { get; set; }

    #endregion CacheDisabler

    [DelayedAttribute]
    [AXBindable("XML", Delayed = true)]
    public byte[] XML
    {
        get
        {
            byte[] data;

            if (PouzitXmlCache)
            {
                if (Session == ProstorNastaveni?.Session && !(CacheXMLDatDisabled || Oid <= 0) && CacheXMLDat.TryGetValue(Oid, out data))
                {
                    return data;
                }
            }

            data = GetDelayedPropertyValue<byte[]>(nameof(XML));

            if (PouzitXmlCache)
            {
                if (Session == ProstorNastaveni?.Session && !CacheXMLDat.ContainsKey(Oid))
                {
                    CacheXMLDat.Add(Oid, data);
                }
            }

            return data;
        }
        set
        {
            if (PouzitXmlCache && (Session == ProstorNastaveni?.Session && Oid > 0 && CacheXMLDat != null))
            {
                if (CacheXMLDat.ContainsKey(Oid))
                {
                    CacheXMLDat[Oid] = value;
                }
                else
                {
                    CacheXMLDat.Add(Oid, value);
                }
            }

            SetDelayedPropertyValue<byte[]>(nameof(XML), value);
        }
    }

    [AXBindable("XML text")]
    [NonPersistent]
    public string XMLText
    {
        get
        {
            var data = XML;

            if (data == null)
            {
                return null;
            }

            try
            {
                using (var dekomprimovano = data.Decompress())
                {
                    return dekomprimovano.ToXml().ToString();
                }
            }
            catch (Exception dekompresniChyba) when (dekompresniChyba is InvalidDataException || dekompresniChyba is XmlException)
            {
                // Starší/ruční serializace byly někdy uložené celé neutrální XML nebo
                // UTF-16 jako text. Parser si sám najde začátek XML a bez kódovací
                // deklarace interpretuje text jako UTF-8.
                try
                {
                    using (var ocekavanyXml = new MemoryStream(data))
                    {
                        return XElement.Load(ocekavanyXml).ToString();
                    }
                }
                catch (XmlException novyXmlChyba)
                {
                    ZalogujChybuCteniXml(data, dekompresniChyba, novyXmlChyba);
                }

                throw;
            }
        }
    }

    void ZalogujChybuCteniXml(byte[] data, Exception compressedError, Exception xmlError)
    {
        try
        {
            int prefixLength = Math.Min(data.Length, 128);
            string prefixText;

            using (var prefix = new MemoryStream(data, 0, prefixLength, false))
            using (var reader = new StreamReader(prefix, Encoding.UTF8, true))
            {
                prefixText = reader.ReadToEnd();
            }

            string report =
                $"Oid={Oid}; Trida={Trida}; Varianta={Varianta}; Nazev={Nazev}; " +
                $"DataLength={data.Length}; PrefixLength={prefixLength}; " +
                $"PrefixHex={Convert.ToHexString(data, 0, prefixLength)}; PrefixText={prefixText}; " +
                $"CompressedError={compressedError.GetType().Name}: {compressedError.Message}; " +
                $"XmlError={xmlError.GetType().Name}: {xmlError.Message}";
            report = new string(report.Select(c => char.IsControl(c) ? '.' : c).ToArray());

            SupervisorCore.LogEvent(nameof(Serializace) + "." + nameof(XMLText), report, LogSeverityEnum.Warning);
        }
        catch (Exception)
        {
            // Samotný monitoring nesmí změnit původní chybu u uživatele.
        }
    }

    #endregion xml

    public override string DejKratkyPopis()
    {
        return (this.Popisek ?? Nazev) + (Uzivatel == null ? (Systemove ? "" : " (P)") : " (U)");
    }

    public override string DejDlouhyPopis()
    {
        return string.Format("Serializace (Nazev: {0}, Trida: {1}, Varianta:{2}, Uzivatel:{3}, Verze:{4})", Nazev, Trida, Varianta, this.Uzivatel, Version);
    }

    public override string DejKlicovaSlova()
    {
        return Trida + " - " + DejDlouhyPopis();
    }

    static public IQueryable<Serializace> DejSerazeneSerializaceUlohy(string typ)
    {
        return Query(typ).Where(x => x.Viditelna).OrderBy(x => x.Systemove ? "0" : x.Uzivatel == null ? "1" : "2" + x.Nazev);
    }

    public override void AfterConstruction()
    {
        base.AfterConstruction();
        this.Viditelna = true;
    }

    public bool Default
    {
        get { return Vychozi; }
    }

    public bool IsForSingleUser
    {
        get
        {
            return this.Uzivatel != null;
        }
    }

    [NonPersistent]
    public Serializace SystemovyRodic
    {
        get
        {
            if (Systemove)
            {
                return this;
            }

            return Rodic?.SystemovyRodic;
        }
    }

    public static Expression<Func<Serializace, bool>> OmezeniCacheSerializaci { get; set; }

    static public void Ulozit(bool vTichemRezimu = false)
    {
        if (ProstorNastaveni.IsTrackingChanges == false)
        {
            SupervisorCore.ShowDialogMessage("Serializace se neukládají");
            return;
        }

        if (ProstorNastaveni.Save() == false)
        {
            SupervisorCore.ShowException(ProstorNastaveni.Exception);
        }
        else
        {
            if (!vTichemRezimu)
            {
                SupervisorCore.ShowDialogMessage("Nastavení uloženo");
            }
        }

        CacheXMLDatDisabled = false;
    }

    public Stream DejXMLProExport()
    {
        try
        {
            var el = XML.Decompress().ToXml().Elements().Last();
            return DejXmlSMetadatty(el).ToStream();
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex);

            using (MemoryStream ms = new MemoryStream(XML))
            {
                return DejXmlSMetadatty(ms.ToXml()).ToStream();
            }
        }
    }

    public static bool PouzitXmlCache { get; set; } = true;

    #endregion RegionName=a
}
