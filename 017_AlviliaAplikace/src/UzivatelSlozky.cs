/*
 * Persisted entry granting one Uzivatel access to a SouborSlozka, with flags for ownership, edit
 * right and a read request, plus the time it was read. Uzivatel keeps its own backing field. The
 * other properties use the GetMemberValue/SetMemberValue overloads without one. IsFake defers to
 * the linked SouborSlozka, so an entry is fake exactly when its item is, and it falls back to the
 * base rule only when no SouborSlozka is set.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatel složky")]
    public class UzivatelSlozky : DatovyObjekt
    {
        public UzivatelSlozky(Session session) : base(session) {}

        public override bool GenerujeGUID { get { return false; } }

        [Association("SouborSlozka-Uzivatele"), AXBindable("SouborSlozka")]
        public SouborSlozka SouborSlozka
        {
            get { return GetMemberValue<SouborSlozka>(nameof(SouborSlozka)); }
            set { SetMemberValue<SouborSlozka>(value, nameof(SouborSlozka)); }
        }

        protected override bool IsFake()
        {
            return SouborSlozka?.Fake ?? base.IsFake();
        }

        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>("Uzivatel", ref _Uzivatel); }
            set { SetMemberValue<Uzivatel>("Uzivatel", value, ref _Uzivatel); }
        }
        private Uzivatel _Uzivatel;

        /// <summary>
        /// At most one owner per file or folder; the owner always may edit.
        /// </summary>
        [AXBindable("Majitel")]
        public bool JeMajitel
        {
            get { return GetMemberValue<bool>(nameof(JeMajitel)); }
            set { SetMemberValue<bool>(value, nameof(JeMajitel)); }
        }

        [AXBindable("Právo editace")]
        public bool PravoEditace
        {
            get { return GetMemberValue<bool>(nameof(PravoEditace)); }
            set { SetMemberValue<bool>(value, nameof(PravoEditace)); }
        }

        /// <summary>
        /// Flags that this user is asked to read the item, independently of the edit and owner
        /// flags.
        /// </summary>
        [AXBindable("Přečíst?")]
        public bool PozadovatPrecteni
        {
            get { return GetMemberValue<bool>(nameof(PozadovatPrecteni)); }
            set { SetMemberValue<bool>(value, nameof(PozadovatPrecteni)); }
        }

        /// <summary>
        /// Nullable, so an entry can exist without any read time recorded.
        /// </summary>
        [AXBindable("Přečteno")]
        public DateTime? DatumPrecteno
        {
            get { return GetMemberValue<DateTime?>(nameof(DatumPrecteno)); }
            set { SetMemberValue<DateTime?>(value, nameof(DatumPrecteno)); }
        }
    }
}
