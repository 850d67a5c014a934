/*
 * A persistent record that describes one member of a data type. It belongs to a DataInfo through
 * the DataInfo-Members association and carries a display name, an abbreviation, a mask and the
 * data member it maps to. It also records whether the member is user-defined and its field kind,
 * and it owns a collection of VzhledDat formatting records. Every property is exposed for binding
 * through AXBindable. TypDataDataInfa is derived from Info and is not stored.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{
    [DataInfo("Member info")]
    public class MemberInfo : DatovyObjekt
    {
        public MemberInfo(Session session) : base(session) {}

        private bool _Uzivatelske;
        private TypPoleEnum _TypUzivatelskehoPole;
        private DataInfo _MemberDataInfo;
        private DataInfo _Info;
        private String _ClenDat;
        private String _Nazev;
        private String _Zkratka;
        private String _Maska;



        /// <summary>
        /// Members take implicit values 0 to 5, so a new record's TypUzivatelskehoPole defaults to
        /// Text (0).
        /// </summary>
        public enum TypPoleEnum
        {
            Text,
            Číslo,
            Datum,
            Seznam,
            Data,
            Logická
        }
        [NonPersistent]
        public Type TypDataDataInfa
        {
            // Reads through Info, so it throws NullReferenceException while Info is unset.
            get { return Info.ObjectDataType; }
        }
        
        /// <summary>
        /// XPO pairs this reference with the DataInfo-side collection declaring the same
        /// association name, so renaming one side alone breaks the link.
        /// </summary>
        [Association("DataInfo-Members")]
        [AXBindable("Info")]
        public DataInfo Info
        {
            get { return GetMemberValue(ref _Info); }
            set { SetMemberValue(value, ref _Info); }
        }

        [AXBindable("Uzivatelske")]
        public bool Uzivatelske
        {
            get { return GetMemberValue(ref _Uzivatelske); }
            set { SetMemberValue(value, ref _Uzivatelske); }
        }

        [AXBindable("Název")]
        public String Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        [AXBindable("Zkratka")]
        public String Zkratka
        {
            get { return GetMemberValue(ref _Zkratka); }
            set { SetMemberValue(value, ref _Zkratka); }
        }

        [AXBindable("Maska")]
        public String Maska
        {
            get { return GetMemberValue(ref _Maska); }
            set { SetMemberValue(value, ref _Maska); }
        }


        [AXBindable("Člen dat")]
        public String ClenDat {
            get { return GetMemberValue(ref _ClenDat); }
            set { SetMemberValue(value, ref _ClenDat); }
        }


        /// <summary>
        /// The string passed to GetCollection must match the property name. Elements are linked
        /// through the MemberInfo-Formatovani association on VzhledDat.
        /// </summary>
        [Association("MemberInfo-Formatovani")]
        [AXBindable("Formatování")]
        public XPCollection<VzhledDat> Formatovani
        {
            get { return GetCollection<VzhledDat>("Formatovani"); }
        }

        [AXBindable("typ pole")]
        public TypPoleEnum TypUzivatelskehoPole
        {
            get { return GetMemberValue(ref _TypUzivatelskehoPole); }
            set { SetMemberValue(value, ref _TypUzivatelskehoPole); }
        }

        /// <summary>
        /// Uses the field-less generic overloads, unlike the properties above that keep a backing
        /// field.
        /// </summary>
        [AXBindable("Nullable")]
        public bool Nullable
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue<bool>(value); }
        }

        /// <summary>
        /// A plain reference to another DataInfo, separate from Info, which is the owning DataInfo
        /// reached through the association.
        /// </summary>
        [AXBindable("member info")]
        public DataInfo MemberDataInfo {
            get { return GetMemberValue(ref _MemberDataInfo); }
            set { SetMemberValue(value, ref _MemberDataInfo); }
        }

        /// <summary>
        /// Nullable, so an unset state stays distinct from false.
        /// </summary>
        [AXBindable("Kopírovat")]
        public Boolean? Kopirovat {
            get { return GetMemberValue<Boolean?>(); }
            set { SetMemberValue<Boolean?>(value); }
        }
    }
}
