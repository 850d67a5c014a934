/*
 * Osoba is the persistent XPO entity for a natural person, built on Subjekt, holding identity,
 * document, residence, work-permit, insurance and health data. Most fields are plain persisted
 * values read and written through GetMemberValue/SetMemberValue or
 * GetPropertyValue/SetPropertyValue. Contact data lives on a VazbaOsoby link where the person is
 * both Nadsubjekt and Podsubjekt (SoukromaVazba), and CreateMember builds it on demand. Funkce and
 * Pozice pass through to VychoziVazba. KontaktyOsob caches contacts flattened from every Vazby
 * entry and is brought back in line only by ZaktualizujKontakty. CeleJmeno both builds and parses
 * the displayed name, and the short, long and keyword descriptions are built on it.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Osoba"), Obrazek("customer")]
    public class Osoba : Subjekt
    {
        #region private

        /// <summary>
        /// Backing fields for the properties below, passed by reference into GetMemberValue and
        /// SetMemberValue; the rezidentství and later properties keep no field here and go through
        /// GetPropertyValue/SetPropertyValue instead.
        /// </summary>
        VazbaOsoby _SoukromaVazba;
        /// <summary>
        /// Cache behind KontaktyOsob; it stays null until that getter first runs and is never
        /// persisted itself.
        /// </summary>
        DevExpress.Xpo.XPCollection<KontakBase> _Kontakty;
        string _Titul, _TitulPred, _TitulZa;
        DateTime? _DatumNarozeni;
        string _RodneCislo;
        string _Prijmeni, _Jmeno;
        string _CisloRP;
        string _CisloCP;
        string _CisloOP;
        string _RodnePrijmeni;
        string _DrivejsiPrijmeni;
        PohlaviEnum? _Pohlaví;
        string _MistoNarozeni;
        string _OkresNarozeni;
        Zeme _StatniPrislusnost;
        Zeme _StatNarozeni;
        RodinnyStavEnum? _RodinnyStav;
        Osoba _Manzelka;
        string _NejvyssiVzdelani;
        KlasifikaceVzdelani _KlasifikaceVzdelani;
        string _ZnalostJazyku;
        ZdravotniPostizeniEnum _ZdravotniPostizeni;

        #endregion private

        /// <summary>
        /// XPO needs this session constructor to create new instances and to load stored ones.
        /// </summary>
        public Osoba(DevExpress.Xpo.Session session) : base(session) { }

        /// <summary>
        /// Not stored on the person: reads give null and writes are silently dropped while
        /// VychoziVazba is null.
        /// </summary>
        [AXBindable]
        [DevExpress.Xpo.NonPersistent]
        public FunkceOsoby Funkce
        {
            get => VychoziVazba?.Funkce;

            set
            {
                if (VychoziVazba is not null)
                    VychoziVazba.Funkce = value;
            }
        }

        /// <summary>
        /// Same pass-through as Funkce: the value lives on the default link, so without
        /// VychoziVazba there is nothing to read or write.
        /// </summary>
        [AXBindable]
        [DevExpress.Xpo.NonPersistent]
        public string Pozice
        {
            get => VychoziVazba?.Pozice;

            set
            {
                if (VychoziVazba is not null)
                    VychoziVazba.Pozice = value;
            }
        }

        /// <summary>
        /// The alias prefers the representative of the default link's parent subject and falls back
        /// to Firma's representative when that one is null; the value comes from evaluating the
        /// alias, not from a stored column.
        /// </summary>
        [AXBindable("Obchodní zástupce nadsubjektu")]
        [PersistentAlias("iif(VychoziVazba.Nadsubjekt.ObchodniZastupce is null, Firma.ObchodniZastupce.Nazev, VychoziVazba.Nadsubjekt.ObchodniZastupce.Nazev)")]
        public string ObchodniZastupceNadSubjektu => this.AXEvaluateAliasCached<string>(nameof(ObchodniZastupceNadSubjektu), false);

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// Lets a caller ask for a related object by property name. Each of the four contact names
        /// makes sure SoukromaVazba exists and then creates the matching member on it;
        /// base.CreateMember runs afterwards for every name, including those handled here.
        /// </summary>
        public override void CreateMember(string propertyName)
        {
            if (propertyName == nameof(SoukromaVazba) && SoukromaVazba == null)
            {
                // Unlike the branches below, this one creates the self link without making it
                // VychoziVazba.
                SoukromaVazba = new VazbaOsoby(this.Session) { Nadsubjekt = this, Podsubjekt = this };
            }

            // A person's address, phones and email are held on SoukromaVazba, so asking for Sidlo
            // is forwarded to the link's own Sidlo.
            if (propertyName == nameof(Sidlo))
            {
                if (SoukromaVazba is null)
                {
                    // The chained assignment puts the same new link into both SoukromaVazba and
                    // VychoziVazba, so a person without any link gets their private link as the
                    // default.
                    VychoziVazba = SoukromaVazba = new VazbaOsoby(Session) { Nadsubjekt = this, Podsubjekt = this };
                }
                SoukromaVazba.CreateIfNull(nameof(SoukromaVazba.Sidlo));
            }

            if (propertyName == nameof(VychoziTelefon1))
            {
                if (SoukromaVazba is null)
                {
                    VychoziVazba = SoukromaVazba = new VazbaOsoby(Session) { Nadsubjekt = this, Podsubjekt = this };
                }
                SoukromaVazba.CreateIfNull(nameof(SoukromaVazba.Telefon1));
            }
            if (propertyName == nameof(VychoziEmail))
            {
                if (SoukromaVazba is null)
                {
                    VychoziVazba = SoukromaVazba = new VazbaOsoby(Session) { Nadsubjekt = this, Podsubjekt = this };
                }
                SoukromaVazba.CreateIfNull(nameof(SoukromaVazba.Email));
            }
            if (propertyName == nameof(VychoziTelefon2))
            {
                if (SoukromaVazba is null)
                {
                    VychoziVazba = SoukromaVazba = new VazbaOsoby(Session) { Nadsubjekt = this, Podsubjekt = this };
                }
                SoukromaVazba.CreateIfNull(nameof(SoukromaVazba.Telefon2));
            }

            base.CreateMember(propertyName);
        }

        /// <summary>
        /// Calls the base deletion first and then deletes the meeting links in Schuzky explicitly.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();

            // smazání schůzek. V nastavení XPO není správně z nějakého důvodu, přesto areference není pravý typ vazby v XPO
            Session.Delete(Schuzky);
        }

        /// <summary>
        /// Built once from every link in Vazby. LoadingEnabled = false keeps XPO from filling the
        /// collection from the database, so it holds exactly the contacts added here. Later changes
        /// to the links' Kontakty are not reflected until ZaktualizujKontakty runs.
        /// </summary>
        [AXBindable("Kontakty")]
        public DevExpress.Xpo.XPCollection<KontakBase> KontaktyOsob
        {
            get
            {
                if (_Kontakty == null)
                {
                    _Kontakty = new DevExpress.Xpo.XPCollection<KontakBase>(this.Session) { LoadingEnabled = false };
                    // A contact that sits in two links is added twice here, since no duplicate
                    // check is made on this first build.
                    foreach (var vazba in Vazby)
                    {
                        foreach (var kontakt in vazba.Kontakty)
                        {
                            _Kontakty.Add(kontakt);
                        }
                    }
                }
                return _Kontakty;
            }
        }

        /// <summary>
        /// Při přidání nového kontaktu do kolekce či odebrání kontaktu z kolekce jsou kotakty v kolekci neaktuální.
        /// K aktualizaci je nutno tuto metodu zavolat ručně.
        /// </summary>
        public void ZaktualizujKontakty()
        {
            // Works by elimination: prebyva starts as a copy of the whole cache, and every contact
            // still found on some link is struck from it, so what is left afterwards is stale.
            // Reading KontaktyOsob here builds the cache if it is still null, and in that case the
            // pass changes nothing.
            List<KontakBase> prebyva = KontaktyOsob.ToList();

            foreach (var vazba in Vazby)
            {
                foreach (var kontakt in vazba.Kontakty)
                {
                    // Compares by reference and scans the cache for each contact, so the cost
                    // grows with links × contacts × cache size. Worked example: cache {A, B},
                    // links now hold {B, C}; C is added, B is struck from prebyva, A is left over
                    // and removed, giving {B, C}.
                    if (KontaktyOsob.Any(x => x == kontakt) == false)
                    {
                        KontaktyOsob.Add(kontakt);
                    }
                    else
                    {
                        prebyva.Remove(kontakt);
                    }
                }
            }
            // Removal runs after the scan because it works on a separate list and does not change
            // KontaktyOsob while it is being searched.
            foreach (var pr in prebyva)
            {
                KontaktyOsob.Remove(pr);
            }
        }

        [AXBindable("Jméno")]
        public string Jmeno { get => GetMemberValue(ref _Jmeno); set => SetMemberValue(value, ref _Jmeno); }

        [AXBindable("Příjmení")]
        public string Prijmeni { get => GetMemberValue(ref _Prijmeni); set => SetMemberValue(value, ref _Prijmeni); }

        [AXBindable("Rodné přimení")]
        public string RodnePrijmeni { get => GetMemberValue(ref _RodnePrijmeni); set => SetMemberValue(value, ref _RodnePrijmeni); }

        [AXBindable("Dřívější přijmení")]
        public string DrivejsiPrijmeni { get => GetMemberValue(ref _DrivejsiPrijmeni); set => SetMemberValue(value, ref _DrivejsiPrijmeni); }

        /// <summary>
        /// Size(11) caps the stored column for the birth number at 11 characters.
        /// </summary>
        [AXBindable("Rodné číslo"), Size(11), Sensitive]
        public string RodneCislo { get => GetMemberValue(ref _RodneCislo); set => SetMemberValue(value, ref _RodneCislo); }

        [AXBindable("Řidičský průkaz", ShortDisplayName = "ŘP"), Sensitive]
        public string CisloRP { get => GetMemberValue(ref _CisloRP); set => SetMemberValue(value, ref _CisloRP); }

        [AXBindable("Cestovní pas", ShortDisplayName = "CP"), Sensitive]
        public string CisloCP { get => GetMemberValue(ref _CisloCP); set => SetMemberValue(value, ref _CisloCP); }

        [AXBindable("Občanský průkaz", ShortDisplayName = "OP"), Sensitive]
        public string CisloOP { get => GetMemberValue(ref _CisloOP); set => SetMemberValue(value, ref _CisloOP); }

        /// <summary>
        /// Titul is limited to 30 characters and acts as a fallback before-name title in CeleJmeno
        /// when TitulPred is blank.
        /// </summary>
        [AXBindable("Titul"), DevExpress.Xpo.Size(30)]
        public string Titul { get => GetMemberValue(ref _Titul); set => SetMemberValue(value, ref _Titul); }

        [AXBindable("Titul před")]
        public string TitulPred { get => GetMemberValue(ref _TitulPred); set => SetMemberValue(value, ref _TitulPred); }

        [AXBindable("Titul za")]
        public string TitulZa { get => GetMemberValue(ref _TitulZa); set => SetMemberValue(value, ref _TitulZa); }

        [AXBindable("Datum narození")]
        public DateTime? DatumNarozeni { get => GetMemberValue(ref _DatumNarozeni); set => SetMemberValue(value, ref _DatumNarozeni); }

        [AXBindable("Pohlaví")]
        public PohlaviEnum? Pohlaví { get => GetMemberValue(ref _Pohlaví); set => SetMemberValue(value, ref _Pohlaví); }

        /// <summary>
        /// The association name must match the one on the opposite member in Zamestnanec for XPO to
        /// pair the two ends.
        /// </summary>
        [DevExpress.Xpo.Association("Osoba-Zamestanec"), DevExpress.Xpo.DisplayName("Zaměstnání")]
        public DevExpress.Xpo.XPCollection<Zamestnanec> Zamestnanci => GetCollection<Zamestnanec>();

        /// <summary>
        /// AfterConstruction runs only for newly created objects, not for ones loaded from the
        /// database, so only new persons start with JeOdberatel set.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            JeOdberatel = true;
        }

        /// <summary>
        /// Self link created by CreateMember with this person as both Nadsubjekt and Podsubjekt;
        /// its Sidlo, Telefon1 and Email feed DejDlouhyPopis and KodProDatovySklad.
        /// </summary>
        [AXBindable()]
        public VazbaOsoby SoukromaVazba { get => GetMemberValue(ref _SoukromaVazba); set => SetMemberValue(value, ref _SoukromaVazba); }

        [AXBindable("Místo narození")]
        public string MistoNarozeni { get => GetMemberValue(ref _MistoNarozeni); set => SetMemberValue(value, ref _MistoNarozeni); }

        [AXBindable("Okres narození")]
        public string OkresNarozeni { get => GetMemberValue(ref _OkresNarozeni); set => SetMemberValue(value, ref _OkresNarozeni); }

        [AXBindable("Státní příslušnost")]
        public Zeme StatniPrislusnost { get => GetMemberValue(ref _StatniPrislusnost); set => SetMemberValue(value, ref _StatniPrislusnost); }

        [AXBindable("Stát narození")]
        public Zeme StatNarozeni { get => GetMemberValue(ref _StatNarozeni); set => SetMemberValue(value, ref _StatNarozeni); }

        [AXBindable("Rodinný stav"), Sensitive]
        public RodinnyStavEnum? RodinnyStav { get => GetMemberValue(ref _RodinnyStav); set => SetMemberValue(value, ref _RodinnyStav); }

        /// <summary>
        /// Plain reference to another Osoba; nothing here sets the reverse reference on the other
        /// person.
        /// </summary>
        [AXBindable("Manželka")]
        public Osoba Manzelka { get => GetMemberValue(ref _Manzelka); set => SetMemberValue(value, ref _Manzelka); }

        [AXBindable("Nejvyšší vzdělání")]
        public string NejvyssiVzdelani { get => GetMemberValue(ref _NejvyssiVzdelani); set => SetMemberValue(value, ref _NejvyssiVzdelani); }

        [AXBindable("Klasifikace vzdělání")]
        public KlasifikaceVzdelani KlasifikaceVzdelani { get => GetMemberValue(ref _KlasifikaceVzdelani); set => SetMemberValue(value, ref _KlasifikaceVzdelani); }

        [AXBindable("Znalost jazyků")]
        public string ZnalostJazyku { get => GetMemberValue(ref _ZnalostJazyku); set => SetMemberValue(value, ref _ZnalostJazyku); }

        [AXBindable("Zdravotní postižení"), Sensitive]
        public ZdravotniPostizeniEnum ZdravotniPostizeni { get => GetMemberValue(ref _ZdravotniPostizeni); set => SetMemberValue(value, ref _ZdravotniPostizeni); }

        /// <summary>
        /// Falls back to the formatted full name whenever Zkratka is null, empty or whitespace.
        /// </summary>
        public override string DejKratkyPopis() => !string.IsNullOrWhiteSpace(Zkratka) ? Zkratka : CeleJmeno;

        public override string DejDlouhyPopis()
        {
            // A person whose default link hangs under a Firma or Pobocka is described by that
            // parent, e.g. "Jan Novák (parent text)", with the parent formatted through its own
            // string conversion.
            if ((VychoziVazba?.Nadsubjekt is Firma) || (VychoziVazba?.Nadsubjekt is Pobocka))
                return string.Format("{0} ({1})", CeleJmeno, VychoziVazba.Nadsubjekt);
            // Otherwise the person is described by their own data; each phone or email part is
            // prefixed only when the value is non-null, using the pattern `is { } x`.
            var urcujiciPolozky = new[]
            {
                CeleJmeno,
                SoukromaVazba?.Sidlo?.ThisString,
                SoukromaVazba?.Telefon1?.Cislo is { } tc ? "T: " + tc : null,
                SoukromaVazba?.Email?.Email is { } em ? "E: " + em : null,
            };
            // Blank items are dropped, e.g. "Jan Novák | T: 123 | E: a@b". When every item is
            // blank, DefaultIfEmpty leaves one null element, which string.Join renders as an empty
            // string.
            return string.Join(" | ", urcujiciPolozky.Where(x => !string.IsNullOrWhiteSpace(x)).DefaultIfEmpty().ToArray());
        }

        /// <summary>
        /// Adds name, birth date, the private link (only when detailni is true, otherwise a null
        /// entry) and Firma and Pobocka to whatever the base class collects.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var ret = base.DejObjektyKlicovychSlov(detailni);
            ret.AddRange(new object[]
            {
                CeleJmeno,
                DatumNarozeni,
                detailni ? SoukromaVazba : null,
                this.Firma,
                this.Pobocka
            });
            return ret;
        }
        /// <summary>
        /// Names and birth date go in as basic keywords; every link in Vazby goes in as detailed
        /// keywords.
        /// </summary>
        protected override void NastavObjektyKlicovychSlov(PomocnikSVyberemKlicovychSlov e)
        {
            base.NastavObjektyKlicovychSlov(e);
            e.PridejZakladniKlicovaSlova(Titul, Jmeno, Prijmeni, DatumNarozeni);

            e.PridejDetailniKlicovaSlova(Vazby.ToArray());
        }


        /// <summary>
        /// The alias is what queries and sorting use, giving "surname given-name"; the getter below
        /// builds a differently ordered text with titles for display.
        /// </summary>
        [AXBindable("Celé jméno")]
        [PersistentAlias("Prijmeni + ' ' + Jmeno")]
        public string CeleJmeno
        {
            get
            {
                // Loads the object first so the name parts read below are the stored ones and not
                // default values.
                if (!IsLoaded) Load();

                // Each part carries its own separator and becomes null when blank, so missing
                // parts leave no stray spaces or commas. Example: TitulPred "Ing.", Jmeno "Jan",
                // Prijmeni "Novák", TitulZa "Ph.D." gives "Ing. Jan Novák, Ph.D.".
                string jméno = string.IsNullOrWhiteSpace(Jmeno) ? null : Jmeno.Trim() + " ";
                string přijmení = string.IsNullOrWhiteSpace(Prijmeni) ? null : (Prijmeni.Trim() ?? "");
                string titulZa = string.IsNullOrWhiteSpace(TitulZa) ? null : ", " + TitulZa.Trim();
                string titulPřed = string.IsNullOrWhiteSpace(TitulPred) ? null : TitulPred.Trim();
                // TitulPred wins; Titul is used only when TitulPred is blank.
                titulPřed ??= string.IsNullOrWhiteSpace(Titul) ? null : Titul.Trim();
                if (titulPřed != null) titulPřed += " ";

                return $"{titulPřed}{jméno}{přijmení}{titulZa}";
            }
            set
            {
                // Parsing starts by clearing the four parts it can set; Titul is left as it is, so
                // the getter can still show it when the new text has no leading title.
                value ??= "";
                value = value.Trim();
                TitulPred = null;
                TitulZa = null;
                Jmeno = null;
                Prijmeni = null;

                // Text after the last comma becomes TitulZa, with only the comma removed. For "Jan
                // Novák, Ph.D." TitulZa is stored as " Ph.D." and the getter's Trim hides the
                // leading space. A comma at index 0 is not treated as a title separator.
                var indexLast = value.LastIndexOf(',');
                if (indexLast > 0)
                {
                    TitulZa = value.Substring(indexLast).Remove(0, 1);
                    value = value.Substring(0, indexLast);
                }

                // Splitting on single spaces with RemoveEmptyEntries also absorbs runs of spaces
                // between words.
                string[]? items = value.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                items = items.Select(x => x.Trim()).ToArray();
                // poslední je příjmení, předposlední je jméno, předchozí je titul před jménem
                if (items.Length > 3) items = new[] { items.Take(items.Length - 2).Aggregate((x, y) => (x + y)), items[items.Length - 2], items[items.Length - 1] };
                // Filled from the end: 1 word sets only Prijmeni, 2 set Jmeno and Prijmeni, 3 also
                // set TitulPred. With more than 3, the leading words were merged above with no
                // separator, so "Ing. Mgr. Jan Novák" gives TitulPred "Ing.Mgr.". Empty input
                // leaves every part null.
                if (items.Length > 0)
                {
                    for (int i = 1; i <= items.Length; i++)
                    {
                        if (i == 1) Prijmeni = items[items.Length - i];
                        if (i == 2) Jmeno = items[items.Length - i];
                        if (i == 3) TitulPred = items[items.Length - i];
                    }
                }
            }
        }

        [AXBindable("Příjmení a jméno")]
        [PersistentAlias("Prijmeni+' '+Jmeno")]
        public string PrijmeniJmeno
        {
            get
            {
                // Only names, no titles. Each present part keeps a trailing space, so "Novák",
                // "Jan" gives "Novák Jan ".
                string jméno = string.IsNullOrWhiteSpace(Jmeno) ? null : Jmeno.Trim() + " ";
                string přijmení = string.IsNullOrWhiteSpace(Prijmeni) ? null : Prijmeni.Trim() + " ";
                return $"{přijmení}{jméno}";
            }
        }

        [AXBindable("Kód pro Datový sklad")]
        [NonPersistent]
        public string KodProDatovySklad
        {
            get
            {
                // Surname, given name and the postcode of the private link's address run together,
                // e.g. "Novák Jan 11000"; a missing link, address or postcode simply drops the
                // last part.
                string jméno = string.IsNullOrWhiteSpace(Jmeno) ? null : Jmeno.Trim() + " ";
                string přijmení = string.IsNullOrWhiteSpace(Prijmeni) ? null : Prijmeni.Trim() + " ";
                var psc = SoukromaVazba?.Sidlo?.PSC;
                return $"{přijmení}{jméno}{psc}";
            }
        }

        /// <summary>
        /// These meeting links are the ones OnDeleting deletes together with the person.
        /// </summary>
        [AXBindable("Schůzky")]
        [Association("Osoba-VazbaOsobaSchuzka")]
        public DevExpress.Xpo.XPCollection<VazbaSchuzkaOsoba> Schuzky => GetCollection<VazbaSchuzkaOsoba>();

        /// <summary>
        /// From here on, values are kept by XPO under the calling property's name, with no backing
        /// field declared in this class.
        /// </summary>
        [AXBindable("Stát rezidentství")]
        public Zeme StatRezidentstvi { get => GetPropertyValue<Zeme>(); set => SetPropertyValue(value); }
        [AXBindable("Ulice rezidentství")]
        public string UliceRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Obec rezidentství")]
        public string ObecRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("PSČ rezidentství")]
        public string PSCRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Číslo popisné rezidentství")]
        public string CisloPopisneRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Číslo orientační rezidentství")]
        public string CisloOrientacniRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Typ daňové rezidence")]
        public TypDanoveRezidenceEnum TypDanoveRezidence { get => GetPropertyValue<TypDanoveRezidenceEnum>(); set => SetPropertyValue(value); }
        [AXBindable("Daň ident ve státě rezidentství")]
        public string DanovyIdentifikatorVeStateRezidenstvi { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }

        [AXBindable("Typ dokladu")]
        public TypDokladuEnum TypDokladu { get => GetPropertyValue<TypDokladuEnum>(); set => SetPropertyValue(value); }
        [AXBindable("Číslo dokladu")]
        public string CisloDokladu { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Orgán který doklad vydal")]
        public string OrganKteryDokladVydal { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Státu, který doklad vydal")]
        public Zeme StatKteryDokladVydal { get => GetPropertyValue<Zeme>(); set => SetPropertyValue(value); }
        [AXBindable("Volný přístup na trh práce")]
        public bool VolnyPristupNaTrhPrace { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Druh pracovního oprávnění")]
        public DruhPracovnihoOpravneniEnum DruhPracovnihoOpravneni { get => GetPropertyValue<DruhPracovnihoOpravneniEnum>(); set => SetPropertyValue(value); }
        [AXBindable("Důvod pro volný přístup na trh práce")]
        public DuvodProVolnyPristupNaTrhPraceEnum DuvodProVolnyPristupNaTrhPrace { get => GetPropertyValue<DuvodProVolnyPristupNaTrhPraceEnum>(); set => SetPropertyValue(value); }
        [AXBindable("Vydala krajská pobočka ÚP")]
        public KrajskaPobockaEnum VydalaKrajskaPobockaUP { get => GetPropertyValue<KrajskaPobockaEnum>(); set => SetPropertyValue(value); }
        [AXBindable("Identifikátor pracovního oprávnění")]
        public string IdentifikatorPracovnihoOpravneni { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        /// <summary>
        /// The start and end of the permit are separate nullable dates, and nothing here checks
        /// that the start comes before the end.
        /// </summary>
        [AXBindable("Trvání oprávnění od")]
        public DateTime? TrvaniOpravneniOd { get => GetPropertyValue<DateTime?>(); set => SetPropertyValue(value); }
        [AXBindable("Trvání oprávnění do")]
        public DateTime? TrvaniOpravneniDo { get => GetPropertyValue<DateTime?>(); set => SetPropertyValue(value); }

        [AXBindable("Příslušnost k cizím právním předpisům")]
        public bool PrislusnostKCizimPravnimPredpisum { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Stát příslušnosti k cizím státním předpisům")]
        public Zeme StatPrislusnostiKCizimPravnimPredpisum { get => GetPropertyValue<Zeme>(); set => SetPropertyValue(value); }

        [AXBindable("Poživatel starobního důchodu se sníženým věkem")]
        public bool PozivatelStarobnihoDuchoduSeSnizenymVekem { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění info")]
        public string CizNositelPoj_Info { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění název")]
        public string CizNositelPoj_Nazev { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění ulice")]
        public string CizNositelPoj_Ulice { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění číslo popisné")]
        public string CizNositelPoj_CisloPopisne { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění číslo orientační")]
        public string CizNositelPoj_CisloOrientacni { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění PSČ")]
        public string CizNositelPoj_PSC { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění obec")]
        public string CizNositelPoj_Obec { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel pojištění stát")]
        public Zeme CizNositelPoj_Stat { get => GetPropertyValue<Zeme>(); set => SetPropertyValue(value); }
        [AXBindable("Cizí nositel číslo pojištění")]
        public string CizNositel_CisloPojisteni { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }

        [AXBindable("Předčasný důchod")]
        public bool PredcasnyDuchod { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Poživatel starobního důchodu s nižším věkem")]
        public bool PozivatelStarDuchoduSNizsimVekem { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Současný orgán nemocničního pojištění")]
        public string SoucasnyOrganNemPoj { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Dřívější orgán nemocničního pojištění")]
        public string PredchoziOrganNemPoj { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [AXBindable("Držitel karty ZTP")]
        public bool DrzitelKartyZTP { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [AXBindable("Zdravotní omezení")]
        public bool ZdravotniOmezeni { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Like the permit dates, these bounds are independent nullable values with no ordering
        /// check.
        /// </summary>
        [AXBindable("Zdravotní omezení od")]
        public DateTime? ZdravotniOmezeniOd { get => GetPropertyValue<DateTime?>(); set => SetPropertyValue(value); }
        [AXBindable("Zdravotní omezení do")]
        public DateTime? ZdravotniOmezeniDo { get => GetPropertyValue<DateTime?>(); set => SetPropertyValue(value); }
    }

}
