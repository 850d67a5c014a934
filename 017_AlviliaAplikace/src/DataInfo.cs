/*
 * Persistent metadata record for one data type: it points at the type's XPObjectType and owns its
 * Members, Popisy, Sablony and StrategieNacitaniDat. Rights for the logged-in role come from the
 * ACL that SupervisorKlasikCore.ProstrediUzivatele returns for this record's Oid. They are
 * resolved per property, with a fallback to the type-wide entry. Description lookups pick a
 * DefinicePopisuObjektu by type or name and let it format a given object. The static
 * UpdateThisString methods reload every stored object of the described type, refresh its
 * descriptions and save.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Data info")]
    public class DataInfo : DatovyObjekt
    {
        public DataInfo(Session session)
            : base(session)
        {
        }

        [Association("DataInfo-Members"), PevnaVazba]
        [AXBindable("Členy dat")]
        public XPCollection<MemberInfo> Members
        {
            get { return GetCollection<MemberInfo>("Members"); }
        }

        [Association("DataInfo-Popisy"), PevnaVazba]
        [AXBindable("Popisy")]
        public XPCollection<DefinicePopisuObjektu> Popisy
        {
            get { return GetCollection<DefinicePopisuObjektu>("Popisy"); }
        }

        [Association("DataInfo-Sablony")]
        [AXBindable("Sablony")]
        public XPCollection<SablonaObjektu> Sablony
        {
            get { return GetCollection<SablonaObjektu>("Sablony"); }
        }

        [AXBindable("Název")]
        public string Name
        {
            get
            {
                return GetMemberValue<string>("Name", ref _Name);
            }
            set
            {
                SetMemberValue<string>("Name", value, ref _Name);
            }
        }

        [AXBindable("Kod")]
        public string Kod
        {
            get
            {
                return GetMemberValue<string>("Kod", ref _Kod);
            }
            set
            {
                SetMemberValue<string>("Kod", value, ref _Kod);
            }
        }

        [AXBindable("Pořadí")]
        public int Poradi
        {
            get
            {
                return GetMemberValue<int>("Poradi", ref _Poradi);
            }
            set
            {
                SetMemberValue<int>("Poradi", value, ref _Poradi);
            }
        }

        /// <summary>
        /// Derived from XPObjectType and not stored; null when no XPObjectType is set.
        /// </summary>
        [AXBindable("Typ dat")]
        [NonPersistent]
        public Type ObjectDataType
        {
            get
            {
                return XPObjectType?.SystemType;
            }
        }

        /// <summary>
        /// ExplicitLoading(1) asks XPO to load the referenced XPObjectType one level deep together
        /// with the DataInfo.
        /// </summary>
        [ExplicitLoading(1)]
        public XPObjectType XPObjectType
        {
            get
            {
                return GetMemberValue<XPObjectType>("XPObjectType", ref _XPObjectType);
            }
            set
            {
                SetMemberValue<XPObjectType>("XPObjectType", value, ref _XPObjectType);
            }
        }

        [AXBindable("Uzivatelske")]
        public bool Uzivatelske
        {
            get
            {
                return GetMemberValue<bool>("Uzivatelske", ref _Uzivatelske);
            }
            set
            {
                SetMemberValue<bool>("Uzivatelske", value, ref _Uzivatelske);
            }
        }

        /// <summary>
        /// Size(Unlimited) maps Strategie to an unlimited-length column, so long text is not cut to
        /// the default size.
        /// </summary>
        [AXBindable("Strategie"), Size(SizeAttribute.Unlimited)]
        public string Strategie
        {
            get
            {
                return GetMemberValue<string>("Strategie", ref _Strategie);
            }
            set
            {
                SetMemberValue<string>("Strategie", value, ref _Strategie);
            }
        }

        /// <summary>
        /// Aggregated makes XPO delete these StrategieNacitaniDat items together with this
        /// DataInfo.
        /// </summary>
        [Association("DataInfo-StrategieNacitaniDat"), Aggregated, PevnaVazba]
        public XPCollection<StrategieNacitaniDat> StrategieNacitaniDat
        {
            get { return GetCollection<StrategieNacitaniDat>("StrategieNacitaniDat"); }
        }

        [AXBindable("Zaznamenávat změny")]
        public bool ZaznamenavatZmeny
        {
            get
            {
                return GetMemberValue<bool>("ZaznamenavatZmeny", ref _ZaznamenavatZmeny);
            }
            set
            {
                SetMemberValue<bool>("ZaznamenavatZmeny", value, ref _ZaznamenavatZmeny);
            }
        }

        /// <summary>
        /// Groups the role's rights by property name; each entry pairs a right with an optional
        /// criteria string. Null when the role has no ACL for this type, and the ACL is fetched
        /// again on every read.
        /// </summary>
        public ILookup<string, (RightEnum, string)> PravaPrihlaseneRoleKDatum
        {
            get
            {
                return SupervisorKlasikCore.ProstrediUzivatele.DejAclTypu(Oid)?.Lookup;
            }
        }

        string FiltrDat
        {
            get
            {
                return SupervisorKlasikCore.ProstrediUzivatele.DejAclTypu(Oid)?.FiltrDat;
            }
        }

        /// <summary>
        /// Entries under the property name are tried in order, and the first one without criteria,
        /// or whose criteria accept data, wins; if none does, the type-wide entries under ""
        /// decide. Example: for "Cena" with the single entry (R, "Stav = 1") and data whose Stav is
        /// 2, the entry is skipped and the "" entries decide; if those are missing too, the result
        /// is null.
        /// </summary>
        public RightEnum? DejPravoPrihlaseneRoleKDatum(string propertyName, object data)
        {
            // Null means the type-wide key; a whitespace-only name is looked up as given and gets
            // no fallback.
            if (propertyName == null) propertyName = "";
            // When the role has no ACL for this type the lookup is null and no right is found.
            if (PravaPrihlaseneRoleKDatum?.Contains(propertyName) == true)
            {
                foreach (var item in PravaPrihlaseneRoleKDatum[propertyName])
                {
                    if(item.Item2 != null)
                    {
                        // Criteria can only be evaluated against a DatovyObjekt, whose Session and
                        // ClassInfo build the predicate; for any other data the criterion is
                        // ignored and the entry applies.
                        if(data is DatovyObjekt objekt)
                        {
                            var test = (Func<object, bool>)AXExtensionsCore.CreatePredicate(CriteriaOperator.Parse(item.Item2), objekt.Session, objekt.ClassInfo, false);
                            if (!test(data))
                                continue;
                        }
                    }
                    return item.Item1;
                }
            }
            // Falls back to the type-wide rights; the recursion stops because "" fails this test.
            if (!string.IsNullOrWhiteSpace(propertyName))
                return DejPravoPrihlaseneRoleKDatum("", data);

            return null;

        }

        /// <summary>
        /// Returns the role's row filter for this type as a parsed criteria operator, or null when
        /// there is no ACL.
        /// </summary>
        public CriteriaOperator DejFiltrDatPrihlaseneRole()
        {
            var acl = SupervisorKlasikCore.ProstrediUzivatele.DejAclTypu(Oid);
            if (acl == null)
                return null;
            // Reading Count touches the lookup before the filter is parsed.
            _ = acl.Lookup.Count;
            return CriteriaOperator.Parse(acl.FiltrDat);
        }

        /// <summary>
        /// Runs the refresh for every DataInfo from SupervisorKlasikCore.DejDataInfos, with
        /// includeGuid left false.
        /// </summary>
        [GodFunction]
        public static void UpdateThisString()
        {
            foreach (DataInfo item in SupervisorKlasikCore.DejDataInfos())
            {
                UpdateThisString(item);
            }
        }

        /// <summary>
        /// Does nothing for invalid types or types not derived from DatovyObjekt. Otherwise all
        /// objects of the type are loaded into a new DatovyProstor, refreshed with RefreshPopisy
        /// and saved in one Save call, and the space is disposed either way.
        /// </summary>
        public static void UpdateThisString(DataInfo info, bool includeGuid = false)
        {
            if (info.XPObjectType.IsValidType)
            {
                using (DatovyProstor space = new DatovyProstor<DataInfo>((string)null, true))
                {
                    if (info.XPObjectType.SystemType.IsSubclassOf(typeof(DatovyObjekt)))
                    {
                        foreach (object it in new XPCollection(space, info.XPObjectType.SystemType))
                        {
                            ((DatovyObjekt)it).RefreshPopisy(includeGuid);
                        }
                        // A failed save is logged and its exception rethrown, so the loop above
                        // stops at the first failing type.
                        if (!space.Save())
                        {
                            SupervisorCore.LogException(space.Exception);
                            throw space.Exception;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Only TypPopisuObjektuEnum.Jiny also matches on nazevPopisu; any other type takes the
        /// first definition of that type and ignores the name. Returns null when nothing matches.
        /// </summary>
        public string DejPopisObjektu(TypPopisuObjektuEnum typ, object data, string nazevPopisu = null)
        {
            DataInfo dataInfo = this;
            if (dataInfo != null)
            {
                DefinicePopisuObjektu popis = null;
                if (typ == TypPopisuObjektuEnum.Jiny)
                {
                    popis = dataInfo.Popisy.FirstOrDefault((DefinicePopisuObjektu x) => x.Typ == typ && x.Nazev == nazevPopisu);
                }
                else
                {
                    popis = dataInfo.Popisy.FirstOrDefault((DefinicePopisuObjektu x) => x.Typ == typ);

                }
                if (popis != null)
                {
                    return popis.DejPopisObjektu(data);
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by name only, across all types, and returns the definition's Vzorec; null when
        /// no definition has that name.
        /// </summary>
        public string DejVzorecPopisuObjektu(string nazevPopisu)
        {
            DefinicePopisuObjektu popis = Popisy.FirstOrDefault((DefinicePopisuObjektu x) => x.Nazev == nazevPopisu);
            if (popis != null)
            {
                return popis.Vzorec;
            }
            return null;
        }

        /// <summary>
        /// Returns the first definition of the given type itself rather than its formula, or null.
        /// </summary>
        public DefinicePopisuObjektu DejVzorecPopisuObjektu(TypPopisuObjektuEnum typPopisu)
        {
            return Popisy.FirstOrDefault((DefinicePopisuObjektu x) => x.Typ == typPopisu);
        }

        /// <summary>
        /// Returns the first member whose Nazev equals clenDat under case-sensitive comparison, or
        /// null.
        /// </summary>
        public MemberInfo DejMemberInfo(string clenDat)
        {
            return Members.FirstOrDefault((MemberInfo x) => x.Nazev == clenDat);
        }

        public override string DejKratkyPopis()
        {
            return Name;
        }

        private string _Name;

        private string _Kod;

        private int _Poradi;

        private XPObjectType _XPObjectType;

        private bool _Uzivatelske;

        private string _Strategie;

        private bool _ZaznamenavatZmeny;
    }
}
