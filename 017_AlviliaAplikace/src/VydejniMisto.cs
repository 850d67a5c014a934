/*
 * Defines a stored code-list entry for a pickup point. It holds a code and name, a test-mode flag,
 * and two sets of API login data, one for normal use and one marked TEST. Properties go through
 * the base member accessors with the property name and backing field. The entry asks the base for
 * a generated GUID, and its short description joins code and name with a space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Výdejní místo")]
    [Ciselnik]
    public class VydejniMisto : DatovyObjekt
    {
        public VydejniMisto(Session session) : base(session)
        { }

        /// <summary>
        /// The separator is a single space, unlike the " - " in ManipulacniJednotkaBaliku, e.g.
        /// "Z01" and "Praha" give "Z01 Praha". A null part concatenates as empty.
        /// </summary>
        public override string DejKratkyPopis() => Kod + " " + Nazev;

        /// <summary>
        /// Overrides the base flag to true, so entries of this type request a generated GUID.
        /// </summary>
        public override bool GenerujeGUID => true;

        #region Atributy

        string _Kod;
        /// <summary> Kód </summary>
        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        string _Nazev;
        /// <summary> Název </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        /// <summary>
        /// The flag is stored beside the two credential pairs, but this class does not choose a
        /// pair by it.
        /// </summary>
        bool _TestovaciRezim;
        /// <summary> TestovaciRezim </summary>
        [AXBindable(nameof(TestovaciRezim))]
        public bool TestovaciRezim
        {
            get => GetMemberValue<bool>(nameof(TestovaciRezim), ref _TestovaciRezim);
            set => SetMemberValue(nameof(TestovaciRezim), value, ref _TestovaciRezim);
        }

        string _BalikobotAPIUserName;
        /// <summary> BalikobotAPIUserName </summary>
        [AXBindable("Balikobot API UserName")]
        public string BalikobotAPIUserName
        {
            get => GetMemberValue<string>(nameof(BalikobotAPIUserName), ref _BalikobotAPIUserName);
            set => SetMemberValue(nameof(BalikobotAPIUserName), value, ref _BalikobotAPIUserName);
        }

        string _BalikobotAPIPassword;
        /// <summary> BalikobotAPIPassword </summary>
        [AXBindable("Balikobot API Password")]
        public string BalikobotAPIPassword
        {
            get => GetMemberValue<string>(nameof(BalikobotAPIPassword), ref _BalikobotAPIPassword);
            set => SetMemberValue(nameof(BalikobotAPIPassword), value, ref _BalikobotAPIPassword);
        }

        /// <summary>
        /// The TEST pair mirrors the normal pair field for field, with display labels that start
        /// with TEST.
        /// </summary>
        string _BalikobotAPIUserNameTEST;
        /// <summary> BalikobotAPIUserNameTEST </summary>
        [AXBindable("TEST Balikobot API UserName")]
        public string BalikobotAPIUserNameTEST
        {
            get => GetMemberValue<string>(nameof(BalikobotAPIUserNameTEST), ref _BalikobotAPIUserNameTEST);
            set => SetMemberValue(nameof(BalikobotAPIUserNameTEST), value, ref _BalikobotAPIUserNameTEST);
        }

        string _BalikobotAPIPasswordTEST;
        /// <summary> BalikobotAPIPasswordTEST </summary>
        [AXBindable("TEST Balikobot API Password")]
        public string BalikobotAPIPasswordTEST
        {
            get => GetMemberValue<string>(nameof(BalikobotAPIPasswordTEST), ref _BalikobotAPIPasswordTEST);
            set => SetMemberValue(nameof(BalikobotAPIPasswordTEST), value, ref _BalikobotAPIPasswordTEST);
        }
        #endregion
    }
}
