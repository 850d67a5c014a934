/*
 * Codebook entry for a registration: its Zeme, DIC, an optional DatumOd–DatumDo period, a Mena and
 * the VypocetShora mode, each stored through GetMemberValue/SetMemberValue. RadekDPHValidace
 * compares a Doklad's RegistracekDPH.Zeme with the SkupinaDPH.Zeme before a row is saved.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    [DataInfo("Registrace k DPH")]
    [Ciselnik]
    public class RegistracekDPH : DatovyObjekt
    {
        private Zeme _Zeme;
        private string _DIC;
        /// <summary>
        /// Both dates are nullable, so either end of the period may be left empty.
        /// </summary>
        private System.DateTime? _DatumOd;
        private System.DateTime? _DatumDo;
        private Mena _Mena;
        private VypocetDPHShoraEnum _VypocetShora;

        public RegistracekDPH(Session session) : base(session) { }

        [AXBindable("Země")]
        public Zeme Zeme
        {
            get { return GetMemberValue<Zeme>("Zeme", ref _Zeme); }
            set { SetMemberValue("Zeme", value, ref _Zeme); }
        }

        [AXBindable("DIČ")]
        public string DIC
        {
            get { return GetMemberValue<string>("DIC", ref _DIC); }
            set { SetMemberValue("DIC", value, ref _DIC); }
        }

        [AXBindable("Datum od")]
        public System.DateTime? DatumOd
        {
            get { return GetMemberValue<System.DateTime?>("DatumOd", ref _DatumOd); }
            set { SetMemberValue<System.DateTime?>("DatumOd", value, ref _DatumOd); }
        }

        [AXBindable("Datum do")]
        public System.DateTime? DatumDo
        {
            get { return GetMemberValue<System.DateTime?>("DatumDo", ref _DatumDo); }
            set { SetMemberValue<System.DateTime?>("DatumDo", value, ref _DatumDo); }
        }

        [AXBindable("Mena")]
        public Mena Mena
        {
            get { return GetMemberValue<Mena>("Mena", ref _Mena); }
            set { SetMemberValue("Mena", value, ref _Mena); }
        }

        [AXBindable("Výpočet shora")]
        public VypocetDPHShoraEnum VypocetShora
        {
            get { return GetMemberValue("VypocetShora", ref _VypocetShora); }
            set { SetMemberValue("VypocetShora", value, ref _VypocetShora); }
        }

        /// <summary>
        /// The short description is only the DIC; a null DIC interpolates to an empty string.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{DIC}";
        }
    }
}
