/*
 * Sends automatic emails and SMS messages for documents chosen by stored rules, and appends check
 * digits to series numbers. The OdesliAutomatickeEmailySMS method loads the active rules of one
 * channel, groups them by data type and resolves each type once. For every rule it selects
 * matching documents through the rule's Criteria and skips those whose repeat limits are used up.
 * It then either saves one summary message or sends per-document messages in batches through
 * generic methods closed over the resolved type. Errors are collected per rule so that one failing
 * rule does not stop the others, and they are raised together at the end.
 */
using System.Linq.Expressions;
using System.Reflection;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace;

/// <summary>
/// Rule record for one automatic email or SMS: which data type and criteria select documents, who
/// receives the message, which reports form its body and attachment, and how often it may repeat.
/// </summary>
[DataInfo("Automatický email")]
public class AutomatickyEmail(Session session) : DatovyObjekt(session)
{
    public override bool GenerujeGUID => false;

    private string _Nazev;
    [AXBindable("Název")]
    public string Nazev
    {
        get => GetMemberValue(nameof(Nazev), ref _Nazev);
        set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
    }

    /// <summary>
    /// Path evaluated on each document while resolving recipients; when it yields another
    /// DatovyObjekt, that object's default recipient replaces every other recipient source.
    /// </summary>
    private string _ObjektExpression;
    [AXBindable("Objekt expression")]
    public string ObjektExpression
    {
        get => GetMemberValue(nameof(ObjektExpression), ref _ObjektExpression);
        set => SetMemberValue(nameof(ObjektExpression), value, ref _ObjektExpression);
    }

    /// <summary>
    /// When set for an email rule, all matching documents go into one summary message instead of
    /// one message per document. SMS rules ignore this flag.
    /// </summary>
    private bool _SjednotitDataDoJedneDavky;
    [AXBindable(nameof(SjednotitDataDoJedneDavky))]
    public bool SjednotitDataDoJedneDavky
    {
        get => GetMemberValue(nameof(SjednotitDataDoJedneDavky), ref _SjednotitDataDoJedneDavky);
        set => SetMemberValue(nameof(SjednotitDataDoJedneDavky), value, ref _SjednotitDataDoJedneDavky);
    }

    private Serializace _SestavaTelo;
    [AXBindable(nameof(SestavaTelo))]
    public Serializace SestavaTelo
    {
        get => GetMemberValue(nameof(SestavaTelo), ref _SestavaTelo);
        set => SetMemberValue(nameof(SestavaTelo), value, ref _SestavaTelo);
    }

    /// <summary>
    /// Selects the channel: OdesliAutomatickeEmailySMS processes only the rules whose flag equals
    /// its sms argument.
    /// </summary>
    private bool _SMS;
    [AXBindable("SMS")]
    public bool SMS
    {
        get => GetMemberValue(nameof(SMS), ref _SMS);
        set => SetMemberValue(nameof(SMS), value, ref _SMS);
    }

    private Serializace _SestavaPriloha;
    [AXBindable(nameof(SestavaPriloha))]
    public Serializace SestavaPriloha
    {
        get => GetMemberValue(nameof(SestavaPriloha), ref _SestavaPriloha);
        set => SetMemberValue(nameof(SestavaPriloha), value, ref _SestavaPriloha);
    }

    private DataInfo _TypDat;
    [AXBindable("TypDat")]
    public DataInfo TypDat
    {
        get => GetMemberValue(nameof(TypDat), ref _TypDat);
        set => SetMemberValue(nameof(TypDat), value, ref _TypDat);
    }

    private RadaDokladu _Rada;
    [AXBindable("Rada")]
    public RadaDokladu Rada
    {
        get => GetMemberValue(nameof(Rada), ref _Rada);
        set => SetMemberValue(nameof(Rada), value, ref _Rada);
    }

    /// <summary>
    /// Criteria text parsed by CriteriaOperator.Parse and applied to the rule's data type to pick
    /// the documents.
    /// </summary>
    private string _Criteria;
    [AXBindable("Kritéria")]
    [Size(SizeAttribute.Unlimited)]
    public string Criteria
    {
        get => GetMemberValue(nameof(Criteria), ref _Criteria);
        set => SetMemberValue(nameof(Criteria), value, ref _Criteria);
    }

    /// <summary>
    /// Per-document messages evaluate this text as an expression on the document, but the text-only
    /// summary uses it verbatim. When it is blank, the summary with a report takes the subject from
    /// the first loaded document.
    /// </summary>
    private string _Predmet;
    [AXBindable("Předmět")]
    [Size(SizeAttribute.Unlimited)]
    public string Predmet
    {
        get => GetMemberValue(nameof(Predmet), ref _Predmet);
        set => SetMemberValue(nameof(Predmet), value, ref _Predmet);
    }

    private string _Odesilatel;
    [AXBindable("Odesílatel")]
    public string Odesilatel
    {
        get => GetMemberValue(nameof(Odesilatel), ref _Odesilatel);
        set => SetMemberValue(nameof(Odesilatel), value, ref _Odesilatel);
    }

    private string _Prijemci;
    [AXBindable("Příjemci")]
    public string Prijemci
    {
        get => GetMemberValue(nameof(Prijemci), ref _Prijemci);
        set => SetMemberValue(nameof(Prijemci), value, ref _Prijemci);
    }

    /// <summary>
    /// Expression evaluated on each document; a non-blank result takes priority over the fixed
    /// Prijemci list.
    /// </summary>
    private string _PrijemciVyraz;
    [AXBindable("Příjemci výraz")]
    public string PrijemciVyraz
    {
        get => GetMemberValue(nameof(PrijemciVyraz), ref _PrijemciVyraz);
        set => SetMemberValue(nameof(PrijemciVyraz), value, ref _PrijemciVyraz);
    }

    private string _PrijemciKopie;
    [AXBindable("Příjemci kopie")]
    public string PrijemciKopie
    {
        get => GetMemberValue(nameof(PrijemciKopie), ref _PrijemciKopie);
        set => SetMemberValue(nameof(PrijemciKopie), value, ref _PrijemciKopie);
    }

    private string _PrijemciKopieVyraz;
    [AXBindable("Příjemci kopie výraz")]
    public string PrijemciKopieVyraz
    {
        get => GetMemberValue(nameof(PrijemciKopieVyraz), ref _PrijemciKopieVyraz);
        set => SetMemberValue(nameof(PrijemciKopieVyraz), value, ref _PrijemciKopieVyraz);
    }

    private string _PrijemciSkryteKopie;
    [AXBindable("Příjemci skryté kopie")]
    public string PrijemciSkryteKopie
    {
        get => GetMemberValue(nameof(PrijemciSkryteKopie), ref _PrijemciSkryteKopie);
        set => SetMemberValue(nameof(PrijemciSkryteKopie), value, ref _PrijemciSkryteKopie);
    }

    private string _PrijemciSkryteKopieVyraz;
    [AXBindable("Příjemci skryté kopie výraz")]
    public string PrijemciSkryteKopieVyraz
    {
        get => GetMemberValue(nameof(PrijemciSkryteKopieVyraz), ref _PrijemciSkryteKopieVyraz);
        set => SetMemberValue(nameof(PrijemciSkryteKopieVyraz), value, ref _PrijemciSkryteKopieVyraz);
    }

    /// <summary>
    /// Caps how many messages already recorded for a document (or for the summary) still allow
    /// another one; null means no cap.
    /// </summary>
    private int? _MaxPocetOpakovani;
    [AXBindable("Max. počet opakování")]
    public int? MaxPocetOpakovani
    {
        get => GetMemberValue(nameof(MaxPocetOpakovani), ref _MaxPocetOpakovani);
        set => SetMemberValue(nameof(MaxPocetOpakovani), value, ref _MaxPocetOpakovani);
    }

    /// <summary>
    /// Minimum gap, in whole days before today, between the last recorded message and a new one.
    /// </summary>
    private int _IntervalVeDnech;
    [AXBindable("Interval ve dnech")]
    public int IntervalVeDnech
    {
        get => GetMemberValue(nameof(IntervalVeDnech), ref _IntervalVeDnech);
        set => SetMemberValue(nameof(IntervalVeDnech), value, ref _IntervalVeDnech);
    }

    /// <summary>
    /// Resolves the CLR type only for a saved data type record (Oid above zero); otherwise it
    /// yields null.
    /// </summary>
    [NonPersistent]
    public Type TypDataInfo => TypDat?.Oid > 0 ? SupervisorKlasikCore.DejTypDat(TypDat.Oid) : null;

    private DateTime _Zacatek;

    [AXBindable("Začátek")]
    public DateTime Zacatek
    {
        get => GetMemberValue(nameof(Zacatek), ref _Zacatek);
        set => SetMemberValue(nameof(Zacatek), value, ref _Zacatek);
    }

    /// <summary>
    /// A null end date means the rule has no end; otherwise it stays active through that day.
    /// </summary>
    private DateTime? _Konec;

    [AXBindable("Konec")]
    public DateTime? Konec
    {
        get => GetMemberValue(nameof(Konec), ref _Konec);
        set => SetMemberValue(nameof(Konec), value, ref _Konec);
    }

    private bool _NeAktivni;

    [AXBindable("Neaktivní")]
    public bool NeAktivni
    {
        get => GetMemberValue(nameof(NeAktivni), ref _NeAktivni);
        set => SetMemberValue(nameof(NeAktivni), value, ref _NeAktivni);
    }

    [Association("AutomatickyEmail-Prilohy")]
    [AXBindable("Přílohy")]
    public XPCollection<PrilohaAutomatickehoEmailu> Prilohy => GetCollection<PrilohaAutomatickehoEmailu>(nameof(Prilohy));

    /// <summary>
    /// Provede přepočet kontrolních čísel sérií.
    /// </summary>
    [GodFunction]
    public static void Ases()
    {
        using Session session = SupervisorCore.GetSession();
        // Only the Oid and number of each series are projected. Digits at even zero-based indexes
        // (first, third, …) are summed into a and the others into b, and Convert.ToInt32 throws on
        // any non-digit character.
        var serie = session.Query<Serie>().Select(x => new {x.Oid, x.Cislo});
        foreach (var s in serie)
        {
            int a = 0;
            int b = 0;
            for (int i = 0; i < s.Cislo.Length; i++)
                if ((i + 1) % 2 == 0)
                    b += Convert.ToInt32(s.Cislo[i].ToString());
                else
                    a += Convert.ToInt32(s.Cislo[i].ToString());

            // Example for number 123: a = 1 + 3 = 4, b = 2, c = (3·4 + 2) % 10 = 4, d = 10 − 4 =
            // 6, so the stored number becomes 1236. When c is 0, d stays 0 rather than becoming
            // 10.
            int c = (3 * a + b) % 10;
            int d = c == 0 ? 0 : 10 - c;

            // Appends d to the stored number through SQL, bypassing the object layer, so the
            // loaded objects are not changed.
            session.ExecuteNonQuery($"update serie set cislo = cislo + '{d}' where oid = {s.Oid}");
        }
    }

    [GodFunction]
    public static Task OdesliAutomatickeEmaily() => OdesliAutomatickeEmailySMS(false);

    [GodFunction]
    public static Task OdesliAutomatickeSMS() => OdesliAutomatickeEmailySMS(true);

    /// <summary>
    /// Both channels run concurrently, each opening its own session inside
    /// OdesliAutomatickeEmailySMS.
    /// </summary>
    [GodFunction]
    public static Task VytvorAutomatickeAktivity() => Task.WhenAll(OdesliAutomatickeEmailySMS(false), OdesliAutomatickeEmailySMS(true));

    public static async Task OdesliAutomatickeEmailySMS(bool sms)
    {
        using Session session = SupervisorCore.GetSession(900);
        List<Exception> chyby = [];
        try
        {
            // Active rules are those of the requested channel that are not flagged inactive and
            // whose end date is null or not before today. Grouping by data type lets each type be
            // resolved and checked only once.
            IGrouping<int, AutomatickyEmail>[] jednotliveSkupiny = await session.Query<AutomatickyEmail>()
                .Where(x => x.SMS == sms && x.NeAktivni != true && (x.Konec == default || x.Konec >= DateTime.Today))
                .GroupBy(x => x.TypDat.Oid).ToArrayAsync();
            foreach (IGrouping<int, AutomatickyEmail> skupinaEmailu in jednotliveSkupiny)
            {
                Type typ;
                try
                {
                    // The check that the type derives from DatovyObjekt must come before any
                    // generic method is closed over it, because the generic methods require T :
                    // DatovyObjekt and MakeGenericMethod would otherwise fail.
                    typ = SupervisorKlasikCore.DejTypDat(skupinaEmailu.Key);
                    if (!typeof(DatovyObjekt).IsAssignableFrom(typ))
                        throw new InvalidOperationException("Typ dat '" + typ.FullName + "' automatického emailu není datový objekt.");
                }
                catch (Exception ex)
                {
                    // A type that cannot be resolved fails every rule in its group; each rule gets
                    // its own error entry and the group is skipped.
                    foreach (AutomatickyEmail automatickyEmail in skupinaEmailu)
                        ZpracujChybuAutomatickehoEmailu(automatickyEmail, sms, ex, chyby);
                    continue;
                }

                foreach (AutomatickyEmail automatickyEmail in skupinaEmailu)
                {
                    try
                    {
                        // The text-only summary runs only for email rules without a body report.
                        // Every other unified email rule falls through to the GUID selection and the
                        // report-based summary. SMS rules are always handled per document.
                        if (automatickyEmail.SjednotitDataDoJedneDavky && automatickyEmail.SestavaTelo == null && !sms) // pro texty aktivity se zatím nepřipravuje souhrnný email podle sestavy
                        {
                            // Takes each document's ThisString as one line of the summary. When no
                            // document matches, nothing is saved, so the repeat counters stay
                            // unchanged.
                            string[] texty = DejTextyDokladu(session, typ, automatickyEmail.Criteria);
                            if (texty.Any() && await LzeVytvoritSouhrnnouZpravu(session, automatickyEmail))
                                VytvorSouhrnnouZpravuBezSestavy(texty, automatickyEmail);
                            continue;
                        }

                        // From here on documents are identified by the GUID value of their GUID
                        // object; loading then happens inside each message's own data space.
                        Guid[] guidy = DejGuidyDokladu(session, typ, automatickyEmail.Criteria);
                        if (!guidy.Any())
                            continue;

                        // Reached by unified email rules that have a body report; the summary is
                        // built from that report through a delegate closed over the data type.
                        if (automatickyEmail.SjednotitDataDoJedneDavky && !sms)
                        {
                            if (await LzeVytvoritSouhrnnouZpravu(session, automatickyEmail))
                                DejVytvoreniSouhrnneZpravySReportem(typ)(guidy, automatickyEmail);
                            continue;
                        }

                        // For this rule, maps each document GUID to the date of the latest linked
                        // activity and the number of such activities. Summary messages have no
                        // linked document, so they are left out here.
                        Dictionary<Guid, (DateTime PosledniDatum, int Pocet)> souhrnyAutomatickychAktivit = await session.Query<Aktivita>()
                            .Where(x => x.Automat.Oid == automatickyEmail.Oid && x.DataAutomatickehoEmailu != null)
                            .GroupBy(x => x.DataAutomatickehoEmailu.GUID)
                            .Select(x => new
                            {
                                x.Key,
                                PosledniDatum = x.Max(y => y.Datum),
                                Pocet = x.Count()
                            }).ToDictionaryAsync(x => x.Key, x => (x.PosledniDatum, x.Pocet));
                        // The delegate is created once per rule and reused for every batch.
                        Func<Guid[], AutomatickyEmail, bool, List<Exception>> vytvorJednotlive = DejVytvoreniJednotlivychZprav(typ);
                        List<Guid> davkaGuidu = [];
                        List<Exception> chybyDavek = [];
                        foreach (Guid guid in guidy)
                        {
                            // A document with no earlier activity for this rule is always queued;
                            // otherwise the interval and the cap decide.
                            if (!souhrnyAutomatickychAktivit.TryGetValue(guid, out (DateTime PosledniDatum, int Pocet) souhrn) || LzeZpravuOpakovat(souhrn.PosledniDatum, souhrn.Pocet, automatickyEmail))
                                davkaGuidu.Add(guid);

                            // A batch is flushed once it holds 101 GUIDs. Example: 250 eligible
                            // documents give batches of 101, 101 and 48.
                            if (davkaGuidu.Count <= 100)
                                continue;
                            chybyDavek.AddRange(vytvorJednotlive(davkaGuidu.ToArray(), automatickyEmail, sms));
                            davkaGuidu.Clear();
                        }

                        if (davkaGuidu.Any())
                            chybyDavek.AddRange(vytvorJednotlive(davkaGuidu.ToArray(), automatickyEmail, sms));
                        // Per-document failures from all batches are raised together as one
                        // AggregateException, which the catch below records as a single error of
                        // this rule.
                        if (chybyDavek.Any())
                            throw new AggregateException($"Nepodařilo se vygenerovat zprávu pro {chybyDavek.Count} dokladů.", chybyDavek);
                    }
                    catch (Exception ex)
                    {
                        ZpracujChybuAutomatickehoEmailu(automatickyEmail, sms, ex, chyby);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Reached only by failures outside the per-rule handling, such as the rule query
            // itself. The failure is logged, shown and rethrown, so any errors already collected
            // are not raised.
            Exception skutecnaVyjimka = DejSkutecnouVyjimku(e);
            InvalidOperationException vyjimka = new($"Automatické {(sms ? "SMS" : "emaily")} se nepodařilo zpracovat: {skutecnaVyjimka.Message}", skutecnaVyjimka);
            SupervisorCore.LogException(vyjimka, LogSeverityEnum.Error);
            SupervisorCore.ShowDialogMessage(vyjimka.Message);
            throw vyjimka;
        }

        // Raised only after every rule has been processed.
        if (chyby.Any())
            throw new AggregateException($"Nepodařilo se vygenerovat {chyby.Count} automatických {(sms ? "SMS" : "emailů")}.", chyby);
    }

    /// <summary>
    /// Checks whether a summary message may be created. It counts only this rule's activities
    /// without a linked document, which are the ones VytvorSouhrnnouZpravu saves. With no such
    /// activity the first summary is always allowed.
    /// </summary>
    private static async Task<bool> LzeVytvoritSouhrnnouZpravu(Session session, AutomatickyEmail automatickyEmail)
    {
        Dictionary<int, (DateTime PosledniDatum, int Pocet)> skupiny = await session.Query<Aktivita>()
            .Where(x => x.Automat.Oid == automatickyEmail.Oid && x.DataAutomatickehoEmailu == null)
            .GroupBy(x => x.Automat.Oid).ToDictionaryAsync(x => x.Key,
            x => (
                PosledniDatum: x.Max(y => y.Datum),
                Pocet: x.Count()
            ));

        return !skupiny.TryGetValue(automatickyEmail.Oid, out (DateTime PosledniDatum, int Pocet) zprava) ||
               LzeZpravuOpakovat(zprava.PosledniDatum, zprava.Pocet, automatickyEmail);
    }

    /// <summary>
    /// Example with IntervalVeDnech 7 and MaxPocetOpakovani 3: a message last sent eight days ago
    /// with count 2 passes, but count 3 fails. A message sent on the day seven days before today
    /// fails, because its time is not earlier than that day's midnight. With interval 0 the limit
    /// is at most one message per day.
    /// </summary>
    private static bool LzeZpravuOpakovat(DateTime posledniDatum, int pocet, AutomatickyEmail automatickyEmail)
    {
        return posledniDatum < DateTime.Today.AddDays(-automatickyEmail.IntervalVeDnech) &&
               (!automatickyEmail.MaxPocetOpakovani.HasValue ||
                pocet < automatickyEmail.MaxPocetOpakovani.Value);
    }

    /// <summary>
    /// Unwraps the exception, builds a message naming the rule by name and OID, and adds it to the
    /// shared list. It also logs the message and shows it in a dialog.
    /// </summary>
    private static void ZpracujChybuAutomatickehoEmailu(AutomatickyEmail automatickyEmail, bool sms, Exception ex, ICollection<Exception> chyby)
    {
        Exception skutecnaVyjimka = DejSkutecnouVyjimku(ex);
        string popisChyby = DejPopisChyby(skutecnaVyjimka);
        InvalidOperationException novaVyjimka = new($"Automatický {(sms ? "SMS" : "email")} '{automatickyEmail?.Nazev}' (OID {automatickyEmail?.Oid}) se nepodařilo vygenerovat: {popisChyby}", skutecnaVyjimka);
        chyby.Add(novaVyjimka);
        SupervisorCore.LogException(novaVyjimka, LogSeverityEnum.Error);
        SupervisorCore.ShowDialogMessage(novaVyjimka.Message);
    }

    /// <summary>
    /// First strips TargetInvocationException layers. An AggregateException is flattened, and one
    /// with a single inner exception recurses into it. One with several inner exceptions stays an
    /// aggregate, so DejPopisChyby can list all their messages.
    /// </summary>
    private static Exception DejSkutecnouVyjimku(Exception ex)
    {
        while (ex is TargetInvocationException {InnerException: not null} targetException)
            ex = targetException.InnerException;
        if (ex is AggregateException aggregateException)
        {
            aggregateException = aggregateException.Flatten();
            if (aggregateException.InnerExceptions.Count == 1)
                return DejSkutecnouVyjimku(aggregateException.InnerExceptions[0]);
        }

        return ex.GetBaseException();
    }

    /// <summary>
    /// Joins the distinct unwrapped messages of an aggregate with " | ". Any other exception just
    /// gives its own message.
    /// </summary>
    private static string DejPopisChyby(Exception ex)
    {
        if (ex is not AggregateException aggregateException)
            return ex.Message;

        return string.Join(" | ", aggregateException.Flatten().InnerExceptions
            .Select(DejSkutecnouVyjimku)
            .Select(x => x.Message)
            .Distinct());
    }

    public override string ToString() => Nazev;

    /// <summary>
    /// Reads the GUID value through the GUID reference of each document of the type.
    /// </summary>
    private static Guid[] DejGuidyDokladu(Session session, Type typDat, string criteria) => DejHodnotyDokladu<Guid>(session, typDat, criteria, $"{nameof(GUID)}.{nameof(GUID.GUID)}");

    private static string[] DejTextyDokladu(Session session, Type typDat, string criteria) => DejHodnotyDokladu<string>(session, typDat, criteria, nameof(DatovyObjekt.ThisString));

    /// <summary>
    /// Selects one property for every object of the type that matches the parsed criteria, then
    /// casts the first column of each row to THodnota.
    /// </summary>
    private static THodnota[] DejHodnotyDokladu<THodnota>(Session session, Type typDat, string criteria, string vlastnost)
    {
        CriteriaOperatorCollection vlastnosti = [CriteriaOperator.Parse(vlastnost)];
        return session.SelectData(session.GetClassInfo(typDat), vlastnosti, CriteriaOperator.Parse(criteria), false,
            0, null).Select(x => (THodnota)x[0]).ToArray();
    }

    /// <summary>
    /// Finds a private static generic method of this class by name and closes it over the data
    /// type. It throws MissingMethodException when the name is not found.
    /// </summary>
    private static TDelegate DejGenerickouMetodu<TDelegate>(string nazevMetody, Type typDat) where TDelegate : Delegate
        => (TDelegate)(typeof(AutomatickyEmail).GetMethod(nazevMetody, BindingFlags.Static | BindingFlags.NonPublic) ?? throw new MissingMethodException(typeof(AutomatickyEmail).FullName, nazevMetody))
            .MakeGenericMethod(typDat).CreateDelegate(typeof(TDelegate));

    internal static Action<Guid[], AutomatickyEmail> DejVytvoreniSouhrnneZpravySReportem(Type typDat) => DejGenerickouMetodu<Action<Guid[], AutomatickyEmail>>(nameof(VytvorSouhrnnouZpravuZDat), typDat);

    internal static Func<Guid[], AutomatickyEmail, bool, List<Exception>> DejVytvoreniJednotlivychZprav(Type typDat) => DejGenerickouMetodu<Func<Guid[], AutomatickyEmail, bool, List<Exception>>>(nameof(VytvorJednotliveZpravy), typDat);

    /// <summary>
    /// The plain-text body starts with the subject, the current time and the line count, followed
    /// by a blank line and one text per line.
    /// </summary>
    private static void VytvorSouhrnnouZpravuBezSestavy(string[] texty, AutomatickyEmail automatickyEmail) => VytvorSouhrnnouZpravu(automatickyEmail,
        _ => new EmailovyObsah(automatickyEmail.Predmet, $"{automatickyEmail.Predmet} - {DateTime.Now:g} vygenerováno {texty.Length} řádků." + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, texty), false));

    private static void VytvorSouhrnnouZpravuZDat<T>(Guid[] guidy, AutomatickyEmail automatickyEmail) where T : DatovyObjekt => VytvorSouhrnnouZpravu(automatickyEmail, prostor =>
    {
        List<T> data = [];
        // GUIDs are queried in chunks of 1000 to limit the size of each Contains list sent to the
        // database.
        foreach (IEnumerable<Guid> davkaGuidu in guidy.EnumerateInBatches(1000))
            data.AddRange(prostor.Session.Query<T>().Where(x => davkaGuidu.Contains(x.GUID.GUID)).ToArray());
        T? doklad = data.FirstOrDefault();
        string predmet = string.IsNullOrWhiteSpace(automatickyEmail.Predmet) ? doklad?.DejPredmetEmailu() : automatickyEmail.Predmet;
        // With a body report, the body is the HTML export of all loaded documents; otherwise it is
        // the first document's own email body, whose HTML flag is copied.
        if (automatickyEmail.SestavaTelo != null)
            return new EmailovyObsah(predmet, AplikaceHelperCore.Implementace.VyexportujTeloEmailuDoHtml(data.ToArray(), automatickyEmail.SestavaTelo.Nazev), true);
        return new EmailovyObsah(predmet, doklad?.DejTeloEmailu(), doklad?.JeTeloEmailuHtml() == true);
    });

    /// <summary>
    /// Builds and saves one summary message in a fresh data space. The content is produced inside
    /// that space so documents load into its session. No document is linked, which is what
    /// LzeVytvoritSouhrnnouZpravu counts.
    /// </summary>
    private static void VytvorSouhrnnouZpravu(AutomatickyEmail automatickyEmail, Func<DatovyProstor<EmailovaZprava>, EmailovyObsah> sestavObsah)
    {
        using DatovyProstor<EmailovaZprava> prostor = new(null);
        EmailovyObsah obsah = sestavObsah(prostor);
        EmailovaZprava zprava = new(prostor)
        {
            Odesilatel = automatickyEmail.Odesilatel,
            Prijemci = automatickyEmail.Prijemci,
            PrijemciKopie = automatickyEmail.PrijemciKopie,
            PrijemciSkryteKopie = automatickyEmail.PrijemciSkryteKopie,
            Nazev = obsah.Predmet,
            ZobrazovatVKalendari = false,
            Priorita = Aktivita.PrioritaEnum.Nizká,
            OdeslatPresSMTPBranu = true,
            Datum = DateTime.Now,
            DatumOd = DateTime.Now,
            Telo = obsah.Telo,
            TeloJeHtml = obsah.TeloJeHtml,
            Automat = automatickyEmail.GetDataObject(prostor) as AutomatickyEmail
        };
        if (prostor.Save())
            return;
        throw new InvalidOperationException($"Nepodařilo se uložit aktivitu automatického emailu '{automatickyEmail.Nazev}'.", prostor.Exception);
    }

    /// <summary>
    /// Handles one batch in one data space that is saved once at the end. Missing documents and
    /// invalid recipients are returned as errors while the rest continue, but a failed save throws
    /// and the errors of that batch are not returned.
    /// </summary>
    private static List<Exception> VytvorJednotliveZpravy<T>(Guid[] guidy, AutomatickyEmail automatickyEmail, bool sms) where T : DatovyObjekt
    {
        List<Exception> chyby = [];
        using DatovyProstor<EmailovaZprava> prostor = new(null);
        AutomatickyEmail zpracovavanyEmail = automatickyEmail.GetDataObject(prostor) as AutomatickyEmail;

        foreach (Guid guid in guidy)
        {
            // Each document is queried singly by GUID, because it may have been deleted since the
            // GUIDs were selected.
            T? doklad = prostor.Session.Query<T>().FirstOrDefault(x => x.GUID.GUID == guid);
            if (doklad == null)
            {
                chyby.Add(new InvalidOperationException($"Doklad s GUID {guid} vybraný automatickým {(sms ? "SMS" : "emailem")} nebyl nalezen v databázi."));
                continue;
            }

            if (sms)
            {
                // SMS messages skip the email recipient check. Passing the document's GUID object
                // on appears to be what links the activity to the document for the repeat check.
                DatovyObjekt.OdesliSms(doklad, automatickyEmail.SestavaTelo?.Nazev, zpracovavanyEmail, doklad.GUID);
                continue;
            }

            string prijemce = DejPrijemceAutomatickehoEmailu(doklad, zpracovavanyEmail);
            if (!JePlatnyPrijemceEmailu(prijemce))
            {
                chyby.Add(new InvalidOperationException($"{DejOznaceniDokladu(doklad)}, příjemce '{(string.IsNullOrWhiteSpace(prijemce) ? "<prázdný>" : prijemce)}': Příjemce emailové zprávy nemá platnou emailovou adresu."));
                continue;
            }

            // A null subject delegate leaves the subject to OdesliEmail; otherwise the subject
            // text is evaluated against each document.
            DatovyObjekt.OdesliEmail(doklad, automatickyEmail.SestavaTelo?.Nazev, automatickyEmail.SestavaPriloha?.Nazev,
                string.IsNullOrWhiteSpace(automatickyEmail.Predmet) ? null : x =>
                    x.Evaluate(automatickyEmail.Predmet)?.ToString(), null, null, null, zpracovavanyEmail, doklad.GUID);
        }

        // Saving once per batch means a failed save loses the whole batch of activities, not just
        // one document.
        if (!prostor.Save())
            throw new InvalidOperationException($"Nepodařilo se uložit aktivity automatického {(sms ? "SMS" : "emailu")} '{automatickyEmail.Nazev}'.", prostor.Exception);

        return chyby;
    }

    /// <summary>
    /// Recipient order: the expression result first, then the fixed list, then the document's
    /// default recipient. A non-null ObjektExpression object overrides all three.
    /// </summary>
    private static string DejPrijemceAutomatickehoEmailu<T>(T data, AutomatickyEmail automatickyEmail) where T : DatovyObjekt
    {
        string prijemce = null;
        if (!string.IsNullOrWhiteSpace(automatickyEmail?.PrijemciVyraz))
            prijemce = data.Evaluate(automatickyEmail.PrijemciVyraz)?.ToString();

        if (string.IsNullOrWhiteSpace(prijemce))
            prijemce = string.IsNullOrWhiteSpace(automatickyEmail?.Prijemci) ? data.DejPrijemceEmailu() : automatickyEmail.Prijemci;

        if (!string.IsNullOrWhiteSpace(automatickyEmail?.ObjektExpression) && data.GetValue(automatickyEmail.ObjektExpression) is DatovyObjekt objekt)
            prijemce = objekt.DejPrijemceEmailu();

        return prijemce;
    }

    /// <summary>
    /// Commas are treated as semicolons, and every trimmed part must be a valid address. For
    /// example, a list of one good address and the word "none" is rejected.
    /// </summary>
    private static bool JePlatnyPrijemceEmailu(string prijemce) => !string.IsNullOrWhiteSpace(prijemce) && prijemce.Replace(",", ";").Split(';').Select(x => x.Trim()).All(x => x.IsValidEmailAddress());

    /// <summary>
    /// Builds a document label of the localized type name plus "č." and the number when the
    /// document has one, or its ToString otherwise, followed by its OID.
    /// </summary>
    private static string DejOznaceniDokladu(DatovyObjekt data)
    {
        string typ = data.GetType().GetLocalName();
        string cislo = data is IBlokovaneCislo blokovaneCislo ? blokovaneCislo.Cislo.ToString() : null;
        string oznaceni = string.IsNullOrWhiteSpace(cislo) ? data.ToString() : $"č. {cislo}";
        return $"{typ} {oznaceni} (OID {data.Oid})";
    }
}
