/*
 * Defines the persistent activity record (event, meeting, call, task, e-mail or note) on
 * DevExpress XPO, with calendar-mapped dates, participants in Uzivatele and links to arbitrary
 * objects through GUID link rows in Objekty. Display strings such as IntervalAktivity,
 * InteligentniDatum and NazevText are computed from the stored dates and texts and are not
 * persisted. OpravVazbyPodleSubjektu trims duplicate company links down to the most specific
 * subject and only marks rows for deletion, so the caller must save. AktivitaMetaData chooses
 * icons per column or per record, and for link rows it reads values through the "Aktivita." path
 * or resolves the activity's concrete type.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Subjekt = Alvilia.Aplikace.Subjekt;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Aktivita = udánost, událost, schůzka, úkol
    /// </summary>
    [DataInfoAttribute("Aktivita")]
    public class Aktivita : DatovyObjekt
    {
        /// <summary>
        /// Bezpecnost stores these values. Volná (-1) is what the EditovatelnaAktivita alias
        /// checks, and it is what AfterConstruction assigns to new records.
        /// </summary>
        [AXEnumImagesDescription(new string[] { "Show", "Hide", "Pen" })]
        public enum PravaKAktiviteEnum
        {
            /// <summary>
            /// Většinou editace dle vazby, ale jde o Autorství
            /// </summary>
            Volná = -1, 

            /// <summary>
            /// Neomezené vazby (stačí jen 1 vazba), vidí i ostatní
            /// </summary>
            Veřejná=0,

            /// <summary>
            /// Vidí jen všichni účastníci (Autorství), chráněno i vazba na zakázku
            /// </summary>
            Soukromá = 1
        }
        /// <summary>
        /// Zobrazení aktivit v kalendáři uživatele
        /// </summary>
        /// <param name="uzivatel"></param>
        /// <returns></returns>
        public static CriteriaOperator DejCriteriaZobrazeniUzivatele(Uzivatel uzivatel = null)
        {
            // XPO evaluates both conditions against each item of Uzivatele. An activity therefore
            // matches when one participant row belongs to the given user (or the logged-in user
            // when null) and has ZobrazovatVKalendari set.
            return new ContainsOperator("Uzivatele",
                new BinaryOperator("Uzivatel.Oid", uzivatel?.Oid ?? Uzivatel.OidPrihlasenehoUzivatele) &
                new BinaryOperator("ZobrazovatVKalendari", true));
        }
        public static bool UpozornovatNaNevyplnenouVazbuAktivit;
        public static PravaKAktiviteEnum VychoziBezpecnost;
        /// <summary>
        /// The image array follows the declaration order, but AktivitaMetaData maps icons by value:
        /// Vysoká gives "High", Nizká gives "MoveDown", and Normální falls through to the other
        /// checks.
        /// </summary>
        [AXEnumImagesDescription(new string[] { null, "High", "Low" })]
        public enum PrioritaEnum
        {
            Vysoká=1,

            Normální=0,

            Nizká=-1
        }
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // Union removes duplicates, so a user who both created the activity and takes part in
            // it counts once. Null references and empty texts can remain in the list as a single
            // null entry.
            return base.DejObjektyKlicovychSlov(detailni)
                .Union(new object[] { Zakazka, Subjekt, Umisteni, Nazev, Text })
                .Union(Uzivatele.Select(x => x.Uzivatel)).ToList();
        }
        public override void AfterConstruction()
        {
            // Every new activity starts as Volná, which makes EditovatelnaAktivita true for every
            // user until the value is changed.
            Bezpecnost = PravaKAktiviteEnum.Volná;
            base.AfterConstruction();
        }
        [GodFunction]
        public static void OpravVazbyAktivitPodleSubjektu()
        {
            try
            {
                // One data space holds all repaired activities, and one Save commits them
                // together. Validations are off so that unrelated invalid records cannot block the
                // batch.
                using (var dp = new DatovyProstor())
                {
                    dp.PerformValidations = false;
                    // The filter keeps activities dated after 2014 that have more than one link
                    // with a subject. ToList fetches them before any link is deleted.
                    foreach (var q in dp.Query<Aktivita>().Where(x=>x.Datum.Year>2014 && x.Objekty.Count(y=>y.Subjekt!=null)>1).ToList())
                    {
                        Aktivita.OpravVazbyPodleSubjektu(q);
                    }
                    // A failed save is rethrown and then caught below, so the repair only logs
                    // errors and never propagates them.
                    if (!dp.Save(true))
                        throw dp.Exception;
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.LogException(exc);
            }
        }
        private DateTime _Odeslano;
        [AXBindable("Odesláno")]
        public DateTime Odeslano { get => GetMemberValue(nameof(Odeslano), ref _Odeslano); set => SetMemberValue(nameof(Odeslano), value, ref _Odeslano); }

        private string _LogOdeslani;
        [AXBindable("Log odeslání")]
        [Size(-1)]
        public string LogOdeslani { get => GetMemberValue(nameof(LogOdeslani), ref _LogOdeslani); set => SetMemberValue(nameof(LogOdeslani), value, ref _LogOdeslani); }

        private AutomatickyEmail _Automat;
        [AXBindable("Automat")]
        public AutomatickyEmail Automat { get => GetMemberValue(nameof(Automat), ref _Automat); set => SetMemberValue(nameof(Automat), value, ref _Automat); }

        private AXGUID _DataAutomatickehoEmailu;
        [AXBindable("DataAutomatickehoEmailu")]
        public AXGUID DataAutomatickehoEmailu { get => GetMemberValue(nameof(DataAutomatickehoEmailu), ref _DataAutomatickehoEmailu); set => SetMemberValue(nameof(DataAutomatickehoEmailu), value, ref _DataAutomatickehoEmailu); }

        /// <summary>
        /// The method reduces each company's group of links to one survivor plus all person links.
        /// Example group [Firma F, Pobocka P, Osoba O]: F starts as the candidate, P replaces it
        /// (branch beats company), then O wins and the loop stops. F and P are deleted and O is
        /// kept.
        /// </summary>
        public static void OpravVazbyPodleSubjektu(Aktivita data)
        {
            // Opracija pro emaily typu Aktualita
            // Problém zde je správná identifikace podjektu u vazby emailové aktivity
            // Objem by se vždy měl nacházet v nejmenším subjektu
            if (data != null)
            {
                // The key is the company of the linked subject. Links without a subject share the
                // null key, and the check below skips that group.
                foreach (var spolecneSubjekty in data.Objekty.GroupBy(x => x.Subjekt?.Firma))
                {
                    if (spolecneSubjekty.Count() > 1 && spolecneSubjekty.Key != null)
                    {
                        VazbaAktivityNaGUID jedinecnyZaznam = null;
                        foreach (var spolecnyZaznam in spolecneSubjekty)
                        {
                            // The first link in the group becomes the initial candidate.
                            if (jedinecnyZaznam == null || jedinecnyZaznam.Subjekt == null)
                                jedinecnyZaznam = spolecnyZaznam;
                            else
                            {
                                // Objem může vést buď na konkretní osobu - v tom případě preferovat osobu (omg)
                                if (spolecnyZaznam.Subjekt?.Podsubjekt is Osoba)
                                {
                                    // A person link is always preferred, and the scan stops at the
                                    // first one found.
                                    jedinecnyZaznam = spolecnyZaznam;
                                    break; // Nemelo by se stat, ale je moznost, kdy budou v zaznamu DVE aktivni osoby, v tom pripade bude vazba na prvni dostupnou
                                }
                                // Nejednáme o osobu, musí jít o pobočku, s tím že v jedinecnem zaznamu je FIRMA, v tom případě opravit
                                if (jedinecnyZaznam.Subjekt.Podsubjekt is Firma && spolecnyZaznam.Subjekt?.Podsubjekt is Pobocka)
                                {
                                    // A company candidate gives way to a branch. Once a branch is
                                    // the candidate, later branches do not replace it.
                                    jedinecnyZaznam = spolecnyZaznam;
                                    continue;
                                }
                                // V opacném pripade necinime nic
                            }

                        }
                        if(jedinecnyZaznam.Subjekt != null)
                        {
                            // Person links survive even when they were not chosen. Session.Delete
                            // only marks the rows, and they are removed when the session is saved.
                            data.Session.Delete(
                                spolecneSubjekty.Where(x => x.Subjekt?.Podsubjekt is not Osoba && x != jedinecnyZaznam)
                                .ToList());
                        }
                    }
                }

            }
        }

        public Aktivita(Session session) : base(session)
        {
        }

        public override string DejKratkyPopis()
        {
            // The short description is the title alone, which may be null.
            return Nazev;
        }

        public override void NastavPripominku(Pripominka pripominka)
        {
            base.NastavPripominku(pripominka);
            // A future start is used as the reminder time. Once the start has passed, the end time
            // is used instead.
            pripominka.CasAktivity = DatumOd > DateTime.Now ? DatumOd : DatumDo;
        }

        public override bool PouzivaPravaNaUzivatele => true;

        /// <summary>
        /// The alias serves both queries and in-memory reads. The activity is editable when the
        /// logged-in user is its creator or when Bezpecnost is Volná.
        /// </summary>
        [PersistentAlias("iif(JePrihlasenyUzivatel(Uzivatel) or Bezpecnost = -1,true,false)")]
        public bool EditovatelnaAktivita => AXEvaluateAlias<bool>(nameof(EditovatelnaAktivita), true, false);

        /// <summary>
        /// Only the creator in Uzivatel counts as owner. Participants in Uzivatele do not.
        /// </summary>
        [PersistentAlias("iif(JePrihlasenyUzivatel(Uzivatel),true,false)")]
        public bool JsemMajitelem => AXEvaluateAlias<bool>(nameof(JsemMajitelem), true, false);

        private bool _Precteno;
        [AXBindable("Prečteno")]
        public bool Precteno { get => GetMemberValue(nameof(Precteno), ref _Precteno); set => SetMemberValue(nameof(Precteno), value, ref _Precteno); }

        private string _Umisteni;
        [AXBindable("Umístění")]
        public string Umisteni { get => GetMemberValue(nameof(Umisteni), ref _Umisteni); set => SetMemberValue(nameof(Umisteni), value, ref _Umisteni); }

        private string _Nazev;
        [AXBindable("Název")]
        [Size(256)]
        [AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Subject)]
        [Sablona]
        [Kopirovat]
        public string Nazev { get => GetMemberValue(nameof(Nazev), ref _Nazev); set => SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        private DateTime _DatumOd;
        /// <summary>
        /// Datum a čas začátku aktivity
        /// </summary>
        [AXBindable("Začátek")]
        [AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Start)]
        public DateTime DatumOd { get => GetMemberValue(nameof(DatumOd), ref _DatumOd); set => SetMemberValue(nameof(DatumOd), value, ref _DatumOd); }
        private DateTime _DatumDo;
        /// <summary>
        /// Datum a čas ukončení aktivity
        /// </summary>
        [AXBindable("Konec")]
        [AXCalendar(AXCalendarAttribute.CalendarMappingEnum.End)]
        public DateTime DatumDo { get => GetMemberValue(nameof(DatumDo), ref _DatumDo); set => SetMemberValue(nameof(DatumDo), value, ref _DatumDo); }

        /// <summary>
        /// Interval aktivity
        /// </summary>
        [NonPersistent]
        [AXBindable("Interval")]
        [MemberDesignTimeVisibility(true)]
        public string IntervalAktivity
        {
            get
            {
                // Example: 3.5. 9:00 to 3.5. 10:30 gives the full start followed by "- 10:30". A
                // start equal to the end gives the start alone, and different days give two full
                // dates.
                var od = DatumOd;
                var Do = DatumDo;
                // The calendar day is compared field by field, so only the time of day can differ
                // within this branch.
                if (od.Month == Do.Month && od.Year == Do.Year && od.Day == Do.Day)
                {
                    if (od.TimeOfDay == Do.TimeOfDay)
                        return ConvertToDateTime(od);

                    else
                        return $"{ConvertToDateTime(od)} - {Do.ToString("H:mm")}";
                }
                // ConvertToDateTime returns null for DateTime.MinValue, and that part of the
                // string then comes out empty.
                return $"{ConvertToDateTime(od)} - {ConvertToDateTime(Do)}";
            }
        }
        /// <summary>
        /// Datum a čas aktivity
        /// </summary>
        [NonPersistent]
        [AXBindable("Kdy")]
        public string InteligentniDatum
        {
            get
            {
                // An unset start gives null instead of a year-1 date.
                if (DatumOd == DateTime.MinValue)
                    return null;

                // Midnight counts as "no time": a start today at 0:00 gives "dnes", and any other
                // time today gives only the clock time.
                if (DatumOd.Date == DateTime.Today)
                    return DatumOd.TimeOfDay == TimeSpan.Zero ? "dnes" : DatumOd.ToString("H:mm");
                // Dates in the current year omit the year. Other years include it, and midnight
                // again drops the time part.
                if (DateTime.Today.Year == DatumOd.Year)
                    return DatumOd.TimeOfDay == TimeSpan.Zero ? DatumOd.ToString("ddd d.M.") : DatumOd.ToString("ddd d.M. H:mm");
                else
                    return DatumOd.TimeOfDay == TimeSpan.Zero ? DatumOd.ToString("ddd d.M.yyyy") : DatumOd.ToString("ddd d.M.yyyy H:mm");
            }
        }

        [NonPersistent]
        [AXBindable("Popis aktivity")]
        [MemberDesignTimeVisibility(true)]
        public string NazevText
        {
            get
            {
                var text = Text;
                // " - " is inserted only when both title and text are non-blank. Example: Nazev "
                // Call " and Text "notes" give "Call - notes", while a blank Text gives just
                // "Call".
                return $"{Trim(Nazev)}{(string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(Nazev) ? "" : " - ")}{Trim(text)}";
            }
        }

        [NonPersistent]
        [AXBindable("Popis aktivity bez emailu")]
        [MemberDesignTimeVisibility(true)]
        public string NazevTextBezEmailu => this is EmailovaZprava ? ThisString : DlouhyPopis;

        /// <summary>
        /// Null-safe trimming that returns null for null input, so the interpolation in NazevText
        /// renders nothing.
        /// </summary>
        public string Trim(string s)
        {
            if (s == null)
                return null;

            return s.Trim();
        }
        [NonPersistent]
        [AXBindable("Editace")]
        [MemberDesignTimeVisibility(true)]
        public string PopisKdyKdo
        {
            get
            {
                return $"{InteligentniDatum} - {Uzivatel}";
            }
        }

        private bool _Archiv;
        [AXBindable("Archiv")]
        public bool Archiv { get => GetMemberValue(nameof(Archiv), ref _Archiv); set => SetMemberValue(nameof(Archiv), value, ref _Archiv); }

        /// <summary>
        /// Unlike InteligentniDatum, this prints the time whenever withTime is true, even at
        /// midnight, and it never says "dnes".
        /// </summary>
        public string ConvertToDateTime(DateTime datum, bool withTime = true)
        {
            if (datum == DateTime.MinValue)
                return null;
            else if (DateTime.Today.Year == datum.Year)
                return withTime ? datum.ToString("ddd d.M. H:mm") : datum.ToString("ddd d.M.");
            else
                return withTime ? datum.ToString("ddd d.M.yyyy H:mm") : datum.ToString("ddd d.M.yyyy");
        }

        /// <summary>
        /// Work records are detached, not deleted, so they outlive the activity. ToList copies the
        /// association first, because setting item.Aktivita to null changes the collection being
        /// iterated.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();

            // Odebrat odkaz na aktivitu
            foreach (var item in this.PohybyPrace.ToList())
            {
                item.Aktivita = null;
            }
        }
        private bool _Celodenni;
        [AXBindable("Celodenní")]
        [AXCalendar(AXCalendarAttribute.CalendarMappingEnum.AllDayEvent)]
        public bool Celodenni { get => GetMemberValue(nameof(Celodenni), ref _Celodenni); set => SetMemberValue(nameof(Celodenni), value, ref _Celodenni); }

        private Uzivatel _Uzivatel;
        [AXBindable("Pořídil")]
        public Uzivatel Uzivatel { get => GetMemberValue(nameof(Uzivatel), ref _Uzivatel); set => SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel); }


        private PravaKAktiviteEnum _Bezpecnost;
        [AXBindable("Bezpečnost")]
        [Sablona]
        public PravaKAktiviteEnum Bezpecnost { get => GetMemberValue(nameof(Bezpecnost), ref _Bezpecnost); set => SetMemberValue(nameof(Bezpecnost), value, ref _Bezpecnost); }

        /// <summary>
        /// A link matches only when the registered type of its target equals T exactly, so links to
        /// derived types are skipped. A conversion that fails yields null in the result.
        /// </summary>
        public IEnumerable<T> DejObjektyVazeb<T>() where T: DatovyObjekt
        {
            return Objekty.Where(x => x.Objekt != null && x.Objekt.DataInfo.XPObjectType.SystemType == typeof(T)).Select(x => x.Objekt.DejDatovyObjekt() as T);
        }
        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum { get => GetMemberValue(nameof(Datum), ref _Datum); set => SetMemberValue(nameof(Datum), value, ref _Datum); }

        public void PridejVazbuNaObjekt(DatovyObjekt objekt)
        {
            // Objects that do not generate a GUID cannot be linked and are ignored silently.
            if (objekt == null || !objekt.GenerujeGUID)
                return;

            // Comparing by GUID keeps one link per object, so repeated calls do not add
            // duplicates.
            if (Objekty.Any(x => x.Objekt != null && x.Objekt.GUID == objekt.GUID.GUID))
                return; // Již existuje

            // The object is reloaded in this activity's session so that the new link row and its
            // target share a session. If the object is not found there, no link is added.
            objekt = objekt.GetDataObject(Session) as DatovyObjekt;

            if (objekt != null)
                Objekty.Add(new VazbaAktivityNaGUID(Session) { Objekt = objekt.GUID });
        }

        public void OdeberVazbuNaObjekt(DatovyObjekt objekt)
        {
            if (objekt == null || !objekt.GenerujeGUID)
                return;

            // Only the first matching link is deleted. Duplicate links created by other paths
            // would remain.
            var vazba = Objekty.FirstOrDefault(x => x.Objekt != null && x.Objekt.GUID == objekt.GUID.GUID);

            vazba?.Delete();
        }

        /// <summary>
        /// The link rows that OpravVazbyPodleSubjektu groups and prunes, and that DejObjektyVazeb,
        /// PridejVazbuNaObjekt and OdeberVazbuNaObjekt read and change.
        /// </summary>
        [AXBindable(nameof(Objekty))]
        [Association("Aktivita-Vazba")]
        [PevnaVazba]
        public XPCollection<VazbaAktivityNaGUID> Objekty
        {
            get { return GetCollection<VazbaAktivityNaGUID>(nameof(Objekty)); }
        }
        private PrioritaEnum _Priorita;
        [AXBindable("Priorita")]
        [Sablona]
        public PrioritaEnum Priorita { get => GetMemberValue(nameof(Priorita), ref _Priorita); set => SetMemberValue(nameof(Priorita), value, ref _Priorita); }

        private bool _MaPrilohy;
        [AXBindable("MaPrilohy")]
        public bool MaPrilohy { get => GetMemberValue(nameof(MaPrilohy), ref _MaPrilohy); set => SetMemberValue(nameof(MaPrilohy), value, ref _MaPrilohy); }


        [NonPersistent]
        public int? BarvaKategorie => Kategorie?.Barva;
        private KategorieAktivity _Kategorie;
        [AXBindable("Kategorie")]
        [Sablona]
        public KategorieAktivity Kategorie { get => GetMemberValue(nameof(Kategorie), ref _Kategorie); set => SetMemberValue(nameof(Kategorie), value, ref _Kategorie); }

        /// <summary>
        /// In queries the alias matches only the exact EmailovaZprava type. In memory the is test
        /// also matches types derived from it.
        /// </summary>
        [AXBindable("Je email. zpráva")]
        [PersistentAlias("IsExactType(This,'Alvilia.Aplikace.EmailovaZprava')")]
        public bool JeEmailovaZprava => this is EmailovaZprava;

        private string _Text;
        [AXBindable("Text")]
        [Size(1024)]
        public string Text { get => GetMemberValue(nameof(Text), ref _Text); set => SetMemberValue(nameof(Text), value, ref _Text); }


        private bool _Koncept;
        [AXBindable("Koncept")]
        public bool Koncept { get => GetMemberValue(nameof(Koncept), ref _Koncept); set => SetMemberValue(nameof(Koncept), value, ref _Koncept); }


        public override string DejDlouhyPopis()
        {
            return NazevText;
        }
        /// <summary>
        /// Each activity's GUID record is refreshed and saved one at a time, in the same session
        /// that enumerates them.
        /// </summary>
        [GodFunction]
        public static void UpdateDescription()
        {
            using (var sn = SupervisorCore.GetSession())
            {
                foreach (var ak in sn.Query<Aktivita>())
                {
                    ak.RefreshAXGUID();
                    ak.Save();
                }
            }
        }

        /// <summary>
        /// The body is loaded only when it is first read, so list queries do not fetch large texts.
        /// </summary>
        [DelayedAttribute]
        [AXBindable("Tělo", Delayed = true)]
        [Size(-1)]
        [Sablona]
        public string Telo
        {
            get { return GetDelayedPropertyValue<string>(nameof(Telo)); }
            set
            {
                // When the setter reports true, the backing field of Text is cleared directly.
                // This bypasses SetMemberValue, so no change notification is raised for Text.
                if (SetDelayedPropertyValue<string>(nameof(Telo), value))
                {
                    // Zrusit text
                    _Text = null;
                }
            }
        }
        [AXBindable("Synchronizovat")]
        [NonPersistent]
        public bool Synchronizovat
        {
            // The flag belongs to the logged-in user's participant row. It reads false when that
            // user is not a participant, and setting it then does nothing.
            get => Uzivatele?.Any(x => x.Uzivatel?.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.SynchronizovatOutlook == true) == true;
            set
            {
                var us = Uzivatele?.FirstOrDefault(x => x.Uzivatel?.Oid == Uzivatel.OidPrihlasenehoUzivatele);
                if (us != null)
                    us.SynchronizovatOutlook = value;
            }
        }

        [AXBindable("Uživatelé")]
        [Association("Aktivita-Uzivatele")]
        [PevnaVazba]
        [Sablona]
        public XPCollection<UzivatelAktivity> Uzivatele
        {
            get { return GetCollection<UzivatelAktivity>(nameof(Uzivatele)); }
        }



        /// <summary>
        /// The participant rows carry their own flag of this name, and that one is what
        /// DejCriteriaZobrazeniUzivatele filters on.
        /// </summary>
        private bool _ZobrazovatVKalendari;
        /// <summary>
        /// True - zobrazovat v muj kalendář
        /// </summary>
        [AXBindable("Zobrazovat v kalendáři")]
        [Sablona]
        public bool ZobrazovatVKalendari { get => GetMemberValue(nameof(ZobrazovatVKalendari), ref _ZobrazovatVKalendari); set => SetMemberValue(nameof(ZobrazovatVKalendari), value, ref _ZobrazovatVKalendari); }


        private Zakazka _Zakazka;
        [AXBindable("Zakazka")]
        public Zakazka Zakazka { get => GetMemberValue(nameof(Zakazka), ref _Zakazka); set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }


        private Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        public Subjekt Subjekt { get => GetMemberValue(nameof(Subjekt), ref _Subjekt); set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }

        /// <summary>
        /// The alias takes the maximum company name across links in queries, while the in-memory
        /// getter uses the first link and returns null when that link has no subject.
        /// </summary>
        [AXBindable("Firma")]
        [PersistentAlias("Objekty[Subjekt is not null].Max(Subjekt.Firma.Nazev)")]
        public string FirmaNazev => Objekty.FirstOrDefault()?.Subjekt?.Firma.Nazev;

        /// <summary>
        /// In queries the alias returns the subject with the highest Oid among this activity's
        /// links. In memory the getter returns the subject of the first link, which may be a
        /// different one.
        /// </summary>
        [AXBindable("Subjekt2")]
        [PersistentAlias("[<VazbaOsoby>][Oid=[<VazbaAktivityNaGUID>][Subjekt is not null and Aktivita.Oid=^.^.Oid].max(Subjekt.Oid)].Single()")]
        public VazbaOsoby Subjekt2 => Objekty.FirstOrDefault()?.Subjekt;

        /// <summary>
        /// OnDeleting clears these records' reference to the activity instead of deleting them.
        /// </summary>
        [AXBindable("Výkaz práce")]
        [Association("Aktivita-PohybyPrace")]
        [PevnaVazba]
        public XPCollection<PohybPrace> PohybyPrace
        {
            get { return GetCollection<PohybPrace>(nameof(PohybyPrace)); }
        }

        [AXBindable("Plán práce")]
        [Association("Aktivita-PozadavkyPrace")]
        [PevnaVazba]
        public XPCollection<PozadavekNaPraci> PozadavkyPrace
        {
            get { return GetCollection<PozadavekNaPraci>(nameof(PozadavkyPrace)); }
        }
    }


    /// <summary>
    /// Proxy třída pro klienta
    /// </summary>
    [AXProxy(typeof(Aktivita))]
    public class AktivitaMetaData : AktivitaMetaData<Aktivita>
    {
    }

    /// <summary>
    /// Icons are resolved for a column (propertyName set) or for a whole record (propertyName
    /// null). Link rows (VazbaAktivityNaGUID) are handled by reading the activity's values through
    /// the "Aktivita." prefix.
    /// </summary>
    public class AktivitaMetaData<T> : Metadata<T> where T : Aktivita
    {
        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            if (propertyName != null)
            {
                if (propertyName.Contains(nameof(Aktivita.Kategorie)))
                {
                    // A stored category color gives an icon name "color#<value>". Without one, the
                    // base metadata decides.
                    string namekat = nameof(Aktivita.Kategorie) + ".Barva";
                    // Vazba na aktivitu
                    if (data?.DataType == typeof(VazbaAktivityNaGUID))
                    {
                        namekat = nameof(Aktivita) + "." + nameof(Aktivita.Kategorie) + ".Barva";
                    }
                    var barvaKategorie = data?.GetValue<int?>(namekat, null, false);
                    if (barvaKategorie == null)
                        return base.GetImageName(propertyName, data);
                    else
                        return $"color#{barvaKategorie}";
                }
                if (propertyName.Contains("Smer"))
                {
                    // A null direction shows "Mail", Odeslaná shows "Redo", and any other
                    // direction shows "Download".
                    var smer = data?.GetValue<SmerPostyEnum?>(propertyName, null, false);
                    if (smer == null)
                        return "Mail";
                    else
                        return smer == SmerPostyEnum.Odeslaná ? "Redo" : "Download";
                }



                if (data?.DataType == typeof(VazbaAktivityNaGUID))
                {
                    // From here on, link rows read the activity's members through the Aktivita
                    // navigation path.
                    propertyName = nameof(Aktivita) + "." + propertyName;
                }
                // Without data (a column header) the attachment icon is always shown. For a row it
                // appears only when the flag is true, and otherwise the later checks run.
                if (propertyName.Contains(nameof(Aktivita.MaPrilohy)))
                {
                    if (data == null)
                        return "Attachment";
                    else if (data.GetValue<bool>(propertyName, false))
                        return "Attachment";
                }
                if (propertyName.Contains(nameof(Aktivita.Priorita)))
                {
                    if (data == null)
                        return "High";
                    // A missing value counts as Normální, which has no icon here and falls through
                    // to the remaining checks.
                    var prior = data.GetValue<Aktivita.PrioritaEnum>(propertyName, Aktivita.PrioritaEnum.Normální);
                    if (prior == Aktivita.PrioritaEnum.Vysoká)
                        return "High";
                    else if (prior == Aktivita.PrioritaEnum.Nizká)
                        return "MoveDown";
                }
                if(data == null && propertyName.Contains(nameof(Aktivita.Kategorie)))
                {
                    return "Colors";
                }
                // A DataInfo column takes the icon of the whole record through the propertyName ==
                // null branch.
                if (propertyName.Contains(nameof(Aktivita.DataInfo)))
                {
                    return GetImageName(null, data);
                }
            }
            if(propertyName == null && data != null)
            {
                
                var type = data.DataType;
                if (data.DataType == typeof(VazbaAktivityNaGUID))
                {
                    // For a link row, the concrete activity type is looked up from its DataInfo
                    // Oid. Zero means none was found, and the row's own type is kept.
                    var oid = data.GetValue<int>("Aktivita.DataInfo.Oid");
                    if (oid != 0)
                    {
                        type = SupervisorKlasikCore.DejTypDat(oid);
                    }
                }

                var meta = SupervisorCore.GetMetadata(type);
                // Delegating only to a different metadata instance lets subtypes supply their own
                // icon without this instance calling itself again.
                if (meta != null && meta != this)
                {
                    return meta.GetImageName(null, data);
                }
            }
            // A record with no more specific icon shows the generic calendar icon.
            if (propertyName == null)
                return "Calendar";
            return base.GetImageName(propertyName, data);
        }


        /// <summary>
        /// Asked about the whole object, the metadata offers the six concrete activity types to
        /// choose from. For a property, the base metadata decides.
        /// </summary>
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            if (propertyName != null)
                return base.GetAssignableDataTypes(propertyName);
            else
                return new List<Type>() { typeof(Udalost), typeof(Schuzka), typeof(TelefonniHovor), typeof(Ukol), typeof(EmailovaZprava), typeof(Poznamka) };
        }
    }

}
