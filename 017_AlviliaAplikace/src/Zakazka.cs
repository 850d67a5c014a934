/*
 * Persists an order-like business record through XPO. It holds codes, customer and contact data, a
 * parent/child hierarchy, and planned versus actual hours and amounts, most of which are computed
 * by PersistentAlias criteria rather than stored. A static part moves task data between local
 * Zapujcka and GsmTask records and the remote service wrapped by GSMTasksAPI. GsmTaskSync pushes
 * unsynced local tasks out as client, order and task records, while GsmWebhookAsync,
 * GsmStatusUpdateAsync, GsmCorrectionDataAsync and GsmCorrectionSignaturesAsync pull state,
 * signatures and missing records back. Those GSM routines each open their own DatovyProstor, save
 * once near the end, and catch and log exceptions instead of rethrowing them.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

    /// <summary>
    /// Scalar members are read and written by name through GetMemberValue and SetMemberValue, and
    /// derived figures come from PersistentAlias expressions evaluated by AXEvaluateAlias or
    /// AXEvaluateAliasCached. The same expression therefore serves both in-memory reads and
    /// database criteria. Instance queries and new child objects use the Session given to the
    /// constructor.
    /// </summary>
    [DataInfo("Zakázka")]
    public class Zakazka : BlokovaneCisloDokladuBase
    {
        /// <summary>
        /// These report codes are used for printing and for file naming. ZalozTaskAsync also looks
        /// for the two marker codes inside a remote task's ExternalId and strips them out to
        /// recover the Zapujcka Oid, so "dropoff42" yields 42.
        /// </summary>
        private const string _NABIDKA_SMLOUVA_SESTAVA_KOD = "pronajem";
        private const string _PREDAVACI_PROTOKOL_SESTAVA_KOD = "dropoff";
        private const string _STAHOVAK_SESTAVA_KOD = "pickup";

        /// <summary>
        /// ProvozovnaAdresa and ProvozovnaAdresa2 share this backing field. ProvozovnaAdresa passes
        /// it by reference to GetMemberValue and SetMemberValue, and the ProvozovnaAdresa2 getter
        /// returns whatever has been stored there.
        /// </summary>
        private PostovniAdresa _ProvozovnaAdresa;

        public Zakazka(DevExpress.Xpo.Session session) : base(session)
        {
        }

        /// <summary>
        /// This is a free-join alias. It takes ServisniZakazka rows whose Oid equals this record's
        /// Oid and returns their highest SystemovyStav. It therefore has a value only when this
        /// same record also exists as a ServisniZakazka, and is null otherwise.
        /// </summary>
        [Torravio.Framework.AXBindable("Stav servisu")]
        [DevExpress.Xpo.PersistentAlias("[<ServisniZakazka>][Oid=^.Oid].Max(SystemovyStav)")]
        public SystemovyStavServisniZakazkyEnum? StavServisniZakazkyIfExists
        {
            get { return AXEvaluateAliasCached<SystemovyStavServisniZakazkyEnum?>(nameof(StavServisniZakazkyIfExists)); }
        }








        /// <summary>
        /// Podpis.OsobaThisString is preferred, and Podpis.Jmeno is used only when that string is
        /// null. An empty but non-null OsobaThisString still wins over Jmeno.
        /// </summary>
        [Torravio.Framework.AXBindable("Jméno podepisujícího")]
        [DevExpress.Xpo.PersistentAlias("iif(Podpis.OsobaThisString is null, Podpis.Jmeno, Podpis.OsobaThisString)")]
        public string JmenoPodepisujiciho => AXEvaluateAliasCached<string>(nameof(JmenoPodepisujiciho));

        /// <summary>
        /// Uses the same free-join pattern as StavServisniZakazkyIfExists, but against Zapujcka. A
        /// value exists only when this record is also a Zapujcka; with no match the result is null.
        /// </summary>
        [Torravio.Framework.AXBindable("Stav zapujcky")]
        [DevExpress.Xpo.PersistentAlias("[<Zapujcka>][Oid=^.Oid].Max(StavZapujcky)")]
        public Torravio.Framework.StavZapujckyEnum? StavZapujckyIfExists
        {
            get { return AXEvaluateAliasCached<Torravio.Framework.StavZapujckyEnum?>(nameof(StavZapujckyIfExists)); }
        }

        [Torravio.Framework.AXBindable("Plán")]
        [DevExpress.Xpo.Association("Zakazka-Plan")]
        public DevExpress.Xpo.XPCollection<ZakazkaPlan> Plan { get { return GetCollection<ZakazkaPlan>(nameof(Plan)); } }

        [Torravio.Framework.AXBindable("Plán")]
        [DevExpress.Xpo.Association("Zakazka-PlanNakladVynos")]
        public DevExpress.Xpo.XPCollection<ZakazkaPlanNakladVynos> PlanNakladVynos { get { return GetCollection<ZakazkaPlanNakladVynos>(nameof(PlanNakladVynos)); } }

        [Torravio.Framework.AXBindable("Plánovaný HV")]

        public decimal? PlanovanyHV { get { return GetMemberValue<decimal?>("PlanovanyHV"); } set { SetMemberValue(value, "PlanovanyHV"); } }

        [Torravio.Framework.AXBindable("Očekávaný HV")]

        public decimal? OcekavanyHV { get { return GetMemberValue<decimal?>("OcekavanyHV"); } set { SetMemberValue(value, "OcekavanyHV"); } }

        [Torravio.Framework.AXBindable("Skutečný HV")]

        public decimal? SkutecnyHV { get { return GetMemberValue<decimal?>("SkutecnyHV"); } set { SetMemberValue(value, "SkutecnyHV"); } }

        /// <summary>
        /// Returns the lowest Prubeh among Plan rows that have an AktivniUkol. Rows without one are
        /// ignored, and with no such row the result is null. For example, active rows at 30 and 80
        /// give 30.
        /// </summary>
        [Torravio.Framework.AXBindable("Zakázka")]

        [DevExpress.Xpo.PersistentAlias("Plan[AktivniUkol is not null].min(Prubeh)")]
        public int? Prubeh => AXEvaluateAliasCached<int?>(nameof(Prubeh));

        [Torravio.Framework.AXBindable("Učetnictví")]
        [DevExpress.Xpo.Association("Zakazka-Uctovani")]
        public DevExpress.Xpo.XPCollection<UcetniZapis> Uctovani { get { return GetCollection<UcetniZapis>(nameof(Uctovani)); } }

        [Torravio.Framework.AXBindable("Nabidka")]
        [NeKopirovat]
        public Nabidka Nabidka
        {
            get { return GetMemberValue<Nabidka>(nameof(Nabidka)); }
            set { SetMemberValue(value, nameof(Nabidka)); }
        }


        #region Metody

        /// <summary>
        /// The base creates the member first. Then, for ProvozovnaAdresa only, a fresh
        /// PostovniAdresa bound to this object's Session is assigned, so the address lives in the
        /// same session as the record. Other member names are left entirely to the base.
        /// </summary>
        public override void CreateMember(string propertyName)
        {
            base.CreateMember(propertyName);

            if (propertyName == nameof(ProvozovnaAdresa))
            {
                ProvozovnaAdresa = new PostovniAdresa(Session);
            }
        }

        /// <summary>
        /// The recipient is always the KontaktniEmail stored on this record. There is no fallback
        /// to Odberatel or to the representative's email, so a null contact email is returned as
        /// null.
        /// </summary>
        public override string DejPrijemceEmailu()
        {
            return KontaktniEmail;
        }

        /// <summary>
        /// Builds the value list used for keywords. A basic set is always included and extra fields
        /// are added when detailni is true; the result is then merged with the base class's list.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // Null entries stay in the list. Referenced objects such as Odberatel go in as
            // objects, not as their text.
            var objekty = new List<object> { Odberatel, Kod, Cislo, Nazev, HS_Obj, KontaktniTelefon, KontaktniEmail, JmenoZastupceOdberatele, NazevOdberatele };

            if (detailni)
            {
                // Popis may hold HTML markup, so it is converted to plain text first; a null Popis
                // stays null and is not passed to the converter. KontaktniTelefon and
                // KontaktniEmail repeat values from the basic set, and the Union below removes the
                // duplicates.
                objekty.AddRange([Vyrizuje, ProvozovnaAdresa, ZodpovednaOsoba, Stav, Popis == null ? null : AplikaceHelperCore.ConvertHTMLString2PlainString(Popis), Text1, Text2, Text3, KontaktniTelefon, KontaktniEmail]);
            }

            // Union keeps the base list's items first and drops duplicates by Equals. A value
            // present in both lists, or twice in objekty, therefore appears once in the resulting
            // list.
            return [.. base.DejObjektyKlicovychSlov(detailni).Union(objekty)];
        }



        /// <summary>
        /// True when the calendar date of DatumZahajeniPlan equals today's date; the time of day is
        /// ignored.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("GetDate(DatumZahajeniPlan) = Today()")]
        public bool JeDneska => AXEvaluateAlias<bool>();

        /// <summary>
        /// Určuje, zda objekt používá práva na uživatele
        /// </summary>
        public override bool PouzivaPravaNaUzivatele => true;

        public override string DejObrazekTypu()
        {
            return "Project";
        }

        #endregion

        #region Vlastnosti


        /// <summary>
        /// This is the main display value and an indexed column. GenerujKodZakazky and
        /// GenerujKodZakazky2 derive new codes by scanning existing Kod values that have the same
        /// prefix and length.
        /// </summary>
        [Torravio.Framework.AXBindable("Kód")]
        [Torravio.Framework.MainDisplay]
        [DevExpress.Xpo.Indexed()]
        [NeKopirovat()]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod)); }
            set { SetMemberValue(value, nameof(Kod)); }
        }



        /// <summary>
        /// Walks the Parent links up to the root and returns the root's Kod; a record without
        /// Parent returns its own Kod. In a chain A &gt; B &gt; C, all three records return A's
        /// code.
        /// </summary>
        [Torravio.Framework.AXBindable("Top kód")]
        public string TopParentKod
        {
            get
            {
                if (Parent != null) return Parent.TopParentKod;
                else return Kod;
            }
        }

        [Torravio.Framework.AXBindable("Posílat automatické emaily")]
        public bool PosilatAutomatickeEmaily
        {
            get { return GetMemberValue<bool>(nameof(PosilatAutomatickeEmaily)); }
            set { SetMemberValue(value, nameof(PosilatAutomatickeEmaily)); }
        }

        [Torravio.Framework.AXBindable("AnoNe1")]
        [NeKopirovat()]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>(nameof(AnoNe1)); }
            set { SetMemberValue(value, nameof(AnoNe1)); }
        }

        [Torravio.Framework.AXBindable("AnoNe2")]
        [NeKopirovat()]
        public bool AnoNe2
        {
            get { return GetMemberValue<bool>(nameof(AnoNe2)); }
            set { SetMemberValue(value, nameof(AnoNe2)); }
        }

        [Torravio.Framework.AXBindable("AnoNe3")]
        [NeKopirovat()]
        public bool AnoNe3
        {
            get { return GetMemberValue<bool>(nameof(AnoNe3)); }
            set { SetMemberValue(value, nameof(AnoNe3)); }
        }

        [Torravio.Framework.AXBindable("AnoNe4")]
        [NeKopirovat()]
        public bool AnoNe4
        {
            get { return GetMemberValue<bool>(nameof(AnoNe4)); }
            set { SetMemberValue(value, nameof(AnoNe4)); }
        }
        /// <summary>
        /// Returns Prefix plus the next free number of width PocetCisel. It reads every existing
        /// Kod of exactly that total length that starts with Prefix and takes the highest numeric
        /// suffix. For example, Prefix ZAK, PocetCisel 4 and existing codes ZAK0007 and ZAK0012
        /// give ZAK0013; with no match the result is ZAK0001.
        /// </summary>
        public virtual string GenerujKodZakazky(string Prefix, int PocetCisel)
        {

            int pocetZnakuPrefix = Prefix.Length;
            int max = 0;
            // The length filter keeps Substring within range, and it also excludes codes whose
            // suffix has a different width. So ZAK12 is not seen when PocetCisel is 4.
            foreach (string item in Session.Query<Zakazka>().Where(x => x.Kod.Length == (PocetCisel + pocetZnakuPrefix) && x.Kod.Length >= pocetZnakuPrefix && x.Kod.Substring(0, pocetZnakuPrefix) == Prefix).Select(x => x.Kod))
            {
                // A suffix that is not a whole number makes Convert.ToInt32 throw a
                // FormatException, which is not caught here. Every matching Kod must therefore end
                // in digits.
                int ii = System.Convert.ToInt32(item.Substring(pocetZnakuPrefix, PocetCisel));

                if (ii > max)
                {
                    max = ii;
                }
            }
            // PadLeft only adds zeros and never shortens. When max is already the largest value of
            // the width, such as 9999 for width 4, the new suffix is 10000 and the code is one
            // character longer than those the query matches.
            string cis = (max + 1).ToString().PadLeft(PocetCisel, '0');


            return Prefix + cis;
        }


        /// <summary>
        /// For valid input this gives the same result as GenerujKodZakazky. The difference is that
        /// it asks the database only for the greatest matching Kod instead of scanning all of them.
        /// It returns an empty string for a blank prefix or when anything throws.
        /// </summary>
        public virtual string GenerujKodZakazky2(string prefix, int cisloDelka)
        {
            int prefixDelka;
            string cislo = "";
            try
            {
                // A null, empty or whitespace prefix skips the lookup and leaves cislo empty.
                if (!string.IsNullOrWhiteSpace(prefix) && prefix.Length > 0)
                {
                    prefixDelka = prefix.Length;
                    int max = 0;
                    // Descending text order finds the highest number because every candidate has
                    // the same length and the same prefix. For digit-only suffixes, text order
                    // then equals numeric order, so ZAK0012 sorts after ZAK0009.
                    var posledniKod = this.Session.Query<Zakazka>().Where(x => x.Kod.Substring(0, prefixDelka) == prefix && x.Kod.Length == prefixDelka + cisloDelka).OrderByDescending(x => x.Kod).FirstOrDefault()?.Kod;
                    if (posledniKod != null)
                    {
                        max = System.Convert.ToInt32(posledniKod.Substring(prefixDelka, cisloDelka));
                    }
                    // max stays 0 when no code matched, so the first generated number is 1. For
                    // example, prefix P with length 3 gives P001.
                    cislo = (max + 1).ToString();
                    if (cislo.Length < cisloDelka)
                    {
                        cislo = cislo.PadLeft(cisloDelka, '0');
                    }

                    cislo = prefix + cislo;

                }
            }
            catch
            {
                // Any failure, such as a non-numeric suffix in the top code or a query error, is
                // swallowed. Callers only see an empty string and must treat it as meaning that no
                // code was produced.
                cislo = "";
            }

            return cislo;
        }

        /// <summary>
        /// This is an alias of Kod, so criteria on Oznaceni filter on the code column.
        /// </summary>
        [Torravio.Framework.AXBindable("Označení")]
        [DevExpress.Xpo.PersistentAlias("Kod")]
        [NeKopirovat()]
        public string Oznaceni
        {
            get { return GetMemberValue<string>(nameof(Oznaceni)); }
            set { SetMemberValue(value, nameof(Oznaceni)); }
        }




        /// <summary>
        /// Ordering is kept per user: the value lives on the logged-in user's UzivatelZakazky row,
        /// not on this record. The alias takes Max(Poradi) over that user's rows for use in
        /// criteria.
        /// </summary>
        [Torravio.Framework.AXBindable("Pořadí")]
        [DevExpress.Xpo.PersistentAlias("Uzivatele[Uzivatel.Oid = PrihlasenyUzivatelOid()].Max(Poradi)")]
        public int Poradi
        {
            get
            {
                // When the logged-in user has no row in Uzivatele, the getter returns 0.
                var ret = Uzivatele.FirstOrDefault(x => x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)?.Poradi;
                return ret != null ? ret.Value : 0;
            }
            set
            {
                // Without a row for the logged-in user, the assignment is dropped and no row is
                // created.
                var ret = Uzivatele.FirstOrDefault(x => x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele);
                if (ret != null)
                {
                    ret.Poradi = value;
                }
            }
        }
        [Torravio.Framework.AXBindable("Zobrazovat na ručce?")]
        public bool ZobrazovatNaRucce
        {
            get { return GetMemberValue<bool>(nameof(ZobrazovatNaRucce)); }
            set { SetMemberValue(value, nameof(ZobrazovatNaRucce)); }
        }



        [Torravio.Framework.AXBindable("Priorita")]
        public int Priorita
        {
            get { return GetMemberValue<int>(nameof(Priorita)); }
            set { SetMemberValue(value, nameof(Priorita)); }
        }


        [Torravio.Framework.AXBindable("Priorita2")]
        public Priorita Priorita2
        {
            get { return GetMemberValue<Priorita>(nameof(Priorita2)); }
            set { SetMemberValue(value, nameof(Priorita2)); }
        }

        [Torravio.Framework.AXBindable("Klíčová slova")]
        [DevExpress.Xpo.Size(4000)]
        [NeKopirovat()]
        [Keywords]
        [Nelogovat]
        public string KlicovaSlova
        {
            get { return GetMemberValue<string>(nameof(KlicovaSlova)); }
            set { SetMemberValue(value, nameof(KlicovaSlova)); }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }
        /// <summary>
        /// Keeps a linked Aktivita in step with the flag. Turning the flag on creates a Udalost
        /// that points back to this record; turning it off deletes the existing one.
        /// </summary>
        [Torravio.Framework.AXBindable("ZobrazovatVKalendari")]
        public bool ZobrazovatVKalendari
        {
            get
            {
                return GetMemberValue<bool>(nameof(ZobrazovatVKalendari));
            }
            set
            {
                SetMemberValue(value, nameof(ZobrazovatVKalendari));

                // The side effects run only for an already loaded object that is being edited.
                // Restoring the stored flag while the object loads therefore never creates or
                // deletes an Aktivita.
                if (!IsLoading && IsLoaded)
                {
                    if (value)
                    {
                        if (Aktivita == null)
                        {
                            // Validation logic for Udalost is added to the data space before the
                            // new Udalost is constructed. An existing Aktivita is kept as it is,
                            // so switching the flag on twice creates only one.
                            DatovyProstor.PridejValidacniLogiku(typeof(Udalost));

                            Aktivita = new Udalost(Session);
                            Aktivita.Zakazka = this;
                        }
                    }
                    else
                    {
                        if (Aktivita != null)
                        {
                            // Delete is called before the reference is cleared, so the object
                            // being deleted is still reachable through Aktivita at that moment.
                            Aktivita.Delete();
                            Aktivita = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless entry point; passing null makes the overload use today's date.
        /// </summary>
        [Torravio.Framework.GodFunction]
        public static Task GsmStatusUpdateAsync() => GsmStatusUpdateAsync(null);

        public static async Task GsmStatusUpdateAsync(DateTime? dateTime)
        {
            // The date is marked Local before it is converted to DateTimeOffset, so the server's
            // local offset is attached. With null, the value is today at midnight local time.
            DateTimeOffset date = dateTime == null ? DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Local) : DateTime.SpecifyKind(dateTime.Value, DateTimeKind.Local);
            try
            {
                Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();
                // GSMTasksAPI.Get(date) decides which tasks come back for the date. A failure here
                // ends the whole run in the catch below.
                var tasks = DejGsmTasky(gsmTaskApi, date);
                foreach (var hookGsmTask in tasks)
                {
                    // Each task is applied as delivered, with reloadTask false. GsmWebhookAsync
                    // catches its own exceptions, so one bad task is logged and the loop continues
                    // with the next.
                    await GsmWebhookAsync(hookGsmTask, false);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        [Torravio.Framework.GodFunction]
        public static Task GsmCorrectionDataAsync() => GsmCorrectionDataAsync(null);

        /// <summary>
        /// This recovery pass reads remote tasks from two months back, or from the given date. For
        /// each one that carries an ExternalId, it creates the missing local GsmTask and writes the
        /// new local Oid back into the remote task's ExternalId.
        /// </summary>
        public static async Task GsmCorrectionDataAsync(DateTime? dateTime)
        {
            DateTimeOffset date = dateTime == null ? DateTime.SpecifyKind(DateTime.Today.AddMonths(-2), DateTimeKind.Local) : DateTime.SpecifyKind(dateTime.Value, DateTimeKind.Local);
            try
            {
                Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();
                var tasks = DejGsmTasky(gsmTaskApi, date);
                // Tasks without an ExternalId are skipped, and the rest are processed oldest first
                // by CreatedAt.
                foreach (var task in tasks.Where(x => x.ExternalId != null).OrderBy(x => x.CreatedAt))
                {
                    GsmTask gsmTask = await ZalozTaskAsync(task);
                    if (gsmTask != null)
                    {
                        // This runs only when a local record was created. ZalozTaskAsync returns
                        // null for tasks it ignores or that failed, and those remote tasks keep
                        // their old ExternalId.
                        task.ExternalId = gsmTask.Oid.ToString();
                        gsmTaskApi.Put<Alvilia.Komunikace.GSMTasksAPI.Tasks>(task);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Fills in signature details for local GsmTask rows that have a Signature reference but no
        /// SignatureDatetime yet, fetching each one from the API. The method runs synchronously and
        /// returns nothing to await.
        /// </summary>
        [Torravio.Framework.GodFunction]
        public static void GsmCorrectionSignaturesAsync()
        {
            try
            {
                Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();
                

                using (var dp = new DatovyProstor<Zapujcka>())
                {

                    // GetSignature returns a four-part tuple of image, name, company and date,
                    // copied in that order. A row whose fetched date stays null is picked up again
                    // on the next run.
                    foreach (var gsm in dp.Query<GsmTask>().Where(x => x.Signature != null && x.SignatureDatetime == null))
                    {
                        var sign = gsmTaskApi.GetSignature(gsm.Signature);
                        gsm.SignatureImage = sign.Item1;
                        gsm.SignatureName = sign.Item2;
                        gsm.SignatureCompany = sign.Item3;
                        gsm.SignatureDatetime = sign.Item4;
                    }

                    // Save runs once after the loop, so an exception from any GetSignature call
                    // leaves every row of this run unsaved. A failed save is rethrown into the
                    // catch and logged.
                    if (!dp.Save())
                    {
                        throw dp.Exception;
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Creates a local GsmTask for a remote task and attaches it to the Zapujcka whose Oid is
        /// encoded in ExternalId. Returns the saved GsmTask, or null when the task is skipped or
        /// any step fails.
        /// </summary>
        private static async Task<GsmTask> ZalozTaskAsync(Alvilia.Komunikace.GSMTasksAPI.Tasks taskOrigin)
        {
            try
            {
                Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();
                // The task is fetched again from the API, so the fields copied below are the
                // current remote ones, not those of the list entry passed in.
                Alvilia.Komunikace.GSMTasksAPI.Tasks task = DejGsmTask(gsmTaskApi, taskOrigin);

                // A task that cannot be fetched, or one without ExternalId, produces no local row.
                if (task?.ExternalId == null)
                {
                    return null;
                }

               
                // Only ExternalIds containing the dropoff or pickup report code are handled. Any
                // other ExternalId falls through to the final return null.
                if (task.ExternalId.Contains(_PREDAVACI_PROTOKOL_SESTAVA_KOD) || task.ExternalId.Contains(_STAHOVAK_SESTAVA_KOD))
                {
                    using (var dp = new DatovyProstor<Zapujcka>())
                    {


                        // Both markers are removed and the remainder must parse as an integer, so
                        // "pickup315" gives 315. Any other text makes int.Parse throw, which ends
                        // in the catch and yields null.
                        int oid = int.Parse(task.ExternalId.Replace(_PREDAVACI_PROTOKOL_SESTAVA_KOD, "").Replace(_STAHOVAK_SESTAVA_KOD, ""));
                        var zapujcka = dp.Query<Zapujcka>().FirstOrDefault(x => x.Oid == oid);

                        // CiziOid stores the remote task Id and OrderID stores the remote order;
                        // GsmWebhookAsync later finds this row by CiziOid. Only the first
                        // signature reference is kept.
                        GsmTask gsmTask = new GsmTask(dp) { CiziOid = task.Id.ToString(), OrderID = task.Order.ToString(), Signature = task.Signatures?.FirstOrDefault()?.ToString() };
                        // Enum.TryParse leaves State and TaskCategory at their defaults when the
                        // remote text does not name a member of the enum.
                        if (Enum.TryParse(task.State, out Alvilia.Komunikace.GSMTasksAPI.TaskState taskOriginState))
                        {
                            gsmTask.State = taskOriginState;
                        }

                        if (Enum.TryParse(task.Category, out Alvilia.Komunikace.GSMTasksAPI.TaskCategory taskCategory))
                        {
                            gsmTask.TaskCategory = taskCategory;
                        }
                        // Each date is copied only when the remote task has it; DateTime drops the
                        // offset and keeps the clock time as sent.
                        if (task.CompleteAfter.HasValue) gsmTask.Datum = task.CompleteAfter.Value.DateTime;
                        if (task.CompleteBefore.HasValue) gsmTask.DatumDo = task.CompleteBefore.Value.DateTime;
                        if (task.CompletedAt.HasValue) gsmTask.DatumDokonceno = task.CompletedAt.Value.DateTime;
                        if (task.UpdatedAt.HasValue) gsmTask.LastSyncDate = task.UpdatedAt.Value.DateTime;

                        // When no Zapujcka has the parsed Oid, zapujcka is null and this line
                        // throws. The exception is caught and the method returns null.
                        zapujcka.GsmTasks.Add(gsmTask);
                        if (gsmTask != null)
                        {
                            Zapujcka syncZapujcka = gsmTask.Zakazka as Zapujcka;
                            if (task?.Category == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.DropOff.ToString() && task != null)
                            {
                               

                                // For DropOff tasks with coordinates, the first coordinate goes to
                                // Latitude and the second to Longitude of the owner's
                                // ProvozovnaAdresa. The owner is reached through gsmTask.Zakazka,
                                // which the XPO association sets when the task is added to
                                // GsmTasks.
                                if (task.Address?.Location?.Coordinates?.Length > 0)
                                {
                                    syncZapujcka.ProvozovnaAdresa.Latitude = task.Address.Location.Coordinates[0];
                                    syncZapujcka.ProvozovnaAdresa.Longitude = task.Address.Location.Coordinates[1];
                                }
                            }

                        }

                        // A failed save is rethrown into the catch, so the caller gets null and
                        // nothing from this task is written.
                        if (!dp.Save())
                        {
                            throw dp.Exception;
                        }

                        return gsmTask;

                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }

            return null;

        }

        /// <summary>
        /// Applies a remote task's state to the local GsmTask that has the same remote Id. With
        /// reloadTask true the task is fetched from the API first; otherwise the object passed in
        /// is used as it is.
        /// </summary>
        public static async Task GsmWebhookAsync(Alvilia.Komunikace.GSMTasksAPI.Tasks hookGsmTask, bool reloadTask)
        {
            try
            {
                Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();
                var task = reloadTask ? DejGsmTask(gsmTaskApi, hookGsmTask) : hookGsmTask;

                // Tasks with a blank ExternalId are ignored, and so is a reload that returned
                // nothing.
                if (string.IsNullOrWhiteSpace(task?.ExternalId))
                {
                    return;
                }

                if (task != null)
                {
                    using (var dp = new DatovyProstor<Zapujcka>())
                    {
                        // Nesynchronizovat is set on this data space's GsmTask rules before
                        // anything changes, so the flag is already in effect when the save below
                        // runs. If no GSMTaskValidace is registered, the flag is not set.
                        GSMTaskValidace aX = dp.GetIAXObjectRules(typeof(GsmTask)) as GSMTaskValidace;
                        if (aX != null)
                        {
                            aX.Nesynchronizovat = true;
                        }

                        // The match is on CiziOid, which holds the remote task Id as text. Without
                        // a local match, nothing is changed or saved.
                        var gsmTask = dp.Query<GsmTask>().FirstOrDefault(x => x.CiziOid == task.Id.ToString());

                        if (gsmTask != null)
                        {

                            Zapujcka syncZapujcka = gsmTask.Zakazka as Zapujcka;

                            if (Enum.TryParse(task.State, out Alvilia.Komunikace.GSMTasksAPI.TaskState taskOriginState))
                            {
                                gsmTask.State = taskOriginState;
                            }

                            // LastSyncDate is the local time of this update, not the remote
                            // UpdatedAt.
                            gsmTask.LastSyncDate = DateTime.Now;

                            // Signature is overwritten on every call, so a remote task without
                            // signatures clears the local reference.
                            gsmTask.Signature = task.Signatures?.FirstOrDefault()?.ToString();

                            // Coordinates are copied only for DropOff tasks, with the first value
                            // going to Latitude and the second to Longitude of the owning
                            // Zapujcka's address.
                            if (task?.Category == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.DropOff.ToString())
                            {

                                if (task?.Address?.Location?.Coordinates?.Length > 0)
                                {
                                    syncZapujcka.ProvozovnaAdresa.Latitude = task.Address.Location.Coordinates[0];
                                    syncZapujcka.ProvozovnaAdresa.Longitude = task.Address.Location.Coordinates[1];
                                }
                            }

                            // Signature details are downloaded on every call but stored only when
                            // their date differs from the stored SignatureDatetime. Unchanged
                            // signatures are therefore not rewritten.
                            if (gsmTask.Signature != null)
                            {
                                var sign = gsmTaskApi.GetSignature(gsmTask.Signature);
                                if (gsmTask.SignatureDatetime != sign.Item4)
                                {
                                    gsmTask.SignatureImage = sign.Item1;
                                    gsmTask.SignatureName = sign.Item2;
                                    gsmTask.SignatureCompany = sign.Item3;
                                    gsmTask.SignatureDatetime = sign.Item4;
                                }
                            }

                            // DatumDokonceno is only set here; it is left as it was when the
                            // remote task has no CompletedAt.
                            if (task.CompletedAt.HasValue) gsmTask.DatumDokonceno = task.CompletedAt.Value.DateTime;

                            if (!dp.Save())
                            {
                                throw dp.Exception;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }
        /// <summary>
        /// Pushes the Zapujcka with the given Oid to the remote service. For each of the four task
        /// categories it takes the last local GsmTask that has no CiziOid yet. It then creates a
        /// client, one order per task, and the remote task or recurrence, and stores the returned
        /// ids on the local rows.
        /// </summary>
        public static async Task GsmTaskSync(int oid)
        {
            try
            {
                using (var dp = new DatovyProstor<Zapujcka>())
                {
                    // Nesynchronizovat is set on the GsmTask rules before any local row changes,
                    // in the same way as in GsmWebhookAsync.
                    GSMTaskValidace aX = dp.GetIAXObjectRules(typeof(GsmTask)) as GSMTaskValidace;
                    if (aX != null)
                    {
                        aX.Nesynchronizovat = true;
                    }

                    var zapujcka = dp.Query<Zapujcka>().FirstOrDefault(x => x.Oid == oid);
                    if (zapujcka != null)
                    {
                        // LastOrDefault picks the last unsynced row of each category in collection
                        // order, and earlier unsynced rows of the same category are not sent. A
                        // row counts as unsynced when its CiziOid is null, empty or whitespace.
                        var dropTask = zapujcka.GsmTasks.LastOrDefault(x => x.TaskCategory == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.DropOff && string.IsNullOrWhiteSpace(x.CiziOid));
                        var pickUpTask = zapujcka.GsmTasks.LastOrDefault(x => x.TaskCategory == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.PickUp && string.IsNullOrWhiteSpace(x.CiziOid));
                        var deliveryTask = zapujcka.GsmTasks.LastOrDefault(x => x.TaskCategory == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.Delivery && string.IsNullOrWhiteSpace(x.CiziOid));
                        var recurrentTask = zapujcka.GsmTasks.LastOrDefault(x => x.TaskCategory == Alvilia.Komunikace.GSMTasksAPI.TaskCategory.Recurrence && string.IsNullOrWhiteSpace(x.CiziOid));

                        // Nothing is posted when no category has an unsynced row; the save below
                        // still runs.
                        if (dropTask != null || pickUpTask != null || deliveryTask != null || recurrentTask != null)
                        {
                            Alvilia.Komunikace.GSMTasksAPI gsmTaskApi = new Alvilia.Komunikace.GSMTasksAPI();

                            // The account and one newly posted client are shared by every task of
                            // this run. Each run posts a new client and does not look up an
                            // existing one.
                            Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet = DejUzivatelskyUcet(gsmTaskApi);
                            Alvilia.Komunikace.GSMTasksAPI.Clients klient = NastavZakaznik(gsmTaskApi, zapujcka, uzivatelskyUcet);

                            #region Drop off task
                            if (dropTask != null)
                            {
                                var objednavka = NastavObjednavku(gsmTaskApi, klient, zapujcka, dropTask, uzivatelskyUcet);
                                NastavDropOffTask(gsmTaskApi, klient, zapujcka, ref dropTask, uzivatelskyUcet, objednavka);
                            }
                            #endregion
                            #region PickUp task
                            if (pickUpTask != null)
                            {
                                var objednavka = NastavObjednavku(gsmTaskApi, klient, zapujcka, pickUpTask, uzivatelskyUcet);
                                NastavPickuUpTask(gsmTaskApi, klient, zapujcka, ref pickUpTask, uzivatelskyUcet, objednavka);
                            }
                            #endregion
                            #region Delivery task, pro předávací protokol a stahováka
                            // Delivery tasks are also built by NastavDropOffTask, so they get the
                            // same fields, dates and assignee rules as DropOff; only Category,
                            // taken from the row, differs.
                            if (deliveryTask != null)
                            {
                                Alvilia.Komunikace.GSMTasksAPI.Orders objednavka = NastavObjednavku(gsmTaskApi, klient, zapujcka, deliveryTask, uzivatelskyUcet);
                                NastavDropOffTask(gsmTaskApi, klient, zapujcka, ref deliveryTask, uzivatelskyUcet, objednavka);
                            }
                            #endregion
                            #region RecurrenceTask pro správu techniky
                            if (recurrentTask != null)
                            {
                                var objednavka = NastavObjednavku(gsmTaskApi, klient, zapujcka, recurrentTask, uzivatelskyUcet);
                                NastavRecurrenceTask(gsmTaskApi, klient, zapujcka, ref recurrentTask, uzivatelskyUcet, objednavka);
                            }

                            #endregion

                        }
                    }

                    // A single save stores every id written by the Nastav calls. If a later remote
                    // call throws, the records already created remotely exist but their ids are
                    // not saved locally.
                    if (!dp.Save())
                    {
                        throw dp.Exception;
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Připojí soubor k tasku, aby ho mohl řidič zobrazit
        /// </summary>
        /// <param name="gsmTaskApi">Instance GSM tasky, tak aby bylo možné vytvořit nový dokument</param>
        /// <param name="zapujcka">Výpůjčka ze které je GSM task odvozena</param>
        /// <param name="kodSestava">Kód sestavy, ze které se vytiskne PDF soubor připojený k požadavku</param>
        /// <param name="externalKey">externí klíč toho, že dokument již byl vytvořen, pokud je toto Empty, není</param>
        private static Alvilia.Komunikace.GSMTasksAPI.Documents PrilozSouborGsmTask(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Zapujcka zapujcka, string kodSestava, Guid externalKey, Uri urlAccount, Uri urlFile, ref string errorMessage, Uri urlTask = null, Uri urlOrder = null)
        {
            // With a non-empty externalKey, the method deletes that remote document and returns
            // the API's result. Only with Guid.Empty does it post a new document built from the
            // URLs.
            try
            {
                if (externalKey != System.Guid.Empty)
                {
                    Alvilia.Komunikace.GSMTasksAPI.Documents document = new Alvilia.Komunikace.GSMTasksAPI.Documents() { Id = externalKey };
                    // Smazat soubor z GSM task
                    return gsmTaskApi.Delete(document);
                }
                else
                {
                    // Description carries the Zapujcka number, and the document is visible to both
                    // client and worker.
                    Alvilia.Komunikace.GSMTasksAPI.Documents document = new Alvilia.Komunikace.GSMTasksAPI.Documents()
                    {
                        Account = urlAccount,
                        Description = zapujcka.Cislo.ToString(),
                        FileUpload = urlFile,
                        Task = urlTask,
                        Order = urlOrder,
                        VisibleToClient = true,
                        VisibleToWorker = true,
                        Source = "integration"
                    };


                    return gsmTaskApi.Post(document);
                }
            }
            catch (Exception ex)
            {
                // On any failure the exception is logged, a note naming the expected file is
                // appended to errorMessage, and an empty Documents object is returned instead of
                // throwing. The caller therefore has to check errorMessage.
                SupervisorCore.LogException(ex);
                var nazevSouboru = ResolveFileName(zapujcka, kodSestava);
                errorMessage = errorMessage + $"Nepřiložen soubor {nazevSouboru}. ";
            }

            return new Alvilia.Komunikace.GSMTasksAPI.Documents();
        }

        /// <summary>
        /// Renders report kodSestava for the Zapujcka to PDF, uploads it, and returns the upload
        /// record that the API sent back.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.FileUploads UlozSoubor(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Zapujcka zapujcka, string kodSestava)
        {
            // Zajistí uložení souboru
            var fileName = ResolveFileName(zapujcka, kodSestava);
            // The file is written to the platform temp folder under the name from ResolveFileName.
            // Two runs for the same number and report therefore use the same path.
            var output = zapujcka.VytisknoutDoPdf(kodSestava);
            output.SaveToFile(System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), fileName));
            string fullPathToFile = System.IO.Path.Combine(SupervisorCore.PlatformSuperVisor.GetTempFolder(), fileName);
            Alvilia.Komunikace.GSMTasksAPI.FileUploads fileUpload = new Alvilia.Komunikace.GSMTasksAPI.FileUploads() { FileName = fileName, FileType = $"'application/pdf'", IsImage = false };
            // The upload record is posted first; PostAmazonS3 then receives that returned record
            // together with the local path so it can send the file content.
            var uploadedFile = gsmTaskApi.Post(fileUpload);
            gsmTaskApi.PostAmazonS3(uploadedFile, fullPathToFile);
            // The temporary PDF is removed after the upload. If an earlier step throws, the file
            // stays in the temp folder.
            if (System.IO.File.Exists(fullPathToFile))
                System.IO.File.Delete(fullPathToFile);
            return uploadedFile;
        }

        /// <summary>
        /// Maps the three known report codes to a file name that includes the Zapujcka number; for
        /// example, pronajem with Cislo 57 gives smlouva_57.pdf. Any other code is used as the name
        /// itself, so xyz gives xyz.pdf.
        /// </summary>
        private static string ResolveFileName(Zapujcka zapujcka, string kodSestava)
        {
            string fileName;
            switch (kodSestava)
            {
                case _NABIDKA_SMLOUVA_SESTAVA_KOD:
                    fileName = "smlouva_" + zapujcka.Cislo.ToString() + ".pdf";
                    break;
                case _PREDAVACI_PROTOKOL_SESTAVA_KOD:
                    fileName = "predavaci_protokol_" + zapujcka.Cislo.ToString() + ".pdf";
                    break;
                case _STAHOVAK_SESTAVA_KOD:
                    fileName = "stahovak_" + zapujcka.Cislo.ToString() + ".pdf";
                    break;
                default:
                    fileName = kodSestava + ".pdf";
                    break;
            }

            return fileName;
        }
        /// <summary>
        /// Creates the remote PickUp task for svoz from the Zapujcka's address, contact details and
        /// item list, posts it, and records the remote Id, state and order on svoz.
        /// </summary>
        private static void NastavPickuUpTask(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Alvilia.Komunikace.GSMTasksAPI.Clients klient, Zapujcka zapujcka, ref GsmTask svoz, Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet, Alvilia.Komunikace.GSMTasksAPI.Orders objednavka)
        {

            // The phone number is normalised to international form by ResolvePhoneNumber before it
            // is sent.
            string telCislo = ResolvePhoneNumber(zapujcka.KontaktniTelefon?.ToString());
            // Country falls back to the text Česko when the address has no Zeme. Description lists
            // rows whose Stav is not Není_zápůjčka as name, space, quantity and unit, with no
            // space between quantity and unit. For example, a quantity printed as 2 with unit ks
            // becomes 2ks.
            Alvilia.Komunikace.GSMTasksAPI.Tasks task = new()
            {
                Account = uzivatelskyUcet.Url,
                Order = objednavka.Url,
                ExternalId = svoz.Oid.ToString(),
                Category = svoz.TaskCategory.ToString(),
                Orderer = klient.Url,
                OrdererName = klient.Name,
                Address = new()
                {
                    City = zapujcka.ProvozovnaAdresa.Obec,
                    Country = zapujcka.ProvozovnaAdresa.Zeme?.Nazev ?? "Česko",
                    PostalCode = zapujcka.ProvozovnaAdresa.PSC,
                    Street = zapujcka.ProvozovnaAdresa.Ulice,
                },
                Contact = new()
                {
                    Name = zapujcka.JmenoZastupceOdberatele,
                    Company = zapujcka.NazevOdberatele?.ToString(),
                    Phone = telCislo,
                    Email = zapujcka.KontaktniEmail?.ToString(),

                    Notes =
                    svoz.Poznamka +
                    " " +
                    zapujcka.Poznamka?.ToString()
                },
                Description = zapujcka.Cislo.ToString() + " - " + string.Join(",", zapujcka.Radky.Where(x => x.Stav != StavZapujckyStrojeEnum.Není_zápůjčka).Select(x => x.Produkt.Nazev + " " + x.evidencniMnozstvi.ToString() + x.MJ?.ToString()).ToArray()) + " " + zapujcka.Popis,
            };


            // The time window is set only when Datum exists, so DatumDo alone is ignored. Both
            // dates are marked Local before they are sent.
            if (svoz.Datum != null)
            {
                task.CompleteAfter = DateTime.SpecifyKind(svoz.Datum.Value, DateTimeKind.Local);
                task.CompleteBefore = svoz?.DatumDo != null ? DateTime.SpecifyKind(svoz.DatumDo.Value, DateTimeKind.Local) : null;
            }
            // Coordinates are sent only when both are non-zero, so a point with either value
            // exactly 0 is treated as missing.
            if (zapujcka.ProvozovnaAdresa.Latitude != 0 && zapujcka.ProvozovnaAdresa.Longitude != 0)
            {
                task.Address.Location = new()
                {
                    Type = "Point",
                    Coordinates = [zapujcka.ProvozovnaAdresa.Latitude, zapujcka.ProvozovnaAdresa.Longitude]
                };
            }
            // The Akce pricing variant gets the API's DefaultEventAssign. A driver with a CiziOid
            // always overrides it, because that check comes second.
            if (zapujcka.VariantaVypockuCastky is VariantaVypoctuCastkyZapujckyEnum.Akce)
            {
                task.Assignee = gsmTaskApi.DefaultEventAssign;
            }

            if (!string.IsNullOrEmpty(svoz.Ridic?.CiziOid))
                task.Assignee = new Uri(svoz.Ridic.CiziOid);

            // The returned task replaces the local object. Its Id is what GsmWebhookAsync later
            // matches against CiziOid.
            task = gsmTaskApi.Post(task);
            svoz.CiziOid = task.Id.ToString();
            svoz.LastSyncDate = DateTime.Now;
            svoz.State = Alvilia.Komunikace.GSMTasksAPI.TaskState.Pending;
            svoz.OrderID = objednavka.Id.ToString();
        }

        /// <summary>
        /// Creates or updates a remote recurrence that repeats a task for opakovanaUdrzba every
        /// IntervalVeDnech days. The recurrence Id, state and order are then stored on the row.
        /// </summary>
        private static void NastavRecurrenceTask(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Alvilia.Komunikace.GSMTasksAPI.Clients klient, Zapujcka zapujcka, ref GsmTask opakovanaUdrzba, Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet, Alvilia.Komunikace.GSMTasksAPI.Orders objednavka)
        {

            string telCislo = ResolvePhoneNumber(zapujcka.KontaktniTelefon?.ToString());
            // The template task carries no ExternalId and no time window; its dates come from the
            // recurrence rule.
            Alvilia.Komunikace.GSMTasksAPI.Tasks task = new()
            {
                Account = uzivatelskyUcet.Url,
                Order = objednavka.Url,
                Category = opakovanaUdrzba.TaskCategory.ToString(),
                Orderer = klient.Url,
                OrdererName = klient.Name,
                Address = new()
                {
                    City = zapujcka.ProvozovnaAdresa.Obec,
                    Country = zapujcka.ProvozovnaAdresa.Zeme?.Nazev ?? "Česko",
                    PostalCode = zapujcka.ProvozovnaAdresa.PSC,
                    Street = zapujcka.ProvozovnaAdresa.Ulice,
                },
                Contact = new()
                {
                    Name = zapujcka.JmenoZastupceOdberatele,
                    Company = zapujcka?.NazevOdberatele?.ToString(),
                    Phone = telCislo,
                    Email = zapujcka?.KontaktniEmail?.ToString(),

                    Notes =
                    opakovanaUdrzba.Poznamka +
                    " " +
                    zapujcka?.Poznamka?.ToString()
                },
            };



            // The driver's CiziOid has its double quotes removed before it becomes a Uri.
            if (!string.IsNullOrEmpty(opakovanaUdrzba.Ridic?.CiziOid))
                task.Assignee = new Uri(opakovanaUdrzba.Ridic?.CiziOid.Replace("\"", ""));
            if (zapujcka.ProvozovnaAdresa.Latitude != 0 && zapujcka.ProvozovnaAdresa.Longitude != 0)
            {
                task.Address.Location = new()
                {
                    Type = "Point",
                    Coordinates = [zapujcka.ProvozovnaAdresa.Latitude, zapujcka.ProvozovnaAdresa.Longitude]
                };


            }

            // Both dates become yyyyMMdd text. A null Datum leaves datumZacatku null, so DTSTART
            // then holds only the time part.
            var datumZacatku = opakovanaUdrzba.Datum?.ToString("yyyyMMdd");
            var datumKonceni = opakovanaUdrzba.DatumDo?.ToString("yyyyMMdd");
            // An interval of 0 means 7 days; any other value is used as given.
            var interval = opakovanaUdrzba.IntervalVeDnech == 0 ? 7 : opakovanaUdrzba.IntervalVeDnech;
            // With interval 14, start S and end E in yyyyMMdd, the rule reads
            // DTSTART;TZID=Europe/Prague:ST000000, a newline, then
            // RRULE:FREQ=DAILY;INTERVAL=14;UNTIL=ET000000Z. Without DatumDo the UNTIL part is left
            // out. Id is the parsed CiziOid, or Guid.Empty when CiziOid is not a Guid, and a null
            // Aktivní makes IsActive false.
            Alvilia.Komunikace.GSMTasksAPI.Recurrences recurrence = new()
            {
                Id = !System.Guid.TryParse(opakovanaUdrzba.CiziOid, out System.Guid gsmTaskOid) ? new System.Guid() : gsmTaskOid,
                Account = uzivatelskyUcet.Url,
                Order = objednavka.Url,
                Timezone = "Europe/Prague",
                OrderData = new()
                {
                    AutoAsign = false,
                    Client = objednavka.Client,
                    Description = "Test",
                    Orderer = objednavka.Orderer,
                    Reference = objednavka.Reference,
                },
                CreatedAt = DateTime.Now,
                IsActive = opakovanaUdrzba.Aktivní ?? false,
                Rrule = $"DTSTART;TZID=Europe/Prague:{datumZacatku}T000000\nRRULE:FREQ=DAILY;INTERVAL={interval}" + (datumKonceni != null ? $";UNTIL={datumKonceni}T000000Z" : ""),
                TasksData = new List<Alvilia.Komunikace.GSMTasksAPI.Tasks>()
                {
                    task
                }
            };

            if (!string.IsNullOrEmpty(opakovanaUdrzba.Ridic?.CiziOid))
                recurrence.Assignee = new Uri(opakovanaUdrzba.Ridic?.CiziOid.Replace("\"", ""));
            // A blank CiziOid means the recurrence is new, so it is posted; otherwise it is
            // updated with Put under the stored Id. Either way the returned Id is stored again.
            // GsmTaskSync calls this only for rows whose CiziOid is blank, so from there it always
            // posts.
            if (string.IsNullOrWhiteSpace(opakovanaUdrzba.CiziOid))
                recurrence = gsmTaskApi.Post(recurrence);
            else
                recurrence = gsmTaskApi.Put(recurrence);
            opakovanaUdrzba.CiziOid = recurrence.Id.ToString();
            opakovanaUdrzba.LastSyncDate = DateTime.Now;
            opakovanaUdrzba.State = Alvilia.Komunikace.GSMTasksAPI.TaskState.Pending;
            opakovanaUdrzba.OrderID = objednavka.Id.ToString();
        }

        /// <summary>
        /// Builds and posts the remote task for a DropOff or Delivery row and records the remote
        /// ids on it. Unlike the pickup variant, it also sends the order's Reference.
        /// </summary>
        private static void NastavDropOffTask(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Alvilia.Komunikace.GSMTasksAPI.Clients klient, Zapujcka zapujcka, ref GsmTask navoz, Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet, Alvilia.Komunikace.GSMTasksAPI.Orders objednavka)
        {

            string telCislo = ResolvePhoneNumber(zapujcka.KontaktniTelefon?.ToString());
            // CompleteAfter reads navoz.Datum.Value directly, so a row without Datum throws
            // InvalidOperationException here, before the task is posted. The order posted just
            // before this call remains on the remote side.
            Alvilia.Komunikace.GSMTasksAPI.Tasks task = new()
            {
                Account = uzivatelskyUcet.Url,
                ExternalId = navoz.Oid.ToString(),
                Order = objednavka.Url,
                Category = navoz.TaskCategory.ToString(),
                Orderer = klient.Url,
                OrdererName = klient.Name,
                Reference = objednavka.Reference,
                Address = new()
                {
                    City = zapujcka.ProvozovnaAdresa.Obec,
                    Country = zapujcka.ProvozovnaAdresa.Zeme?.Nazev ?? "Česko",
                    PostalCode = zapujcka.ProvozovnaAdresa.PSC,
                    Street = zapujcka.ProvozovnaAdresa.Ulice,
                },
                Contact = new()
                {
                    Name = zapujcka.JmenoZastupceOdberatele,
                    Company = zapujcka?.NazevOdberatele?.ToString(),
                    Phone = telCislo,
                    Email = zapujcka?.KontaktniEmail?.ToString(),

                    Notes =
                    navoz.Poznamka +
                    " " +
                    zapujcka?.Poznamka?.ToString()
                },
                Description = zapujcka.Cislo.ToString() + " - " + string.Join(",", zapujcka.Radky.Where(x => x.Stav != StavZapujckyStrojeEnum.Není_zápůjčka).Select(x => x.Produkt.Nazev + " " + x.evidencniMnozstvi.ToString() + x.MJ?.ToString()).ToArray()) + " " + zapujcka.Popis,
                CompleteAfter = DateTime.SpecifyKind(navoz.Datum.Value, DateTimeKind.Local),
                CompleteBefore = navoz?.DatumDo != null ? DateTime.SpecifyKind(navoz.DatumDo.Value, DateTimeKind.Local) : null
            };


            if (zapujcka.ProvozovnaAdresa.Latitude != 0 && zapujcka.ProvozovnaAdresa.Longitude != 0)
            {
                task.Address.Location = new()
                {
                    Type = "Point",
                    Coordinates = [zapujcka.ProvozovnaAdresa.Latitude, zapujcka.ProvozovnaAdresa.Longitude]
                };
            }
            // Assignee follows the same order as for pickup: DefaultEventAssign for Akce pricing,
            // then a driver's CiziOid wins. Here the driver id is used without removing quotes.
            if (zapujcka.VariantaVypockuCastky is VariantaVypoctuCastkyZapujckyEnum.Akce)
            {
                task.Assignee = gsmTaskApi.DefaultEventAssign;
            }

            if (!string.IsNullOrEmpty(navoz.Ridic?.CiziOid))
                task.Assignee = new Uri(navoz.Ridic.CiziOid);


            task = gsmTaskApi.Post(task);
            navoz.CiziOid = task.Id.ToString();
            navoz.LastSyncDate = DateTime.Now;
            navoz.State = Alvilia.Komunikace.GSMTasksAPI.TaskState.Pending;
            navoz.OrderID = objednavka.Id.ToString();
        }

        /// <summary>
        /// Normalises a phone number to a form starting with +. Spaces are removed, a leading 00
        /// becomes +, and a number without + gets +420 followed by at most its last nine
        /// characters. For example, "00421 123" gives +421123 and "0123456789" gives +420123456789.
        /// Null stays null.
        /// </summary>
        private static string ResolvePhoneNumber(string phoneNumber)
        {
            phoneNumber = phoneNumber?.Replace(" ", "");
            // The Length > 2 check leaves a bare 00 unchanged, so it then gets the +420 prefix
            // below and becomes +42000.
            if (phoneNumber?.StartsWith("00") == true && phoneNumber.Length > 2)
            {
                phoneNumber = "+" + phoneNumber[2..];
            }

            // A number without + that has nine characters or fewer is kept whole, and an empty
            // string becomes just +420.
            if (phoneNumber?.StartsWith("+") == false)
            {
                phoneNumber = "+420" + (phoneNumber.Length <= 9 ? phoneNumber : phoneNumber[(phoneNumber.Length - 9)..]);
            }
            return phoneNumber;
        }


        /// <summary>
        /// Posts a Users record with a fixed email and returns whatever the API sends back.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.Users DejUzivatelSvozu(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi)
        {
            Alvilia.Komunikace.GSMTasksAPI.Users task = new Alvilia.Komunikace.GSMTasksAPI.Users()
            {
                Email = "ridic@dopravce.example",
            };
            return gsmTaskApi.Post(task);

        }

        /// <summary>
        /// Posts one order per local GsmTask. ExternalId is the GsmTask Oid and Reference is the
        /// Zapujcka number. The task list starts empty because tasks are posted separately and
        /// refer to this order by its Url.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.Orders NastavObjednavku(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Alvilia.Komunikace.GSMTasksAPI.Clients klient, Zapujcka zapujcka, GsmTask gsmTask, Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet)
        {
            // Vytvoření objednávky

            Alvilia.Komunikace.GSMTasksAPI.Orders orders = new()
            {
                Account = uzivatelskyUcet.Url,
                Orderer = new() { Name = klient.Name, Notes = gsmTask.Poznamka },
                Client = klient.Url,
                ExternalId = gsmTask.Oid.ToString(),
                Reference = zapujcka.Cislo.ToString(),
                Tasks = [],
                AutoAssign = false
            };
            orders = gsmTaskApi.Post(orders);
            return orders;
        }

        /// <summary>
        /// Posts a new client whose Name is built like the task Description: the number, the item
        /// list and Popis, all under the shared account.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.Clients NastavZakaznik(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Zapujcka zapujcka, Alvilia.Komunikace.GSMTasksAPI.Accounts uzivatelskyUcet)
        {
            // Vytvoření klienta
            Alvilia.Komunikace.GSMTasksAPI.Clients zakaznik = new()
            {
                Name = zapujcka.Cislo.ToString() + " - " + string.Join(",", zapujcka.Radky.Where(x => x.Stav != StavZapujckyStrojeEnum.Není_zápůjčka).Select(x => x.Produkt.Nazev + " " + x.evidencniMnozstvi.ToString() + x.MJ?.ToString()).ToArray()) + " " + zapujcka.Popis,
                Account = uzivatelskyUcet.Url,
                Archived = false,
            };
            // Names of 200 characters or more are cut to their first 200, so 250 characters become
            // 200. A name of exactly 200 passes through Substring unchanged.
            if (zakaznik.Name.Length >= 200)
            {
                zakaznik.Name = zakaznik.Name.Substring(0, 200);
            }
            zakaznik = gsmTaskApi.Post(zakaznik);
            return zakaznik;
        }


        /// <summary>
        /// Get with a null argument returns the Accounts record; its Url becomes Account on every
        /// posted client, order, task and recurrence.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.Accounts DejUzivatelskyUcet(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi)
        {
            // Získání uživatelského účtu.
            var accounts = gsmTaskApi.Get<Alvilia.Komunikace.GSMTasksAPI.Accounts>(null);
            return accounts;
        }

        /// <summary>
        /// Fetches the current remote version of the given task. It is used to refresh webhook
        /// payloads and before local rows are created.
        /// </summary>
        private static Alvilia.Komunikace.GSMTasksAPI.Tasks DejGsmTask(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, Alvilia.Komunikace.GSMTasksAPI.Tasks task)
        {
            var tasks = gsmTaskApi.Get(task);
            return tasks;
            
        }
        /// <summary>
        /// Returns the remote task list for a date and is shared by the status and correction
        /// passes.
        /// </summary>
        private static List<Alvilia.Komunikace.GSMTasksAPI.Tasks> DejGsmTasky(Alvilia.Komunikace.GSMTasksAPI gsmTaskApi, DateTimeOffset date)
        {
            var tasks = gsmTaskApi.Get(date);
            return tasks;

        }

        /// <summary>
        /// ZobrazovatVKalendari sets and clears this link. Assigning it directly creates or deletes
        /// nothing.
        /// </summary>
        [Torravio.Framework.AXBindable("Aktivita")]
        [NeKopirovat()]
        public Aktivita Aktivita
        {
            get { return GetMemberValue<Aktivita>(nameof(Aktivita)); }
            set { SetMemberValue(value, nameof(Aktivita)); }
        }

        /// <summary>
        /// Název zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Název")]
        [DevExpress.Xpo.Size(256)]
        [Keywords]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev)); }
            set { SetMemberValue(value, nameof(Nazev)); }
        }

        /// <summary>
        /// Středisko zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(nameof(Stredisko)); }
            set { SetMemberValue(value, nameof(Stredisko)); }
        }

        /// <summary>
        /// Činnost zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>(nameof(Cinnost)); }
            set { SetMemberValue(value, nameof(Cinnost)); }
        }

        /// <summary>
        /// Interní kód zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Sml/obj")]
        public string HS_Obj
        {
            get { return GetMemberValue<string>(nameof(HS_Obj)); }
            set { SetMemberValue(value, nameof(HS_Obj)); }
        }
        #endregion

        /// <summary>
        /// Builds a one-line label from the leading number, the other identifier when it differs,
        /// Nazev, and Odberatel with the active month range when one is set.
        /// </summary>
        public override string DejKratkyPopis()
        {

            // KodZakazkyJakoCislo decides which identifier leads: true puts Cislo first and Kod
            // second, and false does the reverse.
            string cislo = SupervisorKlasikCore.Nastaveni.KodZakazkyJakoCislo ? Cislo.ToString() : Kod;
            string cisloProMazani = !SupervisorKlasikCore.Nastaveni.KodZakazkyJakoCislo ? Cislo.ToString() : Kod;

            // When both identifiers are the same text, the second is dropped; otherwise it gets a
            // trailing space. For example, with Kod ZAK0013, Cislo 13 and the setting true, cislo
            // is 13 and cisloProMazani is "ZAK0013 ".
            if (cislo == cisloProMazani)
            {
                cisloProMazani = null;
            }
            else
            {
                cisloProMazani += @" ";
            }

            if (Odberatel == null)
            {
                // String.Format prints a null argument as empty text. A dropped second identifier
                // therefore yields "13 Nazev", while differing ones yield "13 ZAK0013 Nazev".
                return String.Format("{0} {2}{1}", cislo, Nazev, cisloProMazani);
            }
            else
            {
                // The month range is shown when either end is set, and a missing end prints as
                // nothing beside the dash. Both customer variants end with a trailing space.
                if (AktivniOdMesice != null || AktivniPoMesic != null)
                {
                    return String.Format("{0} {5}{1} ({2}) {3}-{4} ", cislo, Nazev, Odberatel, AktivniOdMesice, AktivniPoMesic, cisloProMazani);
                }
                else
                {
                    return String.Format("{0} {3}{1} ({2}) ", cislo, Nazev, Odberatel, cisloProMazani);
                }
            }
        }

        public override string DejKlicovaSlova()
        {

            return base.DejKlicovaSlova();
        }

        #region "Vztahy"
        /// <summary>
        /// Parent and Children form one association, so setting Parent puts the record into the
        /// parent's Children. TopParentKod, NazevKorenoveZakazky, GetKeysOfChildren, Progress and
        /// the members that include subrecords all walk this tree.
        /// </summary>
        [DevExpress.Xpo.Association("Zakazka-Stavy"), Torravio.Framework.AXBindable("Rodič"), Torravio.Framework.AXTree(Torravio.Framework.AXTreeAttribute.TreeMappingEnum.Classic)]
        public Zakazka Parent
        {
            get { return GetMemberValue<Zakazka>(nameof(Parent)); }
            set { SetMemberValue<Zakazka>(value, nameof(Parent)); }
        }

        [DevExpress.Xpo.Association("Zakazka-Stavy"), Torravio.Framework.AXBindable("Stavy")]
        public DevExpress.Xpo.XPCollection<Zakazka> Children { get { return GetCollection<Zakazka>(nameof(Children)); } }

        [DevExpress.Xpo.Association("Zakazka-Podzakazka")]
        [Torravio.Framework.AXBindable("Podzakázky")]
        public DevExpress.Xpo.XPCollection<PodzakazkaZakazky> Podzakazky { get { return GetCollection<PodzakazkaZakazky>(nameof(Podzakazky)); } }

        [Torravio.Framework.AXBindable("Odběratel")]
        public Subjekt Odberatel
        {
            get { return GetMemberValue<Subjekt>(nameof(Odberatel)); }
            set { SetMemberValue(value, nameof(Odberatel)); }
        }




        /// <summary>
        /// This is a non-persistent view of the same backing field as ProvozovnaAdresa. The getter
        /// reads _ProvozovnaAdresa directly, while the setter goes through SetMemberValue under its
        /// own name.
        /// </summary>
        [Torravio.Framework.AXBindable("Adresa dodání")]
        [DevExpress.Xpo.NonPersistent()]
        public PostovniAdresa ProvozovnaAdresa2
        {
            get { return _ProvozovnaAdresa; }
            set { SetMemberValue(value, nameof(ProvozovnaAdresa2)); }
        }

        /// <summary>
        /// Určuje, zda je dodací adresa v projektu stejná jako sídlo subjektu přiřazeného do této zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Dodací adresa shodna se sídlem subjektu")]
        [DevExpress.Xpo.PersistentAlias("Subjekt.Sidlo.Oid = ProvozovnaAdresa.Oid")]
        public bool DodaciAdresaShodna
        {
            // The getter compares the full address texts of Odberatel's Sidlo and of
            // ProvozovnaAdresa. Separate address objects with equal text therefore match, and two
            // missing addresses also give true. The alias used in criteria compares Oids through
            // Subjekt.Sidlo instead.
            get { return Odberatel?.Sidlo?.CelaAdresa == ProvozovnaAdresa?.CelaAdresa; }
            set { SetMemberValue(value, nameof(DodaciAdresaShodna)); }
        }

        [Torravio.Framework.AXBindable("Adresa dodání")]
        public PostovniAdresa ProvozovnaAdresa
        {
            // Reads and writes go through _ProvozovnaAdresa. CreateMember fills it with a new
            // address when the framework creates this member.
            get { return GetMemberValue<PostovniAdresa>(nameof(ProvozovnaAdresa), ref _ProvozovnaAdresa); }
            set { SetMemberValue<PostovniAdresa>(nameof(ProvozovnaAdresa), value, ref _ProvozovnaAdresa); }
        }

        /// <summary>
        /// Název odběratele
        /// </summary>
        [Torravio.Framework.AXBindable("Název odběratele")]
        [DevExpress.Xpo.Size(512)]
        [Torravio.Framework.FulltextIndex]
        public string NazevOdberatele
        {
            get { return GetMemberValue<string>(nameof(NazevOdberatele)); }
            set { SetMemberValue(value, nameof(NazevOdberatele)); }
        }

        /// <summary>
        /// Interní kód zakázky odběratele
        /// </summary>
        [Torravio.Framework.AXBindable("Zakázka odběratele")]
        public CiziZakazka CiziZakazka
        {
            get { return GetMemberValue<CiziZakazka>(nameof(CiziZakazka)); }
            set { SetMemberValue(value, nameof(CiziZakazka)); }
        }

        [Torravio.Framework.AXBindable("Obch. zástupce")]
        public ObchodniZastupce ObchodniZastupce
        {
            get { return GetMemberValue<ObchodniZastupce>(nameof(ObchodniZastupce)); }
            set { SetMemberValue(value, nameof(ObchodniZastupce)); }
        }

        /// <summary>
        /// Tuzemsko is the default. Only a customer company with a non-blank Dic and a known
        /// country in its Sidlo takes that country's Typ, so a company without Dic stays Tuzemsko
        /// whatever its country.
        /// </summary>
        [Torravio.Framework.AXBindable("MistoPlneniDPH")]
        [DevExpress.Xpo.NonPersistent()]
        [Torravio.Framework.AXCalculated("Odberatel")]
        public MistoPlneniDPHEnum MistoPlneniDPH
        {
            get
            {
                MistoPlneniDPHEnum ret = MistoPlneniDPHEnum.Tuzemsko;
                if (!string.IsNullOrWhiteSpace(Odberatel?.Firma?.Dic))
                {
                    var zeme = Odberatel?.Firma?.Sidlo?.Zeme;
                    if (zeme != null)
                    {
                        ret = zeme.Typ;
                    }
                }

                return ret;
            }
        }

        [Torravio.Framework.AXBindable("Ceník")]
        public Cenik Cenik { get { return GetMemberValue<Cenik>(nameof(Cenik)); } set { SetMemberValue(value, nameof(Cenik)); } }

        /// <summary>
        /// Popis zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Popis")]
        [DevExpress.Xpo.Size(-1)]
        public string Popis
        {
            get { return GetMemberValue<string>(nameof(Popis)); }
            set { SetMemberValue(value, nameof(Popis)); }
        }

        /// <summary>
        /// Zástupce odběratele, který se pojí se zakázkou
        /// </summary>
        [Torravio.Framework.AXBindable("Zástupce odb.")]
        public Osoba ZastupceOdberatele
        {
            get { return GetMemberValue<Osoba>(nameof(ZastupceOdberatele)); }
            set { SetMemberValue(value, nameof(ZastupceOdberatele)); }
        }

        /// <summary>
        /// Jméno zástupce odběratele
        /// </summary>
        [Torravio.Framework.AXBindable("Jméno zástupce odběratele")]
        public string JmenoZastupceOdberatele
        {
            get { return GetMemberValue<string>(nameof(JmenoZastupceOdberatele)); }
            set { SetMemberValue(value, nameof(JmenoZastupceOdberatele)); }
        }

        /// <summary>
        /// Email zástupce odberatele
        /// </summary>
        [Torravio.Framework.AXBindable("Email zastupce odběratele")]
        public string EmailZastupceOdberatele
        {
            get { return GetMemberValue<string>(nameof(EmailZastupceOdberatele)); }
            set { SetMemberValue(value, nameof(EmailZastupceOdberatele)); }
        }

        /// <summary>
        /// Telefon zástupce odberatele
        /// </summary>
        [Torravio.Framework.AXBindable("Telefon zástupce odběratele")]
        public string TelefonZastupceOdberatele
        {
            get { return GetMemberValue<string>(nameof(TelefonZastupceOdberatele)); }
            set { SetMemberValue(value, nameof(TelefonZastupceOdberatele)); }
        }

        /// <summary>
        /// Kontaktní osoba odběratele, která se pojí se zakázkou
        /// </summary>
        [Torravio.Framework.AXBindable("Kontaktní osoba")]
        public Osoba KontaktniOsoba
        {
            get { return GetMemberValue<Osoba>(nameof(KontaktniOsoba)); }
            set { SetMemberValue(value, nameof(KontaktniOsoba)); }
        }
        /// <summary>
        /// Jméno kontaktní osoby
        /// </summary>
        [Torravio.Framework.AXBindable("Jméno kontaktní osoby")]
        public string JmenoKontaktniOsoby
        {
            get { return GetMemberValue<string>(nameof(JmenoKontaktniOsoby)); }
            set { SetMemberValue(value, nameof(JmenoKontaktniOsoby)); }
        }
        /// <summary>
        /// Kontaktní email odberatele
        /// </summary>
        [Torravio.Framework.AXBindable("Kontaktní email")]
        public string KontaktniEmail
        {
            get { return GetMemberValue<string>(nameof(KontaktniEmail)); }
            set { SetMemberValue(value, nameof(KontaktniEmail)); }
        }

        /// <summary>
        /// Kontaktní telefon odberatele
        /// </summary>
        [Torravio.Framework.AXBindable("Kontaktní telefon")]
        public string KontaktniTelefon
        {
            get { return GetMemberValue<string>(nameof(KontaktniTelefon)); }
            set { SetMemberValue(value, nameof(KontaktniTelefon)); }
        }

        /// <summary>
        /// Vyjadřuje, kolik procent z celkového úkolů je splněno.
        /// </summary>
        [Torravio.Framework.AXBindable("Splněno", "P0")]
        [DevExpress.Xpo.PersistentAlias("iif(RozpocetPrace.Sum(Hodin) = 0, 0, ToInt((RozpocetPrace.Sum(Ukol.Prubeh * Hodin) /RozpocetPrace.Sum(Hodin))))")]
        public int Splneno
        {
            // The alias averages Ukol.Prubeh over RozpocetPrace, weighted by Hodin, and gives 0
            // when the hours total 0. For example, 10 h at 50 and 30 h at 100 give 3500 / 40 =
            // 87.5 before ToInt.
            get { return AXEvaluateAlias<int>(); }

            set
            {
                // Writing works only when there is exactly one RozpocetPrace row and that row has
                // an Ukol; the value then goes to that Ukol's Prubeh. With zero or several rows
                // the assignment is ignored.
                if (RozpocetPrace.Count == 1)
                {
                    PozadavekNaPraci pozadavek = RozpocetPrace.FirstOrDefault();
                    if (pozadavek != null && pozadavek.Ukol != null)
                    {
                        pozadavek.Ukol.Prubeh = value;
                    }
                }
            }
        }

        [DevExpress.Xpo.NonPersistent]
        public IList GrafAktivity
        {
            get { return new List<object>(); }
        }

        decimal acc;
        private decimal SumAcc(decimal i)
        {
            acc += i;
            return acc;
        }

        /// <summary>
        /// Collects the Oid of this record and of all its descendants, depth first, into one shared
        /// list with each parent before its children. For example, 1 with children 2 (which has
        /// child 4) and 3 gives 1, 2, 4, 3. Passing an existing list appends to it.
        /// </summary>
        public List<int> GetKeysOfChildren(List<int> soFarFound = null)
        {
            if (soFarFound == null)
                soFarFound = new List<int>();
            soFarFound.Add(this.Oid);
            foreach (Zakazka child in this.Children)
            {
                child.GetKeysOfChildren(soFarFound);
            }
            return soFarFound;
        }

        /// <summary>
        /// Url odkaz na zakázku do API, které je odesíláno k odběrateli
        /// </summary>
        [Torravio.Framework.AXBindable("Url")]
        public string Url
        {
            get { return GetMemberValue<string>(nameof(Url)); }
            set { SetMemberValue(value, nameof(Url)); }
        }

        [Torravio.Framework.AXBindable("Text1")]
        [DevExpress.Xpo.Size(1024)]
        public string Text1
        {
            get { return GetMemberValue<string>(nameof(Text1)); }
            set { SetMemberValue(value, nameof(Text1)); }
        }

        [Torravio.Framework.AXBindable("Text2")]
        [DevExpress.Xpo.Size(1024)]
        public string Text2
        {
            get { return GetMemberValue<string>(nameof(Text2)); }
            set { SetMemberValue(value, nameof(Text2)); }
        }

        [Torravio.Framework.AXBindable("Text3")]
        [DevExpress.Xpo.Size(1024)]
        public string Text3
        {
            get { return GetMemberValue<string>(nameof(Text3)); }
            set { SetMemberValue(value, nameof(Text3)); }
        }

        /// <summary>
        /// Odpovídající osoba přiřazená k zakázce. Nemusí být uživatel.
        /// </summary>
        [Torravio.Framework.AXBindable("Zodpovědná osoba")]
        public Subjekt ZodpovednaOsoba { get { return GetMemberValue<Subjekt>(nameof(ZodpovednaOsoba)); } set { SetMemberValue(value, nameof(ZodpovednaOsoba)); } }

        /// <summary>
        /// Přiřazená osoba k zakázce. Musí to být uživatel v systému.
        /// </summary>
        [Torravio.Framework.AXBindable("Vyřizuje")]
        public Uzivatel Vyrizuje { get { return GetMemberValue<Uzivatel>(nameof(Vyrizuje)); } set { SetMemberValue(value, nameof(Vyrizuje)); } }

        [DevExpress.Xpo.Association("Zakazka-Uzivatele")]
        [Torravio.Framework.AXBindable("Uživatelé")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<UzivatelZakazky> Uzivatele { get { return GetCollection<UzivatelZakazky>(nameof(Uzivatele)); } }

        /// <summary>
        /// Conversion over all records: for every Zakazka with Vyrizuje, it adds a UzivatelZakazky
        /// row for that user, then saves everything once.
        /// </summary>
        [Torravio.Framework.GodFunction]
        public static void PrevedZakazkyNaviceUzivatelu()
        {
            using (var dp = new DatovyProstor<Zakazka>())
            {
                foreach (Zakazka zakazka in dp.Query<Zakazka>().ToList())
                {

                    if (zakazka.Vyrizuje != null)
                    {
                        // Poradi is read through the property above, which uses the logged-in
                        // user's row. It is therefore 0 unless that user already has a row on this
                        // record.
                        zakazka.Uzivatele.Add(new UzivatelZakazky(dp) { Uzivatel = zakazka.Vyrizuje, Poradi = zakazka.Poradi });
                    }
                }

                // A failed save is logged and then rethrown, so the caller sees the error.
                if (!dp.Save())
                {
                    SupervisorCore.LogException(dp.Exception);
                    throw dp.Exception;
                }
            }
        }

        [Torravio.Framework.AXBindable("Zadavatel")]
        public VazbaOsoby Zadavatel { get { return GetMemberValue<VazbaOsoby>(nameof(Zadavatel)); } set { SetMemberValue(value, nameof(Zadavatel)); } }

        /// <summary>
        /// Datum přijetí zakázky.
        /// </summary>
        [Torravio.Framework.AXBindable("Datum přijetí")]

        [NeKopirovat()]
        public DateTime DatumVzniku
        {
            get { return GetMemberValue<DateTime>(nameof(DatumVzniku)); }
            set { SetMemberValue(value, nameof(DatumVzniku)); }
        }

        /// <summary>
        /// Datum plánovaného zahájení práce
        /// </summary>
        [Torravio.Framework.AXBindable("Plán zahájení", "Plán.zahájení", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumZahajeniPlan
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumZahajeniPlan)); }
            set { SetMemberValue(value, nameof(DatumZahajeniPlan)); }
        }

        /// <summary>
        /// Datum termínu ukončení práce
        /// </summary>
        [Torravio.Framework.AXBindable("Termín", "Termín", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumUkonceniPlan
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumUkonceniPlan)); }
            set { SetMemberValue(value, nameof(DatumUkonceniPlan)); }
        }

        /// <summary>
        /// Datum zahájení práce
        /// </summary>
        [Torravio.Framework.AXBindable("Datum zahájení", "Zahájeno", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumZahajeni
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumZahajeni)); }
            set { SetMemberValue(value, nameof(DatumZahajeni)); }
        }

        /// <summary>
        /// Datum ukončení práce
        /// </summary>
        [Torravio.Framework.AXBindable("Datum ukončení", "Ukončeno", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumUkonceni
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumUkonceni)); }
            set { SetMemberValue(value, nameof(DatumUkonceni)); }
        }

        /// <summary>
        /// Datum převzetí zakázky, tj kdy došlo k převzetí od zákazníka
        /// </summary>
        [Torravio.Framework.AXBindable("Datum převzetí", "Převzato", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumPrevzeti
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumPrevzeti)); }
            set { SetMemberValue(value, nameof(DatumPrevzeti)); }
        }

        /// <summary>
        /// Datum předání zakázky, tj kdy došlo k jejímu předání zákazníkovi
        /// </summary>
        [Torravio.Framework.AXBindable("Datum předání", "Předáno", "dd.MM.yyyy")]
        [NeKopirovat()]
        public DateTime? DatumPredani
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumPredani)); }
            set { SetMemberValue(value, nameof(DatumPredani)); }
        }

        /// <summary>
        /// Typ zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Typ")]
        public TypZakazky Typ { get { return GetMemberValue<TypZakazky>(nameof(Typ)); } set { SetMemberValue(value, nameof(Typ)); } }

        /// <summary>
        /// Stav zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Stav")]
        public StavZakazky Stav { get { return GetMemberValue<StavZakazky>(nameof(Stav)); } set { SetMemberValue(value, nameof(Stav)); } }

        /// <summary>
        /// Kolekce objektů Serie, do výčtu jsou zahrnuty pouze Oid objektu Série a pole Kod.
        /// </summary>
        [Torravio.Framework.AXBindable("Serie")]
        [DevExpress.Xpo.Association("Zakazka-Serie")]
        public DevExpress.Xpo.XPCollection<Serie> SeznamSerii { get { return GetCollection<Serie>(nameof(SeznamSerii)); } }

        /// <summary>
        /// Kolekce objektů typu R. PRÁCE do výčtu jsou zahrnuty pouze Oid objektu R. PRÁCE a pole Produkt P. PRÁCE.
        /// </summary>
        [Torravio.Framework.AXBindable("Plánovaná práce")]
        [DevExpress.Xpo.Association("Zakazka-RozpocetPrace")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<PozadavekNaPraci> RozpocetPrace { get { return GetCollection<PozadavekNaPraci>(nameof(RozpocetPrace)); } }

        /// <summary>
        /// Kolekce typu R. PRODUKT do výčtu jsou zahrnuty  podrobnosti o požadavku.  Jsou to Oid,
        /// Popis, Produkt krátký popis, Množsví evidenční, MJ evidenční, Cena.
        /// </summary>
        [Torravio.Framework.AXBindable("Plánované produkty")]
        [DevExpress.Xpo.Association("Zakazka-RozpocetProdukty")]
        public DevExpress.Xpo.XPCollection<PozadavekNaProdukt> RozpocetProdukty { get { return GetCollection<PozadavekNaProdukt>(nameof(RozpocetProdukty)); } }

        /// <summary>
        /// Plánovaná práce zakázky v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Plán hodin práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("[<PozadavekNaPraci>][^.Oid = Zakazka.Oid].Sum(Hodin)")]
        public double HodinPlanPrace
        {
            // Sums Hodin over the PozadavekNaPraci rows that point to this record, found by a free
            // join rather than through RozpocetPrace.
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Plánované hodiny jiné v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Plán hodin jiné", "n0")]
        public double HodinPlanJine
        {
            get { return GetMemberValue<double>(nameof(HodinPlanJine)); }
            set { SetMemberValue(value, nameof(HodinPlanJine)); }
        }

        /// <summary>
        /// Plánovaná práce celkem v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Plán hodin celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("HodinPlanPrace+HodinPlanJine")]
        public double HodinPlanCelkem
        {
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Plánovaná hodnota jiného nákladu
        /// </summary>
        [Torravio.Framework.AXBindable("Plán náklad jiný")]
        public decimal CastkaNakladPlanJine
        {
            get { return GetMemberValue<decimal>(nameof(CastkaNakladPlanJine)); }
            set { SetMemberValue(value, nameof(CastkaNakladPlanJine)); }
        }

        /// <summary>
        /// Plánovaná práce celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Plán náklad práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaPraci>][^.Oid = Zakazka.Oid].Sum(CastkaNaklad),0)")]
        public decimal CastkaNakladPlanPrace
        {
            // IsNull turns the null of an empty sum into 0, so a record without planned work reads
            // as 0.
            get { return AXEvaluateAlias<decimal>(); }
        }


        /// <summary>
        /// Plánovaná cena produktů celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Plán náklad zboží, služby", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaProdukt>][^.Oid = Zakazka.Oid and Strana=-1].Sum(CastkaNaklad),0)")]
        public decimal CastkaNakladPlanProdukty
        {
            // Only rows with Strana = -1 count as planned products. Rows with Strana = 1 feed the
            // subcontracting totals instead.
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Skutečný náklad v subdodávce
        /// </summary>
        [Torravio.Framework.AXBindable("Náklad subdodávky", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaProdukt>][^.Oid = Zakazka.Oid and not Uzavreno and Strana=1].Sum(Iif(CastkaNaklad=0,CastkaVynos,CastkaNaklad)),0)")]
        public decimal CastkaNakladSubdodavky
        {
            // Sums open (not Uzavreno) rows with Strana = 1, each taking CastkaVynos when its
            // CastkaNaklad is 0. For example, rows with (cost, revenue) of (0, 500) and (200, 300)
            // give 500 + 200 = 700.
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Plánovaný náklad celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Plán náklad celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("CastkaNakladPlanPrace+CastkaNakladPlanProdukty+CastkaNakladPlanJine+CastkaNakladSubdodavky")]
        public decimal CastkaNakladPlanCelkem
        {
            // The planned cost total also includes CastkaNakladSubdodavky, and the same member
            // appears again in the actual cost total.
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Plánovaný jiný výnos v plánové zakázce
        /// </summary>
        [Torravio.Framework.AXBindable("Plán výnos jiný")]
        public decimal CastkaVynosPlanJine
        {
            get { return GetMemberValue<decimal>(nameof(CastkaVynosPlanJine)); }
            set { SetMemberValue(value, nameof(CastkaVynosPlanJine)); }
        }

        /// <summary>
        /// Plánovaná práce v plánové zakázce
        /// </summary>
        [Torravio.Framework.AXBindable("Plán výnos práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaPraci>][^.Oid = Zakazka.Oid].Sum(CastkaVynos),0)")]
        public decimal CastkaVynosPlanPrace
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Plánový výnos produktů celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Plán výnos zboží, služby", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaProdukt>][^.Oid = Zakazka.Oid and Strana=-1].Sum(CastkaVynos),0)")]
        public decimal CastkaVynosPlanProdukty
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Výnos ze subdodavky v plánové zakázce
        /// </summary>
        [Torravio.Framework.AXBindable("Výnos subdodávky", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PozadavekNaProdukt>][^.Oid = Zakazka.Oid and Strana=1].Sum(Iif(CastkaVynos=0,CastkaNaklad,CastkaVynos)),0)")]
        public decimal CastkaVynosSubdodavky
        {
            // Mirrors the cost side, but closed rows count as well, and each Strana = 1 row takes
            // CastkaNaklad when CastkaVynos is 0. For example, (cost, revenue) rows of (400, 0)
            // and (100, 250) give 400 + 250 = 650.
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Součet plánovaného výnosu v plánové zakázce
        /// </summary>
        [Torravio.Framework.AXBindable("Plán výnos celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("CastkaVynosPlanPrace+CastkaVynosPlanProdukty+CastkaVynosPlanJine+CastkaVynosSubdodavky")]
        public decimal CastkaVynosPlanCelkem
        {
            get { return AXEvaluateAlias<decimal>(); }
        }




        /// <summary>
        /// Kolekce typu Pohyb produktu, do výčtu jsou zahrnuty doklady, které odražejí pohyb produktu na této zakázce.
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečnost produkty")]
        [DevExpress.Xpo.Association("Zakazka-PohybProduktu")]




        public DevExpress.Xpo.XPCollection<PohybProduktu> SkutecnostProdukty { get { return GetCollection<PohybProduktu>(nameof(SkutecnostProdukty)); } }


        /// <summary>
        /// Kolekce typu POHYB PRÁCE do výčtu jsou zahrnuty  doklady, které odražejí pohyb produktu na této zakázce.  Jsou to Oid,
        /// Popis, Produkt krátký popis, Množsví evidenční, MJ evidenční, Cena, doklad (kód a název), druh pohybu, sklad a místo skladu.
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečnost práce")]
        [DevExpress.Xpo.Association("Zakazka-PohybPrace")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<PohybPrace> SkutecnostPrace { get { return GetCollection<PohybPrace>(nameof(SkutecnostPrace)); } }

        /// <summary>
        /// Práce skutečnost v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečnost hodin práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("[<PohybPrace>][^.Oid = Zakazka.Oid].Sum(Hodin)")]
        public double HodinSkutecnostPrace
        {
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Hodiny skutečnost jiné v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečnost hodin jiné")]
        public double HodinSkutecnostJine
        {
            get { return GetMemberValue<double>(nameof(HodinSkutecnostJine)); }
            set { SetMemberValue(value, nameof(HodinSkutecnostJine)); }
        }

        /// <summary>
        /// Práce skutečnost celkem v hodinách
        /// </summary>
        [Torravio.Framework.AXBindable("Hodin skutečnost celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("HodinSkutecnostPrace+HodinSkutecnostJine")]
        public double HodinSkutecnostCelkem
        {
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Součet hodin skutečnost práce
        /// </summary>
        [Torravio.Framework.AXBindable("Hodin skutečnost včetně podzakázek", "Hodin práce vše", "n2")]
        [DevExpress.Xpo.PersistentAlias("[<PohybPrace>][^.Oid = Zakazka.Oid or ^.Oid = Zakazka.Parent.Oid or ^.Oid = Zakazka.Parent.Parent.Oid].Sum(Hodin)")]
        public double HodinSkutecnostPraceVcetnePodzakazek
        {
            // Counts work movements on this record and on records one or two levels below it;
            // deeper levels are not included.
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Skutečná hodnota jiného nákladu
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný náklad jiný")]
        public decimal CastkaNakladSkutecnostJine
        {
            get { return GetMemberValue<decimal>(nameof(CastkaNakladSkutecnostJine)); }
            set { SetMemberValue(value, nameof(CastkaNakladSkutecnostJine)); }
        }

        /// <summary>
        /// Skutečné náklady celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný náklad zboží, služby", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PohybProduktu>][^.Oid = Zakazka.Oid and Strana=-1].Sum(CastkaNaklad),0)")]
        public decimal CastkaNakladSkutecnostProdukty
        {
            get { return AXEvaluateAlias<decimal>(); }
        }


        /// <summary>
        /// Skutečná práce celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný náklad práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PohybPrace>][^.Oid = Zakazka.Oid].Sum(CastkaNaklad),0)")]
        public decimal CastkaNakladSkutecnostPrace
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Skutečný náklad celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný náklad celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("CastkaNakladSkutecnostPrace+CastkaNakladSkutecnostProdukty+CastkaNakladSkutecnostJine+CastkaNakladSubdodavky")]
        public decimal CastkaNakladSkutecnostCelkem
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Skutečná hodnota ostatního ostatních výnosu
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný výnos jiný")]
        public decimal CastkaVynosSkutecnostJine
        {
            get { return GetMemberValue<decimal>(nameof(CastkaVynosSkutecnostJine)); }
            set { SetMemberValue(value, nameof(CastkaVynosSkutecnostJine)); }
        }

        /// <summary>
        /// Skutečná práce v skutečnosti
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný výnos práce", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PohybPrace>][^.Oid = Zakazka.Oid].Sum(CastkaVynos+CestovneCastkaKc),0)")]
        public decimal CastkaVynosSkutecnostPrace
        {
            // The getter sums the loaded SkutecnostPrace collection in memory, adding revenue and
            // travel amount for each row. The alias computes the same sum in the database for use
            // in criteria.
            get { return SkutecnostPrace.Sum(x => x.CastkaVynos + x.CestovneCastkaKc); }
        }

        /// <summary>
        /// Skutečný výnosy celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný výnos zboží, služby", "n2")]
        [DevExpress.Xpo.PersistentAlias("IsNull([<PohybProduktu>][^.Oid = Zakazka.Oid and DP.JeProdej=1].Sum(CastkaVynos),0)")]
        public decimal CastkaVynosSkutecnostProdukty
        {
            // Only product movements whose DP has JeProdej = 1 count as revenue.
            get { return AXEvaluateAlias<decimal>(); }
        }


        /// <summary>
        /// Skutečná cena celkem
        /// </summary>
        [Torravio.Framework.AXBindable("Skutečný výnos celkem", "n2")]
        [DevExpress.Xpo.PersistentAlias("CastkaVynosSkutecnostPrace+CastkaVynosSkutecnostProdukty+CastkaVynosSkutecnostJine+CastkaVynosSubdodavky")]
        public decimal CastkaVynosSkutecnostCelkem
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        [Torravio.Framework.AXBindable("Skutečný náklad", "c0")]
        public decimal CenaSkutecnostNaklad { get { return GetMemberValue<decimal>(nameof(CenaSkutecnostNaklad)); } set { SetMemberValue(value, nameof(CenaSkutecnostNaklad)); } }

        [Torravio.Framework.AXBindable("Skutečný výnos", "c0")]
        public decimal CenaSkutecnostVynos { get { return GetMemberValue<decimal>(nameof(CenaSkutecnostVynos)); } set { SetMemberValue(value, nameof(CenaSkutecnostVynos)); } }

        [Torravio.Framework.AXBindable("Plánovaný náklad", "c0")]
        public decimal CenaPlanNaklad { get { return GetMemberValue<decimal>(nameof(CenaPlanNaklad)); } set { SetMemberValue(value, nameof(CenaPlanNaklad)); } }

        [Torravio.Framework.AXBindable("Plánovaný výnos", "c0")]
        public decimal CenaRozpocet { get { return GetMemberValue<decimal>(nameof(CenaRozpocet)); } set { SetMemberValue(value, nameof(CenaRozpocet)); } }

        [Torravio.Framework.AXBindable("Kalkulovaná cena", "c0")]
        public decimal CenaKalkulace { get { return GetMemberValue<decimal>(nameof(CenaKalkulace)); } set { SetMemberValue(value, nameof(CenaKalkulace)); } }

        [Torravio.Framework.AXBindable("Smluvní cena", "c0")]
        public decimal CenaPlanVynos { get { return GetMemberValue<decimal>(nameof(CenaPlanVynos)); } set { SetMemberValue(value, nameof(CenaPlanVynos)); } }





        [Torravio.Framework.AXBindable("Cena dle hodinové sazby", ShortDisplayName = "Dle hod.sazby")]
        public bool DleHodinoveSazby { get { return GetMemberValue<bool>(nameof(DleHodinoveSazby)); } set { SetMemberValue(value, nameof(DleHodinoveSazby)); } }

        /// <summary>
        /// Celkový počet hodin PRÁCE.
        /// </summary>
        [Torravio.Framework.AXBindable("Hodin práce celkem")]
        [DevExpress.Xpo.NonPersistent]
        public double HodinPraceCelkem
        {
            // Recursive: adds the record's own work hours to HodinPraceCelkem of every child, so
            // all levels of the tree are included, unlike the two-level aliases.
            get { return SkutecnostPrace.Sum(x => x.Hodin) + Children.Sum(x => x.HodinPraceCelkem); }
        }

        [Torravio.Framework.AXBindable("Skutečnost produkty včetně podzakázek")]
        [DevExpress.Xpo.MemberDesignTimeVisibility(false)]
        [System.ComponentModel.Browsable(false)]
        public DevExpress.Xpo.XPCollection<PohybProduktu> SkutecnostProduktyVcetnePodzakazek { get { return GetCollection<PohybProduktu>(); } }

        /// <summary>
        /// Supplies the collection for SkutecnostProduktyVcetnePodzakazek, which has no
        /// association. It holds product movements whose Zakazka is this record, one of its
        /// children or one of its grandchildren. Every other collection is created by the base.
        /// </summary>
        protected override DevExpress.Xpo.XPCollection<T> CreateCollection<T>(DevExpress.Xpo.Metadata.XPMemberInfo property)
        {

            if (property.Name == nameof(SkutecnostProduktyVcetnePodzakazek))
            {
                return new DevExpress.Xpo.XPCollection<T>(Session,
                    new DevExpress.Data.Filtering.BinaryOperator("Zakazka.Parent.Parent.Oid", Oid) |
                    new DevExpress.Data.Filtering.BinaryOperator("Zakazka.Parent.Oid", Oid) |
                    new DevExpress.Data.Filtering.BinaryOperator("Zakazka.Oid", Oid));
            }
            else
            {
                return base.CreateCollection<T>(property);
            }
        }

        [Torravio.Framework.AXBindable("Doklady")]
        [DevExpress.Xpo.Association("Zakazka-Doklady")]
        public DevExpress.Xpo.XPCollection<Doklad> Doklady { get { return null; } }

        [Torravio.Framework.AXBindable("Fakturace")]
        [DevExpress.Xpo.Association("Zakazka-Fakturace")]
        public DevExpress.Xpo.XPCollection<RadekFakturyVystavene> Fakturace { get { return GetCollection<RadekFakturyVystavene>(nameof(Fakturace)); } }

        [Torravio.Framework.AXBindable("Fakturace")]
        [DevExpress.Xpo.Association("Zakazka-FD")]
        public DevExpress.Xpo.XPCollection<RadekFakturyDosle> RadkyFD { get { return GetCollection<RadekFakturyDosle>(nameof(RadkyFD)); } }

        /// <summary>
        /// Returns the latest DUZP among the invoices that have a line on this record.
        /// </summary>
        [Torravio.Framework.AXBindable("DUZP poslední FV")]
        [DevExpress.Xpo.PersistentAlias("[<RadekFakturyVystavene>][Zakazka.Oid=^.Oid].Max(Faktura.DUZP)")]
        public DateTime DUZPPosledniFV => AXEvaluateAliasCached<DateTime>(nameof(DUZPPosledniFV));

        /// <summary>
        /// Poznámka zakázky
        /// </summary>
        [Torravio.Framework.AXBindable("Poznámka")]
        [DevExpress.Xpo.Size(-1)]
        public string Poznamka { get { return GetMemberValue<string>(nameof(Poznamka)); } set { SetMemberValue(value, nameof(Poznamka)); } }

        [Torravio.Framework.AXBindable("Zruš - CenaRozpocetPrace", "c0")]
        public decimal CenaRozpocetPrace { get { return GetMemberValue<decimal>(nameof(CenaRozpocetPrace)); } set { SetMemberValue(value, nameof(CenaRozpocetPrace)); } }

        [Torravio.Framework.AXBindable("Zruš - CenaRozpocetSluzby", "c0")]
        public decimal CenaRozpocetSluzby { get { return GetMemberValue<decimal>(nameof(CenaRozpocetSluzby)); } set { SetMemberValue(value, nameof(CenaRozpocetSluzby)); } }

        [Torravio.Framework.AXBindable("Zruš - Kalkulovaná cena práce", "c0")]
        public decimal CenaKalkulacePrace { get { return GetMemberValue<decimal>(nameof(CenaKalkulacePrace)); } set { SetMemberValue(value, nameof(CenaKalkulacePrace)); } }

        [Torravio.Framework.AXBindable("Zruš - Kalkulovaná cena služby", "c0")]
        public decimal CenaKalkulaceSluzby { get { return GetMemberValue<decimal>(nameof(CenaKalkulaceSluzby)); } set { SetMemberValue(value, nameof(CenaKalkulaceSluzby)); } }



        #endregion

        public int Progress
        {
            get
            {
                // Progress counts this record and its direct children only, since HodinPlanCelkem
                // and HodinSkutecnostCelkem each cover a single record. For example, plan 40 + 60
                // and actual 25 + 50 give 75 / 100 × 100 = 75. A plan of zero gives 0, and
                // Convert.ToInt32 rounds half to even, so 62.5 becomes 62.
                double planHodin = HodinPlanCelkem + Children.Sum(z => z.HodinPlanCelkem);
                double skutecnostHodin = HodinSkutecnostCelkem + Children.Sum(z => z.HodinSkutecnostCelkem);
                if (planHodin != 0)
                {
                    return System.Convert.ToInt32(skutecnostHodin / planHodin * 100);
                }
                return 0;
            }
        }


        public string NazevKorenoveZakazky
        {
            get
            {
                // Walks Parent up to the root like TopParentKod, but returns the root's Nazev.
                if (this.Parent != null)
                {
                    return Parent.NazevKorenoveZakazky;
                }
                else
                {
                    return Nazev;
                }
            }
        }


        [Torravio.Framework.AXBindable("Aktivni od měsíce")]
        public UcetniMesic AktivniOdMesice { get { return GetMemberValue<UcetniMesic>(nameof(AktivniOdMesice)); } set { SetMemberValue(value, nameof(AktivniOdMesice)); } }

        [Torravio.Framework.AXBindable("Aktivni od měsíce", "MMMM yyyy")]
        [DevExpress.Xpo.NonPersistent]
        public DateTime? AktivniOdKalendarniMesic
        {
            get { return AktivniOdMesice?.DatumOd; }
            set
            {
                // Null clears AktivniOdMesice and stops; otherwise only the date part of the value
                // is used.
                if (value == null)
                {
                    AktivniOdMesice = null;
                    return;
                }

                DateTime datum = value.Value.Date;

                // The lookup runs only when no month is set or when the date falls in a different
                // year or month. Another day of the current month therefore changes nothing and
                // raises no notification.
                if (AktivniOdMesice == null || datum.Year != AktivniOdMesice.DatumOd.Year || datum.Month != AktivniOdMesice.DatumOd.Month)
                {
                    // Picks an accounting month whose range contains the date and whose Cislo is
                    // between 1 and 12, so periods numbered outside that range are never chosen.
                    // When none matches, AktivniOdMesice becomes null.
                    AktivniOdMesice = Session.Query<UcetniMesic>().FirstOrDefault(x => x.DatumOd <= datum && datum <= x.DatumDo && x.Cislo >= 1 && x.Cislo <= 12);
                    TriggerPropertyChanged(nameof(AktivniOdKalendarniMesic));
                }
            }
        }

        [Torravio.Framework.AXBindable("Stornováno")]
        public bool Stornovano { get { return GetMemberValue<bool>(); } set { SetMemberValue(value); } }

        [Torravio.Framework.AXBindable("Aktivni po měsíc", "MMMM yyyy")]
        [DevExpress.Xpo.NonPersistent]
        public DateTime? AktivniPoKalendarniMesic
        {
            get { return AktivniPoMesic?.DatumOd; }
            set
            {
                if (value == null)
                {
                    AktivniPoMesic = null;
                    return;
                }

                DateTime datum = value.Value.Date;

                // Follows the same rules as AktivniOdKalendarniMesic, applied to AktivniPoMesic.
                if (AktivniPoMesic == null || datum.Year != AktivniPoMesic.DatumOd.Year || datum.Month != AktivniPoMesic.DatumOd.Month)
                {
                    AktivniPoMesic = Session.Query<UcetniMesic>().FirstOrDefault(x => x.DatumOd <= datum && datum <= x.DatumDo && x.Cislo >= 1 && x.Cislo <= 12);
                    TriggerPropertyChanged(nameof(AktivniPoKalendarniMesic));
                }
            }
        }

        [Torravio.Framework.AXBindable("Aktivni po měsíc")]
        public UcetniMesic AktivniPoMesic { get { return GetMemberValue<UcetniMesic>(nameof(AktivniPoMesic)); } set { SetMemberValue(value, nameof(AktivniPoMesic)); } }


        [Torravio.Framework.GodFunction]
        public static void NahrejWinklasikSouboryZakazek()
        {
            // Each Zakazka looks for a folder named after its Kod under a fixed root directory.
            NahrejWinklasikSoubory<Zakazka>("D:\\dokumenty_zakazek", x => x.Kod);
        }

        /// <summary>
        /// For every object of type T, attaches each file found in the folder that nazevSlozky
        /// names under cesta, and commits after each folder that exists.
        /// </summary>
        public static void NahrejWinklasikSoubory<T>(string cesta, Func<T, string> nazevSlozky) where T : DatovyObjekt
        {
            using (var dp = new DatovyProstor())
            {
                foreach (T dobj in dp.Query<T>().ToList())
                {
                    // The name is trimmed, and objects with a null or blank name are skipped.
                    var nazev = nazevSlozky.Invoke(dobj)?.Trim();
                    if (!string.IsNullOrWhiteSpace(nazev))
                    {
                        var pathZak = System.IO.Path.Combine(cesta, nazev);

                        // Objects without a matching folder get no attachment and cause no commit.
                        // Subfolders are not scanned, because GetFiles lists only the files
                        // directly in that folder.
                        if (System.IO.Directory.Exists(pathZak))
                        {
                            System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(pathZak);
                            System.IO.FileInfo[] Files = d.GetFiles();
                            if (Files.Any())
                            {
                                foreach (System.IO.FileInfo file in Files)
                                {
                                    dobj.PrilozSoubor(file.FullName);
                                }
                            }

                            // Committing once per object keeps earlier attachments stored if a
                            // later object throws.
                            dp.CommitChanges();
                        }
                    }
                }
            }
        }

        [Torravio.Framework.GodFunction]
        public static void PrevedZakazkyHTMLTextNAProstzTExt()
        {
            // Rewrites every Zakazka's Popis from HTML to plain text and saves each record on its
            // own.
            using (var dp = Torravio.Framework.SupervisorCore.GetSession())
            {
                foreach (Zakazka zak in dp.Query<Zakazka>().ToList())
                {
                    zak.Popis = AplikaceHelperCore.ConvertHTMLString2PlainString(zak.Popis);
                    zak.Save();
                }
            }
        }

        public static void NactiCenu()
        {
            using (var dp = new DatovyProstor())
            {
                XPCollection<Zakazka> col = new XPCollection<Zakazka>(dp);

                foreach (Zakazka zakz in col)
                {

                }
            }
        }

        /// <summary>
        /// A parent of any other type is ignored and Parent stays unchanged.
        /// </summary>
        public void SetParent(Torravio.Framework.IAXDataDescription parent)
        {
            if (parent is Zakazka)
                Parent = (Zakazka)parent;
        }

        public Torravio.Framework.IAXDataDescription GetParent() { return Parent; }

        public bool ZablokujKOprave()
        {
            return BlokovaneCisloDokladu.ZablokujKOprave(this);
        }



        [DevExpress.Xpo.Association("Zakazka-Smlouvy"), Torravio.Framework.AXBindable("Smlouvy")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<SmlouvaZakazky> Smlouvy { get { return GetCollection<SmlouvaZakazky>(nameof(Smlouvy)); } }


        [DevExpress.Xpo.Association("Zakazka-Vady"), Torravio.Framework.AXBindable("Vady a nedodělky")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<VadyZakazky> Vady { get { return GetCollection<VadyZakazky>(nameof(Vady)); } }

        [Torravio.Framework.AXBindable("GSM tasks")]
        [DevExpress.Xpo.Association("Zakazka-GsmTasks")]
        [PevnaVazba]
        public DevExpress.Xpo.XPCollection<GsmTask> GsmTasks => GetCollection<GsmTask>();

        [Torravio.Framework.AXBindable("Datum vyzvání k odběru")]
        public DateTime? DatumVyzvaniKOdberu { get { return GetMemberValue<DateTime?>(); } set { SetMemberValue(value); } }


        /// <summary>
        /// Načte číslo Jednací a datum zahájení/ukončení plánovaných prací ze smluv. Načítá se z poslední nenulové smlouvy/dodatku.
        /// </summary>
        public void NactiSmlouvuZeSmluv()
        {
            // HS_Obj comes from the first contract entry without a DodatekCislo; when there is
            // none it becomes null.
            HS_Obj = Smlouvy.Where(x => !x.DodatekCislo.HasValue).FirstOrDefault()?.SmlCislo;
            // Dates and price come from the entry with the highest DodatekCislo that has the
            // value, with a missing number counting as 0. For example, base price 100, amendment 1
            // without a price and amendment 2 with 150 give 150. Equal numbers keep collection
            // order, a missing price sets CenaPlanVynos to 0, and missing dates set the fields to
            // null.
            DatumZahajeniPlan = Smlouvy.Where(x => x.DatumPlanZahajeni.HasValue).OrderByDescending(x => x.DodatekCislo ?? 0).FirstOrDefault()?.DatumPlanZahajeni;
            DatumUkonceniPlan = Smlouvy.Where(x => x.DatumPlanUkonceni.HasValue).OrderByDescending(x => x.DodatekCislo ?? 0).FirstOrDefault()?.DatumPlanUkonceni;
            CenaPlanVynos = Smlouvy.Where(x => x.SmluvniCena.HasValue).OrderByDescending(x => x.DodatekCislo ?? 0).FirstOrDefault()?.SmluvniCena ?? 0;
        }

        public void OdesliVyzvuKVyzvednuti()
        {
            // Without a Sablona both channels are on; the template flags can only switch a channel
            // off when a template exists.
            bool odesilatEmailem = Sablona?.OdesilatVyzvuEmailem ?? true;
            bool odesilatSms = Sablona?.OdesilatVyzvuSMS ?? true;

            // Throws when the template disables both channels, before anything is sent.
            if (!odesilatEmailem && !odesilatSms)
            {
                throw new InvalidOperationException("Na šabloně servisní zakázky není povolen žádný komunikační kanál pro výzvu k odběru.");
            }

            if (odesilatEmailem)
            {
                // The report defaults to emailVyzvaKPrevzeti when the template names none, and the
                // subject contains HS_Obj.
                DatovyObjekt.OdesliEmail(this, Sablona?.ReportTeloEmailu2?.Name ?? "emailVyzvaKPrevzeti", null, o => $"Vaše objednávka č. {o.HS_Obj}");
            }

            // The email has already been sent when this check runs. An SMS that cannot be created
            // therefore throws after the email has gone out, and DatumVyzvaniKOdberu is then left
            // unset.
            if (odesilatSms && DatovyObjekt.OdesliSms(this, "smsVyzvaKPrevzeti") == null)
            {
                throw new InvalidOperationException("SMS výzvu k odběru se nepodařilo vytvořit. Zkontrolujte kontaktní telefon servisní zakázky a nastavení SMS brány.");
            }

            // Only the first successful call stamps the date; later calls send again but keep the
            // original timestamp.
            if (!DatumVyzvaniKOdberu.HasValue)
            {
                DatumVyzvaniKOdberu = DateTime.Now;
            }
        }


        /// <summary>
        /// Určí email odesílatele: nejprve email upomínek přihlášeného uživatele, poté email odesílatele ze šablony,
        /// jinak první adresu z nastavení SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP.
        /// </summary>
        public override string DejEmailOdesilatele()
        {
            // The logged-in user's EmailUpominek wins whenever it is non-blank, whatever the
            // record or template.
            if (!string.IsNullOrWhiteSpace(Uzivatel.PrihlasenehyUzivatel?.EmailUpominek))
            {
                return Uzivatel.PrihlasenehyUzivatel.EmailUpominek;
            }

            if (!string.IsNullOrWhiteSpace(Sablona?.EmailOdesilateleEmailu))
            {
                return Sablona.EmailOdesilateleEmailu;
            }

            // EmailOdesilateleSMTP may hold several addresses separated by commas. Only the first
            // piece is returned, without trimming, and a null setting gives null.
            return SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP?.Split(',').FirstOrDefault();
        }
    }
}
