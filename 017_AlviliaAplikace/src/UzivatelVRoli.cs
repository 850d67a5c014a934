/*
 * Persists one assignment of a Uzivatel to a Role, with a numeric order and two flags, ERP and
 * Mobil, that belong to the assignment itself rather than to the user or the role.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatel v roli")]
    public class UzivatelVRoli : DatovyObjekt
    {
        public UzivatelVRoli(Session session) : base(session)
        {
        }

        private Role _Role;
        [AXBindable("Role")]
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

        private Uzivatel _Uzivatel;
        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get
            {
                return GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
            }
            set
            {
                SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
            }
        }

        private int _Poradi;
        /// <summary>
        /// Poradi is stored as given; nothing here enforces uniqueness or a range among the
        /// assignments of one user.
        /// </summary>
        [AXBindable("Poradi")]
        public int Poradi
        {
            get
            {
                return GetMemberValue(nameof(Poradi), ref _Poradi);
            }
            set
            {
                SetMemberValue(nameof(Poradi), value, ref _Poradi);
            }
        }

        private bool _ERP;
        /// <summary>
        /// Nullable(false) maps the flag to a NOT NULL column, so it is always stored as true or
        /// false.
        /// </summary>
        [Nullable(false)]
        [AXBindable("ERP")]
        public bool ERP
        {
            get
            {
                return GetMemberValue(nameof(ERP), ref _ERP);
            }
            set
            {
                SetMemberValue(nameof(ERP), value, ref _ERP);
            }
        }

        private bool _Mobil;
        /// <summary>
        /// Stored like ERP; the two flags are independent, so one assignment may carry both, either
        /// or neither.
        /// </summary>
        [Nullable(false)]
        [AXBindable("Mobil")]
        public bool Mobil
        {
            get
            {
                return GetMemberValue(nameof(Mobil), ref _Mobil);
            }
            set
            {
                SetMemberValue(nameof(Mobil), value, ref _Mobil);
            }
        }
    }
}
