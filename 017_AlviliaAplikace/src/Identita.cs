/*
 * Records who was signed in and from where: the logged-in Uzivatel, the local time, the MAC and IP
 * address and the Windows account name. All are copied from SupervisorCore and
 * Uzivatel.DejPrihlasenehoUzivatele when a new record is constructed. Each property reads and
 * writes through the base class's GetMemberValue and SetMemberValue, passing its own name as a
 * string together with its backing field.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Identita")]
    public class Identita : DatovyObjekt
    {
        private string _PrihlasenyUzivatel;
        [AXBindable("Win účet")]
        public string PrihlasenyUzivatel
        {
            get { return GetMemberValue<string>("PrihlasenyUzivatel", ref _PrihlasenyUzivatel); }
            set { SetMemberValue<string>("PrihlasenyUzivatel", value, ref _PrihlasenyUzivatel); }
        }

        private Uzivatel _Uzivatel;
        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>("Uzivatel", ref _Uzivatel); }
            set { SetMemberValue<Uzivatel>("Uzivatel", value, ref _Uzivatel); }
        }

        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
            set { SetMemberValue<DateTime>("Datum", value, ref _Datum); }
        }

        private string _IPAdresa;
        [AXBindable("IP adresa")]
        public string IPAdresa
        {
            get { return GetMemberValue<string>("IPAdresa", ref _IPAdresa); }
            set { SetMemberValue<string>("IPAdresa", value, ref _IPAdresa); }
        }
        public override bool GenerujeGUID => false;

        private string _MacAdresa;
        [AXBindable("MAC ddresa")]
        public string MacAdresa
        {
            get { return GetMemberValue<string>("MacAdresa", ref _MacAdresa); }
            set { SetMemberValue<string>("MacAdresa", value, ref _MacAdresa); }
        }

        public Identita(Session session) : base(session) { }

        /// <summary>
        /// XPO calls AfterConstruction for objects newly created in code, not for ones loaded from
        /// the database. These values therefore capture the moment of creation and are not
        /// refreshed on later loads. Datum takes DateTime.Now, which is local time rather than UTC.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            PotlacitPopisy = true;
            Uzivatel = Alvilia.Aplikace.Uzivatel.DejPrihlasenehoUzivatele(Session);
            Datum = DateTime.Now;
            MacAdresa = SupervisorCore.UserMacAdress;
            IPAdresa = SupervisorCore.UserIpAdress;
            PrihlasenyUzivatel = SupervisorCore.WindowsUserName;
        }
    }
}
