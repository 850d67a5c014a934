/*
 * Persists a link between two Subjekt objects, Nadsubjekt and Podsubjekt. The link also carries
 * Funkce, Pozice, Poradi, a Vychozi flag, a Kontakty collection and shortcut properties that point
 * at single contacts. Most read-only properties are PersistentAlias expressions read through
 * AXEvaluateAlias, and they branch on the exact type of either end, so Pobocka, Firma and Osoba
 * ends yield different names and oids. CreateMember builds a contact of the matching kind, adds it
 * to Kontakty, tags it with a system category and stores it in the shortcut; NactiKontaktyVazeb
 * later rebuilds five of those shortcuts from the categories. OnDeleting clears any VychoziVazba
 * that points at the link, and SetParent, CanBeParentSet and GetParent treat the Nadsubjekt's
 * VychoziVazba as the parent node in a tree.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba osoby")]
    public class VazbaOsoby : DatovyObjekt
    {

        public VazbaOsoby(Session session) : base(session)
        { }


        #region Object


        /// <summary>
        /// Backing field for KlicovaSlova, stored with a length limit of 4000 characters.
        /// </summary>
        string _KlicoveSlova;
        /// <summary>
        /// Klíčová slova
        /// </summary>
        [AXBindable("Klíčová slova")]
        [Size(4000), NeKopirovat, Keywords, Nelogovat]
        public string KlicovaSlova
        {
            get { return GetMemberValue(ref _KlicoveSlova); }
            set { SetMemberValue(ref _KlicoveSlova, value); }
        }

        /// <summary>
        /// Builds a new list holding every contact in Kontakty, cast to object.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return Kontakty.Cast<object>().ToList();
        }
        #endregion

        /// <summary>
        /// The type caption comes from the Podsubjekt's DataInfo name, so it is null when
        /// Podsubjekt or its DataInfo is null.
        /// </summary>
        public override string DejPopisTypu()
        {
            return Podsubjekt?.DataInfo?.Name;
        }

        /// <summary>
        /// The type image is the Podsubjekt's metadata image name, or null when Podsubjekt or its
        /// Metadata is missing.
        /// </summary>
        public override string DejObrazekTypu()
        {
            return Podsubjekt?.Metadata?.GetImageName();
        }

        /// <summary>
        /// The parent object is the Nadsubjekt, which may be null.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Nadsubjekt;
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #region Lazines

        /// <summary>
        /// Backing field for Podsubjekt, one end of the Subjekt-Podsubjekt association; most
        /// aliases below test its exact type.
        /// </summary>
        Subjekt _Podsubjekt;
        /// <summary>
        /// Podsubjekt
        /// </summary>
        [AXBindable("Na koho")]
        [Association("Subjekt-Podsubjekt")]
        public Subjekt Podsubjekt
        {
            get
            {
                return GetMemberValue(ref _Podsubjekt);

            }
            set
            {
                SetMemberValue(ref _Podsubjekt, value);
            }
        }

        /// <summary>
        /// Yields Podsubjekt.Nazev only when Podsubjekt is exactly a Pobocka. IsExactType does not
        /// match subclasses, so any other type gives null.
        /// </summary>
        [AXBindable("Název")]
        [PersistentAlias("iif(IsExactType(Podsubjekt,'Alvilia.Aplikace.Pobocka'), Podsubjekt.Nazev , null)")]
        public string PodsubjektNazev
        {
            get
            {
                return AXEvaluateAlias<string>();

            }
        }

        string _Popis;
        /// <summary>
        /// Popis
        /// </summary>
        [AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get
            {
                return GetMemberValue(ref _Popis);

            }
            set
            {
                SetMemberValue(ref _Popis, value);
            }
        }

        string _Pozice;
        /// <summary>
        /// Pozice
        /// </summary>
        [AXBindable("Pozice")]
        public string Pozice
        {
            get
            {
                return GetMemberValue(ref _Pozice);

            }
            set
            {
                SetMemberValue(ref _Pozice, value);
            }
        }

        /// <summary>
        /// With no Funkce the result is Pozice, or null. With a Funkce, a blank Pozice, or one
        /// equal to Funkce.Nazev ignoring case and outer spaces, gives just the name. For example,
        /// Nazev "Manager" with Pozice " manager" gives "Manager", while Pozice "Sales" gives
        /// "Manager - Sales".
        /// </summary>
        [AXBindable("Funkce - pozice")]
        [PersistentAlias("iif(Funkce is null, iif(Pozice is null,null,Pozice), iif(Pozice is null or Trim(Pozice)='' or Trim(Lower(Funkce.Nazev)) = Trim(Lower(Pozice)),Funkce.Nazev,Funkce.Nazev + ' - ' + Pozice))")]
        public string PopisFunkcePozice
        {
            get
            {
                return AXEvaluateAlias<string>();
            }
        }

        /// <summary>
        /// When this flag is set, VazbaOsobyValidace clears it on every other link of the same
        /// Podsubjekt and makes this link the Podsubjekt's VychoziVazba.
        /// </summary>
        bool _Vychozi;
        /// <summary>
        /// Vychozi
        /// </summary>
        [AXBindable("Výchozí")]
        public bool Vychozi
        {
            get
            {
                return GetMemberValue(ref _Vychozi);

            }
            set
            {
                SetMemberValue(ref _Vychozi, value);
            }
        }




        /// <summary>
        /// If Nadsubjekt is exactly a Pobocka and Podsubjekt is set, the result is both short
        /// descriptions, e.g. "Branch (Novak)". Otherwise it is an empty string for a Firma
        /// Podsubjekt, and in every other case the Podsubjekt's KratkyPopis.
        /// </summary>
        [PersistentAlias("Iif(IsExactType(Nadsubjekt, 'Alvilia.Aplikace.Pobocka') and not(Podsubjekt is null), Nadsubjekt.KratkyPopis + ' (' + Podsubjekt.KratkyPopis + ')',  Iif(IsExactType(Podsubjekt, 'Alvilia.Aplikace.Firma'), '', Podsubjekt.KratkyPopis))")]
        public string PopisVazbyProFirmu
        {
            get
            {
                return AXEvaluateAlias<string>();
            }
        }

        /// <summary>
        /// Goes two hops: it takes the Nadsubjekt's VychoziVazba, then that link's own Nadsubjekt.
        /// </summary>
        [AXBindable("Firma")]
        [PersistentAlias("Nadsubjekt.VychoziVazba.Nadsubjekt")]
        public Firma Firma
        {
            get
            {
                return AXEvaluateAlias<Firma>();
            }
        }

        /// <summary>
        /// Same path as GetParent: the Nadsubjekt's default link. The AXTree attribute marks it as
        /// the parent mapping.
        /// </summary>
        [AXBindable("Nadvazba")]
        [PersistentAlias("Nadsubjekt.VychoziVazba")]
        [AXTree(AXTreeAttribute.TreeMappingEnum.Parent)]
        public VazbaOsoby Nadvazba
        {
            get
            {
                return AXEvaluateAlias<VazbaOsoby>();
            }
        }

        /// <summary>
        /// Prefers the Nadsubjekt when it is exactly a Pobocka, then the Podsubjekt; otherwise
        /// null.
        /// </summary>
        [AXBindable("Pobočka název")]
        [PersistentAlias("Iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Pobocka'), Nadsubjekt.ThisString, Iif(IsExactType(Podsubjekt,'Alvilia.Aplikace.Pobocka'), Podsubjekt.ThisString, null))")]
        public string PobockaNazev
        {
            get
            {
                return AXEvaluateAlias<string>();
            }
        }


        /// <summary>
        /// Same choice as PobockaNazev but yields the Oid, and 0 when neither end is exactly a
        /// Pobocka.
        /// </summary>
        [AXBindable("Pobočka oid")]
        [PersistentAlias("Iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Pobocka'), Nadsubjekt.Oid, Iif(IsExactType(Podsubjekt,'Alvilia.Aplikace.Pobocka'), Podsubjekt.Oid, 0))")]
        public int PobockaOid
        {
            get
            {
                return AXEvaluateAlias<int>();
            }
        }

        [AXBindable("Pobočka")]
        [PersistentAlias("Iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Pobocka'), Nadsubjekt, null)")]
        public Pobocka Pobocka
        {
            // The getter casts Nadsubjekt with as instead of evaluating the alias; the result is
            // null when Nadsubjekt is not a Pobocka.
            get
            {
                return Nadsubjekt as Pobocka;
            }
        }


        /// <summary>
        /// Short description of the Podsubjekt only when it is exactly an Osoba, otherwise null.
        /// </summary>
        [AXBindable("Osoba")]
        [PersistentAlias("iif(IsExactType(Podsubjekt,'Alvilia.Aplikace.Osoba'), Podsubjekt.KratkyPopis, null)")]
        public string OsobaNazev
        {
            get
            {
                return AXEvaluateAlias<string>();

            }
        }

        /// <summary>
        /// A Firma Nadsubjekt gives its own name. A Pobocka Nadsubjekt gives the name of the
        /// Nadsubjekt of its VychoziVazba. Any other type gives null.
        /// </summary>
        [AXBindable("Firma název")]
        [PersistentAlias("iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Firma'), Nadsubjekt.ThisString, iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Pobocka'), Nadsubjekt.VychoziVazba.Nadsubjekt.ThisString, null))")]
        public string FirmaNazev
        {
            get
            {
                return AXEvaluateAlias<string>();

            }
        }

        /// <summary>
        /// Same branching as FirmaNazev but yields the Oid, with 0 as the fallback.
        /// </summary>
        [AXBindable("Firma oid")]
        [PersistentAlias("iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Firma'), Nadsubjekt.Oid, iif(IsExactType(Nadsubjekt,'Alvilia.Aplikace.Pobocka'), Nadsubjekt.VychoziVazba.Nadsubjekt.Oid, 0))")]
        public int FirmaOid
        {
            get
            {
                return AXEvaluateAlias<int>();

            }
        }


        int _Poradi;
        /// <summary>
        /// Poradi
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get
            {
                return GetMemberValue(ref _Poradi);

            }
            set
            {
                SetMemberValue(ref _Poradi, value);
            }
        }

        FunkceOsoby _Funkce;
        /// <summary>
        /// Funkce
        /// </summary>
        [AXBindable("Funkce")]
        public FunkceOsoby Funkce
        {
            get
            {
                return GetMemberValue(ref _Funkce);
            }
            set
            {
                SetMemberValue(ref _Funkce, value);
            }
        }

        /// <summary>
        /// Not persisted. The first matching rule wins: Firma and Pobocka Podsubjekts, then an
        /// Osoba Nadsubjekt, then Funkce.Nazev, then Pozice. Unlike the aliases, is also matches
        /// subclasses. A person under a firm with no Funkce and a blank Pozice gives
        /// Podsubjekt.ThisString, or "Osoba" when Podsubjekt is null.
        /// </summary>
        [NonPersistent]
        [AXBindable("Na koho")]
        public string ZkratkaFunkce
        {
            get
            {
                if (Podsubjekt is Firma)
                    return "Centrála";

                if (Podsubjekt is Pobocka)
                    return "Pobočka";

                if (Nadsubjekt is Osoba)
                    return "Osoba";

                if (Funkce != null)
                    return Funkce.Nazev;

                if (string.IsNullOrWhiteSpace(Pozice))
                    return Podsubjekt?.ThisString ?? "Osoba";
                else
                    return Pozice;
            }
        }

        /// <summary>
        /// Only an Osoba linked to a Firma or Pobocka counts as "Firemní". The count covers all of
        /// that person's firm or branch links, including this one. So a person linked to two firms
        /// sees each link suffixed with its Nadsubjekt's text, and one firm gives the bare word.
        /// </summary>
        [NonPersistent]
        [AXBindable("Typ kontaktu")]
        public string ZkratkaTypuProOsobu
        {
            get
            {
                if (Podsubjekt is Osoba osoba)
                {
                    if (Nadsubjekt is Firma || Nadsubjekt is Pobocka)
                    {
                        if (osoba.Vazby.Count(x => x.Nadsubjekt is Firma || x.Nadsubjekt is Pobocka) > 1)
                            return "Firemní na " + Nadsubjekt.ThisString;
                        else
                            return "Firemní";
                    }
                    else
                        return "Soukromý";
                }
                else
                    return "Soukromý";
            }
        }


        /// <summary>
        /// Kontakty
        /// </summary>
        [PevnaVazba]
        [AXBindable("Kontakty")]
        [Association("Vazba-Kontakty")]
        public XPCollection<KontakBase> Kontakty
        {
            // One side of the Vazba-Kontakty association; CreateMember adds each new shortcut
            // contact here, and NactiKontaktyVazeb searches it by system category.
            get
            {
                return GetCollection<KontakBase>();
            }
        }
        /// <summary>
        /// Backing field for Nadsubjekt, the other end of the link; SetParent writes it and
        /// DejNadrizenyObjekt returns it.
        /// </summary>
        Subjekt _Nadsubjekt;
        /// <summary>
        /// Nadsubjekt
        /// </summary>
        [AXBindable("Od koho")]
        [Association("Subjekt-Nadsubjekt")]
        public Subjekt Nadsubjekt
        {
            get
            {
                return GetMemberValue(ref _Nadsubjekt);
            }
            set
            {
                SetMemberValue(ref _Nadsubjekt, value);
            }
        }

        /// <summary>
        /// For a Pobocka Podsubjekt, a non-blank Zkratka wins over Nazev. Any other Podsubjekt uses
        /// its own short description, and a null Podsubjekt gives null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            if (Podsubjekt is Pobocka)
            {
                if (!string.IsNullOrWhiteSpace(((Pobocka)Podsubjekt).Zkratka))
                    return Podsubjekt.Zkratka;
                else
                    return ((Pobocka)Podsubjekt).Nazev;
            }
            else
                return Podsubjekt?.DejKratkyPopis();
        }

        /// <summary>
        /// Result is DejKratkyPopis followed by Pozice in parentheses when Pozice is not blank,
        /// with no space between them; e.g. "Branch" and "Sales" give "Branch(Sales)".
        /// </summary>
        public override string DejDlouhyPopis()
        {
            string s;
            if (Nadsubjekt == Podsubjekt || Nadsubjekt == null)
                s = string.Format("{0}{1}", Podsubjekt, Funkce == null ? null : " - " + Funkce.ThisString);
            else
                s = string.Format("{0} - {2}{1}", Podsubjekt, Nadsubjekt, Funkce == null ? null : Funkce + (Nadsubjekt == null ? null : " v "));

            s = DejKratkyPopis();
            if (!string.IsNullOrWhiteSpace(Pozice))
                s += "(" + Pozice + ")";

            return s;
        }

        /// <summary>
        /// Base keywords first, then the basic ones from Pozice, Funkce and the contact shortcuts;
        /// the two ends of the link go in as detailed keywords only.
        /// </summary>
        protected override void NastavObjektyKlicovychSlov(PomocnikSVyberemKlicovychSlov e)
        {
            base.NastavObjektyKlicovychSlov(e);
            e.PridejZakladniKlicovaSlova(Pozice, Funkce, Sidlo, Telefon1, Telefon2, Email, Web);
            e.PridejDetailniKlicovaSlova(Podsubjekt, Nadsubjekt);
        }

        /// <summary>
        /// Each contact shortcut field from here on points at one member of Kontakty, which
        /// CreateMember tags with the matching system category.
        /// </summary>
        PostovniAdresa _DodaciAdresa;

        [AXBindable("DodaciAdresa")]
        [PevnaVazba]
        public PostovniAdresa DodaciAdresa
        {
            get
            {
                return GetMemberValue(ref _DodaciAdresa);
            }
            set
            {
                SetMemberValue(ref _DodaciAdresa, value);
            }
        }

        PostovniAdresa _KorespondencniAdresa;

        [AXBindable("KorespondencniAdresa")]
        [PevnaVazba]
        public PostovniAdresa KorespondencniAdresa
        {
            get
            {
                return GetMemberValue(ref _KorespondencniAdresa);
            }
            set
            {
                SetMemberValue(ref _KorespondencniAdresa, value);
            }
        }

        PostovniAdresa _TuzemskaAdresa;

        [AXBindable("TuzemskaAdresa")]
        [PevnaVazba]
        public PostovniAdresa TuzemskaAdresa
        {
            get
            {
                return GetMemberValue(ref _TuzemskaAdresa);
            }
            set
            {
                SetMemberValue(ref _TuzemskaAdresa, value);
            }
        }

        PostovniAdresa _Sidlo;

        [AXBindable("Sidlo")]
        [PevnaVazba]
        public PostovniAdresa Sidlo
        {
            get
            {
                return GetMemberValue(ref _Sidlo);
            }
            set
            {
                SetMemberValue(ref _Sidlo, value);
            }
        }

        ElektronickaAdresa _Email;

        [AXBindable("Email")]
        [PevnaVazba]
        public ElektronickaAdresa Email
        {
            get
            {
                return GetMemberValue(ref _Email);
            }
            set
            {
                SetMemberValue(ref _Email, value);
            }
        }

        ElektronickaAdresa _FakturacniEmail;

        [AXBindable("Fakturační email")]
        [PevnaVazba]
        public ElektronickaAdresa FakturacniEmail
        {
            get
            {
                return GetMemberValue(ref _FakturacniEmail);
            }
            set
            {
                SetMemberValue(ref _FakturacniEmail, value);
            }
        }

        WebovaStranka _Web;

        [AXBindable("Web")]
        [PevnaVazba]
        public WebovaStranka Web
        {
            get
            {
                return GetMemberValue(ref _Web);
            }
            set
            {
                SetMemberValue(ref _Web, value);
            }
        }


        Telefon _Telefon1;

        [AXBindable("Telefon")]
        [PevnaVazba]
        public Telefon Telefon1
        {
            get
            {
                return GetMemberValue(ref _Telefon1);
            }
            set
            {
                SetMemberValue(ref _Telefon1, value);
            }
        }

        Telefon _Telefon2;

        [AXBindable("Telefon 2")]
        [PevnaVazba]
        public Telefon Telefon2
        {
            get
            {
                return GetMemberValue(ref _Telefon2);
            }
            set
            {
                SetMemberValue(ref _Telefon2, value);
            }
        }


        /// <summary>
        /// Joins the prefixed Sidlo text, Telefon1 number and Email address, each followed by a
        /// space and skipped when null. Sidlo and Email alone give "A: &lt;Sidlo&gt; E:
        /// &lt;Email&gt; ", and no contacts give an empty string.
        /// </summary>
        [PersistentAlias("Iif(Sidlo is null,'', 'A: '+Sidlo.ThisString+' ')+Iif(Telefon1 is null,'', 'T: '+Telefon1.Cislo+' ')+Iif(Email is null, '', 'E: ' + Email.Email + ' ')")]
        [AXBindable("Kontaktní informace")]
        public string KontaktniInformace
        {
            get
            {
                return AXEvaluateAlias<string>();
            }
        }
        #endregion


        /// <summary>
        /// Each known property name creates a new contact in this Session, adds it to Kontakty,
        /// tags it and assigns the shortcut. Other names fall through to the base call, which runs
        /// in every case. A second call for the same name adds another contact and repoints the
        /// shortcut, while the earlier contact stays in Kontakty.
        /// </summary>
        public override void CreateMember(string propertyName)
        {
            if (propertyName == nameof(Sidlo))
            {
                PostovniAdresa s = new PostovniAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Sídlo);
                Sidlo = s;
            }
            if (propertyName == nameof(KorespondencniAdresa))
            {
                PostovniAdresa s = new PostovniAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Korespondencní_adresa);
                KorespondencniAdresa = s;
            }
            if (propertyName == nameof(TuzemskaAdresa))
            {
                PostovniAdresa s = new PostovniAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Tuzemska_adresa);
                TuzemskaAdresa = s;
            }
            if (propertyName == nameof(DodaciAdresa))
            {
                PostovniAdresa s = new PostovniAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Dodací_adresa);
                DodaciAdresa = s;
            }
            if (propertyName == nameof(Telefon1))
            {
                Telefon s = new Telefon(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Telefon_1);
                Telefon1 = s;
            }
            if (propertyName == nameof(Telefon2))
            {
                Telefon s = new Telefon(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Telefon_2);
                Telefon2 = s;
            }
            if (propertyName == nameof(Email))
            {
                ElektronickaAdresa s = new ElektronickaAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Email);
                Email = s;
            }
            if (propertyName == nameof(FakturacniEmail))
            {
                ElektronickaAdresa s = new ElektronickaAdresa(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Fakturacni_email);
                FakturacniEmail = s;
            }
            if (propertyName == nameof(Web))
            {
                WebovaStranka s = new WebovaStranka(Session);
                Kontakty.Add(s);
                s.PridejSystemovouKategorii(SystemoveKategorieKontaktuEnum.Www);
                Web = s;
            }
            base.CreateMember(propertyName);

        }

        protected override void OnDeleted()
        {
            base.OnDeleted();
        }

        /// <summary>
        /// Runs before the link is removed.
        /// </summary>
        protected override void OnDeleting()
        {
            Firma cmp = null;
            Osoba osoba = null;
            // Checks whether this is the Podsubjekt's last link. Vazby must hold nothing but this
            // Oid, and the Podsubjekt must not itself be deleted. In that case a person who
            // reports both a Pobocka and a Firma is remembered for relinking.
            if (Podsubjekt != null && !Podsubjekt.IsDeleted && !Podsubjekt.Vazby.Any(x => x.Oid != Oid))
            {
                if (Podsubjekt is Osoba && Podsubjekt.Pobocka != null && Podsubjekt.Firma != null)
                {
                    osoba = Podsubjekt as Osoba;
                    cmp = Podsubjekt.Firma;
                }

            }
            // Clears VychoziVazba on either end when it points at this link, so no default refers
            // to the removed link.
            if (Podsubjekt != null && Podsubjekt.VychoziVazba == this)
                Podsubjekt.VychoziVazba = null;
            if (Nadsubjekt != null && Nadsubjekt.VychoziVazba == this)
                Nadsubjekt.VychoziVazba = null;

            // The remembered person gets a fresh link straight to the Firma as their new default,
            // created in the Podsubjekt's session.
            if (osoba != null && cmp != null)
                osoba.VychoziVazba = new VazbaOsoby(Podsubjekt.Session) { Podsubjekt = osoba, Nadsubjekt = cmp };

            base.OnDeleting();
        }

        /// <summary>
        /// Opens its own session and walks every VazbaOsoby. Sidlo, Telefon1, Telefon2, Email and
        /// FakturacniEmail are reset to the first contact carrying the matching system category.
        /// Each one becomes null when no contact matches or the match has another type, and each
        /// link is saved in turn.
        /// </summary>
        [GodFunction]
        public static void NactiKontaktyVazeb()
        {
            using (var session = SupervisorCore.GetSession())
                foreach (var vazba in session.Query<VazbaOsoby>())
                {
                    vazba.Sidlo = vazba.Kontakty.FirstOrDefault(x => x.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Sídlo)) as PostovniAdresa;
                    vazba.Telefon1 = vazba.Kontakty.FirstOrDefault(x => x.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_1)) as Telefon;
                    vazba.Telefon2 = vazba.Kontakty.FirstOrDefault(x => x.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2)) as Telefon;
                    vazba.Email = vazba.Kontakty.FirstOrDefault(x => x.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Email)) as ElektronickaAdresa;
                    vazba.FakturacniEmail = vazba.Kontakty.FirstOrDefault(x => x.Kategorie.Any(y => y.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Fakturacni_email)) as ElektronickaAdresa;
                    vazba.Save();
                }
        }

        /// <summary>
        /// Acts only when the parent is a VazbaOsoby, this link's Podsubjekt is an Osoba and the
        /// parent's Podsubjekt is not. The parent's Podsubjekt then becomes this Nadsubjekt;
        /// otherwise nothing changes.
        /// </summary>
        public void SetParent(IAXDataDescription parent)
        {
            if (parent is VazbaOsoby)
            {
                var vazba = (VazbaOsoby)parent;
                if (Podsubjekt is Osoba && !(vazba.Podsubjekt is Osoba))
                    Nadsubjekt = vazba.Podsubjekt;
            }
        }

        /// <summary>
        /// Applies exactly the test SetParent uses, so true means SetParent will change Nadsubjekt.
        /// </summary>
        public bool CanBeParentSet(IAXDataDescription parent)
        {
            if (parent is VazbaOsoby)
            {
                var vazba = (VazbaOsoby)parent;
                if (Podsubjekt is Osoba && !(vazba.Podsubjekt is Osoba))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors the Nadvazba alias in memory: the Nadsubjekt's default link, or null without a
        /// Nadsubjekt.
        /// </summary>
        public IAXDataDescription GetParent()
        {
            if (Nadsubjekt != null)
                return Nadsubjekt.VychoziVazba;
            return null;
        }
    }
}
