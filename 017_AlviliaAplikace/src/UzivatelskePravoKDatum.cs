/*
 * Persists one data right of a Role: the DataInfo of the data, rights from RightEnum, and optional
 * narrowing by a member name, a document series (RadaDokladu) and criteria text. New records start
 * with all rights. MemberInfo resolves the stored member name against the metadata of the Data's
 * type, and the Role reference pairs with the role's collection through the "Role-PravaKDatum"
 * association.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    [DataInfo("uživatelské právo")]
    public class UzivatelskePravoKDatum : DatovyObjekt
    {
        public UzivatelskePravoKDatum(Session session) : base(session)
        { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // Runs only for newly created objects, so loaded records keep their stored rights
            // while a new right defaults to RightEnum.All.
            Prava = RightEnum.All;
        }

        private RadaDokladu _Rada;
        private string _Criteria;
        private Role _Role;
        private RightEnum _Rights;
        private string _ClenDat;
        private DataInfo _Data;

        [AXBindable("Data")]
        [ExplicitLoading()]
        public DataInfo Data
        {
            get
            {
                return GetMemberValue(nameof(Data), ref _Data);
            }
            set
            {
                SetMemberValue(nameof(Data), value, ref _Data);
            }
        }

        [AXBindable("Role")]
        [DevExpress.Xpo.Association("Role-PravaKDatum")]
        [ExplicitLoading()]
        public Role Role
        {
            get
            {
                return GetMemberValue(nameof(Role), ref _Role);
            }
            set
            {
                SetMemberValue(nameof(Role), value, ref _Role);
            }
        }

        [AXBindable("Člen dat")]
        public string ClenDat
        {
            get
            {
                return GetMemberValue(nameof(ClenDat), ref _ClenDat);
            }
            set
            {
                SetMemberValue(nameof(ClenDat), value, ref _ClenDat);
            }
        }

        [AXBindable("Rada")]
        [ExplicitLoading()]
        public RadaDokladu Rada
        {
            get
            {
                return GetMemberValue(nameof(Rada), ref _Rada);
            }
            set
            {
                SetMemberValue(nameof(Rada), value, ref _Rada);
            }
        }

        public AXMemberInfo MemberInfo
        {
            get
            {
                // Resolves only when ClenDat holds non-blank text; a null Data, missing metadata
                // or an unknown member name each yield null.
                return !string.IsNullOrWhiteSpace(ClenDat) ? SupervisorCore.GetMetadata(Data?.ObjectDataType)?.GetMemberRecursive(ClenDat) : null;
            }
            set
            {
                // A null value is ignored and ClenDat keeps its old name, so clearing the member
                // has to go through ClenDat itself.
                if (value != null)
                {
                    ClenDat = value.Name;
                }
            }
        }

        /// <summary>
        /// Size(-1) maps the criteria text to an unlimited-length column.
        /// </summary>
        [AXBindable("Omezení dat")]
        [Size(-1)]
        public string Criteria
        {
            get
            {
                return GetMemberValue(nameof(Criteria), ref _Criteria);
            }
            set
            {
                SetMemberValue(nameof(Criteria), value, ref _Criteria);
            }
        }

        [AXBindable("Práva")]
        public RightEnum Prava
        {
            get
            {
                return GetMemberValue(nameof(Prava), ref _Rights);
            }
            set
            {
                SetMemberValue(nameof(Prava), value, ref _Rights);
            }
        }

        public override string DejKratkyPopis()
        {
            // The description is the base ToString, not built from any member of this right.
            return base.ToString();
        }
    }
}
