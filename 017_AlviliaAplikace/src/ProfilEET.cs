/*
 * Persisted EET profile holding the premises and cash-register identifiers, a certificate string,
 * a simplified-mode flag, the authorising taxpayer's DIČ and response and retry settings. Each
 * property reads and writes through the base GetMemberValue/SetMemberValue with its own backing
 * field. NastavHlavickuTrzby copies the profile's header fields onto a TrzbaEET record.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfo("Profil EET")]
	public class ProfilEET : DatovyObjekt
	{
        public ProfilEET(Session session) : base(session) { }

        [AXBindable("Název profilu")]
        public string Nazev
        {
            // Uses the literal "Nazev" rather than nameof like the other properties, so renaming
            // the property needs the literal changed too.
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }
        private string _Nazev;

        [AXBindable("Provozovna")]
        public string ProvozovnaID
        {
            get { return GetMemberValue<string>(nameof(ProvozovnaID), ref _ProvozovnaID); }
            set { SetMemberValue<string>(nameof(ProvozovnaID), value, ref _ProvozovnaID); }
        }
        private string _ProvozovnaID;

        [AXBindable("Pokladna")]
        public string ZarizeniID
        {
            get { return GetMemberValue<string>(nameof(ZarizeniID), ref _ZarizeniID); }
            set { SetMemberValue<string>(nameof(ZarizeniID), value, ref _ZarizeniID); }
        }
        private string _ZarizeniID;

        [AXBindable("Certifikát")]
        public string Certifikat
        {
            get { return GetMemberValue<string>(nameof(Certifikat), ref _Certifikat); }
            set { SetMemberValue<string>(nameof(Certifikat), value, ref _Certifikat); }
        }
        private string _Certifikat;

        [AXBindable("Zjednodušený režim?")]
        public bool ZjednodusenyRezim
        {
            get { return GetMemberValue<bool>(nameof(ZjednodusenyRezim), ref _ZjednodusenyRezim); }
            set { SetMemberValue<bool>(nameof(ZjednodusenyRezim), value, ref _ZjednodusenyRezim); }
        }
        private bool _ZjednodusenyRezim;

        /// <summary>
        /// TrzbaEET.NaplnEET uses this as the sending timeout in seconds, but only when it is 3 or
        /// more. Smaller values, including the default 0, leave the EET object's timeout unchanged;
        /// e.g. 2 is ignored and 5 gives a 5-second timeout.
        /// </summary>
        [AXBindable("Doba odezvy")]
        public int DobaOdezvy
        {
            get { return GetMemberValue<int>(nameof(DobaOdezvy), ref _DobaOdezvy); }
            set { SetMemberValue<int>(nameof(DobaOdezvy), value, ref _DobaOdezvy); }
        }
        private int _DobaOdezvy;

        [AXBindable("Počet opakování")]
        public int PocetOpakovani
        {
            get { return GetMemberValue<int>(nameof(PocetOpakovani), ref _PocetOpakovani); }
            set { SetMemberValue<int>(nameof(PocetOpakovani), value, ref _PocetOpakovani); }
        }
        private int _PocetOpakovani;

        [AXBindable("DIC pověřujícího poplatníka")]
        public string PoverilDIC
        {
            get { return GetMemberValue<string>(nameof(PoverilDIC), ref _PoverilDIC); }
            set { SetMemberValue<string>(nameof(PoverilDIC), value, ref _PoverilDIC); }
        }
        private string _PoverilDIC;

        /// <summary>
        /// The short description is just the profile name, so a profile with no Nazev describes
        /// itself as null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        /// <summary>
        /// Copies only the four header fields. Amounts, date, serial number and the record's Profil
        /// link are left for the caller to set. A null trzba throws on the first assignment.
        /// </summary>
        public void NastavHlavickuTrzby(TrzbaEET trzba)
        {
            trzba.ZjednodusenyRezim = ZjednodusenyRezim;
            trzba.ProvozovnaID = ProvozovnaID;
            trzba.ZarizeniID = ZarizeniID;
            trzba.PoverilDIC = PoverilDIC;
        }
	}
}
