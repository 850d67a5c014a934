/*
 * Persists a role: its boolean permission flags, default rights to series and tasks, parent role,
 * centre, warehouse, and the collections of explicit rights per data type and per task. The series
 * methods map a TypPraceSDatyEnum to a RightEnum flag, then filter PravaKDatum entries by the
 * data-type key from SupervisorKlasikCore.DejKlicDataInfa, the series' accounting year and that
 * flag. DejRadyProRoli feeds DejCriteriaProRady, which builds a predicate over RadaDokladu, and
 * DejCriteriaProCteniRad, which builds an XPO criteria operator. DejCriteriaProDataRole tests one
 * object against the criteria strings stored on rights entries. DejPravo resolves a task right,
 * falling back to VychoziPravoKUloham.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [DataInfo("Role")]
    public class Role : DatovyObjekt
    {
        public Role(Session session)
            : base(session)
        {
        }
        /// <summary>
        /// Initial value of VychoziPravoKRadam; for new objects AfterConstruction overwrites it
        /// with SupervisorKlasikCore.Nastaveni.VychoziPravoKRadam.
        /// </summary>
        RightEnum _VychoziPravoKRadam = RightEnum.UR | RightEnum.OP | RightEnum.ZA | RightEnum.ZM;


        [AXBindable("Právo mzdy")]
        public bool PravoMzdy
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        [AXBindable("Právo citlivé údaje")]
        public bool PravoCitliveUdaje
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }


        [AXBindable("Práva správce")]
        public bool PravoSpravce
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        /// <summary>
        /// Nullable(false) with ColumnDefaultValue(true) makes rows that lack a value read as true,
        /// and AfterConstruction also sets true on new roles.
        /// </summary>
        [AXBindable("Práva exportu")]
        [Nullable(false)]
        [ColumnDefaultValue(true)]
        public bool PravoExportu
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }


        [AXBindable("Právo účtovat")]
        public bool PravoUctovat
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        [AXBindable("Právo ke hromadným změnám")]
        public bool PravoHromadneZmeny
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        [AXBindable("Oprava konečně vyúčtovaných zápůjček")]
        public bool PravoOpravitKonecneVyuctovaneZapujcky
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        [AXBindable("Oprava průběžně vyúčtovaných zápůjček")]
        public bool PravoOpravitPrubezneVyuctovaneZapujcky
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        [AXBindable("Aktivni CRM")]
        [Nullable(false)]
        public bool AktivniCRM{
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        /// <summary>
        /// Static shortcut to the role of the logged-in user; DejCriteriaProRady compares against
        /// this role's default, not against the instance it is called on.
        /// </summary>
        public static Role RolePrihlasenehouzivatele
        {
            get { return SupervisorKlasikCore.ProstrediUzivatele.PrihlasenaRole; }
        }

        public static int OidRolePrihlasenehoUzivatele
        {
            get { return SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole; }
        }

        Sestaveni _Sestaveni;
        [AXBindable("Sestaveni")]
        public Sestaveni Sestaveni
        {
            get { return GetMemberValue<Sestaveni>(ref _Sestaveni); }
            set { SetMemberValue(value, ref _Sestaveni); }
        }

        /// <summary>
        /// In XPO AfterConstruction runs only for newly created objects, so these defaults apply at
        /// creation and loaded roles keep their stored values.
        /// </summary>
        public override void AfterConstruction()
        {
            VychoziPravoKUloham = UzivatelskePravoKUloze.PravoKUlozeEnum.Spouštět | UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_uživatelské_nastavení;
            VychoziPravoKRadam = SupervisorKlasikCore.Nastaveni.VychoziPravoKRadam;
            PravoExportu = true;
            base.AfterConstruction();
        }

        Role _NadRole;
        [AXBindable("NadRole")]
        public Role NadRole
        {
            get { return GetMemberValue<Role>(ref _NadRole); }
            set { SetMemberValue(value, ref _NadRole); }
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        bool _JeAdministrator;
        [AXBindable("Systémový administrátor")]
        public bool JeAdministrator
        {
            get { return GetMemberValue<bool>(ref _JeAdministrator); }
            set { SetMemberValue(value, ref _JeAdministrator); }
        }

        [AXBindable("Uživatelé")]
        public XPCollection<Uzivatel> Uzivatele
        {
            get { return GetCollection<Uzivatel>(); }
        }

        [AXBindable("Práva k datům")]
        [PevnaVazba]
        [Association("Role-PravaKDatum")]
        public XPCollection<UzivatelskePravoKDatum> PravaKDatum
        {
            get { return GetCollection<UzivatelskePravoKDatum>(); }
        }

        Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(ref _Stredisko); }
            set { SetMemberValue(value, ref _Stredisko); }
        }

        Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>(ref _Sklad); }
            set { SetMemberValue(value, ref _Sklad); }
        }

        [PevnaVazba]
        [Association("Role-PravaKUloham")]
        [AXBindable("Práva k úlohám")]
        public XPCollection<UzivatelskePravoKUloze> PravaKUloham
        {
            get { return GetCollection<UzivatelskePravoKUloze>(); }
        }

        /// <summary>
        /// Najde vćechny číselné řady dokladů typu doklad roleho v daném roce a případně ve stavu pro operaci veStavu
        /// </summary>
        /// <param name="proTypDokladu">Zadavaný typ dokladu</param>
        /// <param name="vRoce">Rok</param>
        /// <param name="veStavu">Stav doklady</param>
        /// <returns></returns>
        public IEnumerable<int> DejRadyProRoli(Type proTypDokladu, int vRoce, TypPraceSDatyEnum? veStavu = null)
        {
            // Maps the operation to a flag: null or Zobrazeni gives UR, Oprava gives OP, Zalozeni
            // gives ZA, Zadny gives Zadne, and any other value keeps UR.
            RightEnum right = RightEnum.UR;

            switch (veStavu ?? TypPraceSDatyEnum.Zobrazeni)
            {
                case TypPraceSDatyEnum.Oprava:
                    right = RightEnum.OP;
                    break;
                case TypPraceSDatyEnum.Zalozeni:
                    right = RightEnum.ZA;
                    break;
                case TypPraceSDatyEnum.Zadny:
                    right = RightEnum.Zadne;
                    break;
            }

            int klic = SupervisorKlasikCore.DejKlicDataInfa(proTypDokladu);
            // Counts only entries that have a series. For example, Prava = UR|OP passes for right
            // OP but not for ZA. ToArray materialises the keys so that later Contains calls do not
            // re-enumerate PravaKDatum.
            var query = PravaKDatum.Where(x => x.Rada != null && x.Data.Oid == klic && x.Rada.UcetniRok.Oid == vRoce && (x.Prava & right) == right).Select(x => x.Rada.Oid).ToArray();
            return query;
        }

        public bool MaRolePravo(Type proTypDokladu, int vRoce, TypPraceSDatyEnum? veStavu = null)
        {
            RightEnum right = RightEnum.UR;

            switch (veStavu ?? TypPraceSDatyEnum.Zobrazeni)
            {
                case TypPraceSDatyEnum.Oprava:
                    right = RightEnum.OP;
                    break;
                case TypPraceSDatyEnum.Zalozeni:
                    right = RightEnum.ZA;
                    break;
                case TypPraceSDatyEnum.Zadny:
                    right = RightEnum.Zadne;
                    break;
            }

            int klic = SupervisorKlasikCore.DejKlicDataInfa(proTypDokladu);
            // Counterpart of DejRadyProRoli that considers only entries without a series, that is,
            // rights for the whole document type.
            return PravaKDatum.Where(x => x.Data.Oid == klic && x.Rada == null && (x.Prava & right) == right).Any();
        }


        /// <summary>
        /// Returns true when rada is null or when every applicable criteria string accepts data.
        /// The entry for the series is checked first, then the type-wide entry without ClenDat, and
        /// a missing or blank criteria string passes.
        /// </summary>
        public bool DejCriteriaProDataRole(RadaDokladu rada, DatovyObjekt data)
        {
            if (rada != null)
            {
                // Takes the first entry for this series regardless of its data type, so later
                // entries for the same series are not consulted.
                var pravoRadaData = PravaKDatum.FirstOrDefault(x => x.Rada?.Oid == rada.Oid);
                if (pravoRadaData != null && !string.IsNullOrWhiteSpace(pravoRadaData.Criteria))
                {
                    CriteriaOperator crop = CriteriaOperator.Parse(pravoRadaData.Criteria);
                    // Compiles the stored string into a predicate for data's class metadata and
                    // evaluates it on data immediately.
                    if (!crop.CreatePredicate(rada.Session, data.ClassInfo)(data))
                    {
                        return false;
                    }
                }

                // The type-wide entry is matched against the series' TypDokladu, not against
                // data's own class.
                var pravoTypDokumentu = PravaKDatum.FirstOrDefault(x => x.Rada is null && x.Data?.Oid == rada.TypDokladu?.Oid && x.ClenDat is null);
                if (pravoTypDokumentu != null && !string.IsNullOrWhiteSpace(pravoTypDokumentu.Criteria))
                {
                    CriteriaOperator crop = CriteriaOperator.Parse(pravoTypDokumentu.Criteria);
                    if (!crop.CreatePredicate(rada.Session, data.ClassInfo)(data))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public Func<RadaDokladu, bool> DejCriteriaProRady(Type proTypDokladu, int vRoce, TypPraceSDatyEnum? veStavu = null)
        {
            // This mapping covers only Oprava and Zalozeni; every other value, Zadny included,
            // gives UR, while veStavu itself is still passed to DejRadyProRoli.
            RightEnum right = RightEnum.UR;

            switch (veStavu ?? TypPraceSDatyEnum.Zobrazeni)
            {
                case TypPraceSDatyEnum.Oprava:
                    right = RightEnum.OP;
                    break;
                case TypPraceSDatyEnum.Zalozeni:
                    right = RightEnum.ZA;
                    break;
            }

            var query = DejRadyProRoli(proTypDokladu, vRoce, veStavu);
            if (query.Any())
            {
                // When the logged-in role's default contains the flag, series of the year without
                // any entry of this role are allowed too. For example, with series 1, 2 and 3, OP
                // granted on 1, an entry without OP on 2 and nothing on 3: query is {1},
                // radySeZaznamem is {1, 2}, kliceradBEZprav is {3}, and the predicate accepts 1
                // and 3.
                if ((right & RolePrihlasenehouzivatele.VychoziPravoKRadam) == right)
                {
                    //pokud tu roli taky mam, tak
                    int datainfo = SupervisorKlasikCore.DejKlicDataInfa(proTypDokladu);

                    // Series of that year with no explicit entry of this role, across all document types;
                    // the type filter is applied later in the returned predicate.
                    var radySeZaznamem = PravaKDatum.Where(x => x.Rada != null && x.Data.Oid == datainfo && x.Rada.UcetniRok.Oid == vRoce).Select(x => x.Rada.Oid).ToArray();
                    // The query runs through the logged-in role's Session and is materialised to a
                    // list before the predicate captures it.
                    var kliceradBEZprav = RolePrihlasenehouzivatele.Session.Query<RadaDokladu>().Where(x => x.UcetniRok.Oid == vRoce && !query.Contains(x.Oid) && !radySeZaznamem.Contains(x.Oid))
                        .Select(x => x.Oid).ToList();

                    if (kliceradBEZprav.Any())
                    {
                        //pokud k nějakým nemá práva - tak mu zobrazím ty k kterým má práva a ty k kterým nemá, když 
                        return (RadaDokladu x) => (x.TypDokladu.Oid == datainfo && x.UcetniRok.Oid == vRoce && (query.Contains(x.Oid) || kliceradBEZprav.Contains(x.Oid)));
                    }
                    else
                    {
                        //pokud se v kliceradBEZprav všechny rady s kterymi může pracovat, tak mu zobrazuji jenom ty s kterýmy má práva a které mu vrací dotaz query
                        return (RadaDokladu x) => (x.TypDokladu.Oid == datainfo && x.UcetniRok.Oid == vRoce && query.Contains(x.Oid));
                    }
                }
                else
                {
                    // When the logged-in role's default lacks the flag, only series granted
                    // explicitly are accepted, without filtering by type or year.
                    return (RadaDokladu x) => query.Contains(x.Oid);
                }
            }
            else
            {
                //pokud nemám žádnou konkrétní řadu - tak tam mám výchozí právo
                if (VychoziPravoKRadam == RightEnum.Zadne)
                {
                    // The predicate ignores its argument and calls MaRolePravo again on every
                    // evaluation, answering whether a type-wide entry grants the flag.
                    return (RadaDokladu x) => MaRolePravo(proTypDokladu, vRoce, veStavu);
                }
                else
                {
                    // A constant answer from this role's default; for example, UR|OP|ZA|ZM with
                    // right OP accepts every series.
                    return (RadaDokladu x) => (VychoziPravoKRadam & right) == right;
                }
            }
        }

        public CriteriaOperator DejCriteriaProCteniRad(Type proTypDokladu, int vRoce)
        {
            // With a Zadne default the result lists the series this role may display. Otherwise it
            // excludes the series whose entries carry the Zadne flag, and it returns null when
            // there is nothing to list.
            if (VychoziPravoKRadam == RightEnum.Zadne)
            {
                var query2 = DejRadyProRoli(proTypDokladu, vRoce, TypPraceSDatyEnum.Zobrazeni);
                if (query2.Any())
                {
                    return new InOperator(nameof(DatovyObjekt.Oid), query2);
                }
            }
            else
            {
                var query2 = DejRadyProRoli(proTypDokladu, vRoce, TypPraceSDatyEnum.Zadny);
                if (query2.Any())
                {
                    return new InOperator(nameof(DatovyObjekt.Oid), query2).Not();
                }
            }

            return null;
        }

        public UzivatelskePravoKUloze.PravoKUlozeEnum DejPravo(Uloha kUloze)
        {
            // Matches entries by the task's Name and uses the first match; with no match the
            // role's default task right applies.
            UzivatelskePravoKUloze pravoKUloze = PravaKUloham.FirstOrDefault(x => x.Uloha == kUloze.Name);
            if (pravoKUloze != null)
            {
                return pravoKUloze.Pravo;
            }
            else
            {
                return VychoziPravoKUloham;
            }
        }

        UzivatelskePravoKUloze.PravoKUlozeEnum _VychoziPravoKUloham;
        [AXBindable("Výchozí právo k úlohám")]
        public UzivatelskePravoKUloze.PravoKUlozeEnum VychoziPravoKUloham
        {
            get { return GetMemberValue<UzivatelskePravoKUloze.PravoKUlozeEnum>(ref _VychoziPravoKUloham); }
            set { SetMemberValue(value, ref _VychoziPravoKUloham); }
        }

        [AXBindable("Výchozí právo k řadám")]
        public RightEnum VychoziPravoKRadam
        {
            get { return GetMemberValue<RightEnum>(ref _VychoziPravoKRadam); }
            set { SetMemberValue(value, ref _VychoziPravoKRadam); }
        }
        /// <summary>
        /// The role's short description is its Nazev.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

    }
}
