/*
 * Code-list (Ciselnik) entry that describes one way of handling waste. It holds a five-character
 * code, a name of up to 250 characters, a Partner flag, three A/B/C flags and a Strana value of
 * DruhPrijemVydejEnum. DejKratkyPopis shows the code alone and DejDlouhyPopis shows code and name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Způsob nakládání s odpady")]
    [Ciselnik]
    public class NakladaniSOdpady : DatovyObjekt
    {
        /// <summary>
        /// Passes the XPO Session to the base class without setting any field.
        /// </summary>
        public NakladaniSOdpady(Session session)
            : base(session)
        {
        }

        private string _Kod;
        /// <summary>
        /// Size(5) caps the column at five characters. There is no unique index, unlike Odpad.Kod,
        /// so duplicate codes are not rejected by the database.
        /// </summary>
        [AXBindable("Kód")]
        [Size(5)]
        public string Kod
        {
            get
            {
                return GetMemberValue("Kod", ref this._Kod);
            }
            set
            {
                SetMemberValue("Kod", value, ref this._Kod);
            }
        }

        private string _Nazev;
        [Size(250)]
        [AXBindable("Název")]
        public string Nazev
        {
            get
            {
                return GetMemberValue("Nazev", ref this._Nazev);
            }
            set
            {
                SetMemberValue("Nazev", value, ref this._Nazev);
            }
        }

        private bool _Partner;
        /// <summary>
        /// Stored as a plain boolean under the property name Partner. This class has no logic that
        /// reads it.
        /// </summary>
        [AXBindable("Partner povinný")]
        public bool Partner
        {
            get
            {
                return GetMemberValue("Partner", ref this._Partner);
            }
            set
            {
                SetMemberValue("Partner", value, ref this._Partner);
            }
        }


        private bool _A_pripustne;
        /// <summary>
        /// A_pripustne, B_pripustne and C_pripustne are independent flags with the one-letter short
        /// display names A, B and C. Each defaults to false.
        /// </summary>
        [AXBindable("A přípustné", ShortDisplayName = "A")]
        public bool A_pripustne
        {
            get
            {
                return GetMemberValue("A_pripustne", ref this._A_pripustne);
            }
            set
            {
                SetMemberValue("A_pripustne", value, ref this._A_pripustne);
            }
        }
        private bool _B_pripustne;
        [AXBindable("B_pripustne", ShortDisplayName = "B")]
        public bool B_pripustne
        {
            get
            {
                return GetMemberValue("B_pripustne", ref this._B_pripustne);
            }
            set
            {
                SetMemberValue("B_pripustne", value, ref this._B_pripustne);
            }
        }
        private bool _C_pripustne;
        [AXBindable("C_pripustne", ShortDisplayName = "C")]
        public bool C_pripustne
        {
            get
            {
                return GetMemberValue("C_pripustne", ref this._C_pripustne);
            }
            set
            {
                SetMemberValue("C_pripustne", value, ref this._C_pripustne);
            }
        }

        private DruhPrijemVydejEnum _Strana;
        /// <summary>
        /// Enum of DruhPrijemVydejEnum whose unset value is the member numbered 0.
        /// </summary>
        [AXBindable("Strana")]
        public DruhPrijemVydejEnum Strana
        {
            get
            {
                return GetMemberValue("Strana", ref this._Strana);
            }
            set
            {
                SetMemberValue("Strana", value, ref this._Strana);
            }
        }

        /// <summary>
        /// Returns Kod as is, so a record without a code gives null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Kod;
        }

        /// <summary>
        /// Joins code and name with a space, so Kod "R1" and Nazev "Recycling" give "R1 Recycling".
        /// A null part interpolates as empty text.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Kod} {Nazev}";
        }
    }
}
