/*
 * Persisted record of one sale reported through EET. It stores the header copied from a ProfilEET,
 * the amounts split by VAT rate, the BKP, PKP and FIK codes, a state, a protocol text and
 * timestamps. NaplnEET transfers the record into an Alvilia.EET.EET object and turns zero rate
 * pairs into nulls. TrzbaEETRights makes records writable only for manual entry on a document that
 * is an EET sale and not an EET correction. TrzbaEETValidace recomputes the total when manually
 * entered parts change and refills Profil whenever Doklad changes.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.EET;
using System;

namespace Alvilia.Aplikace
{
	[DataInfo("Tržba EET")]
	public class TrzbaEET : DatovyObjekt
	{
		public TrzbaEET(Session session) : base(session) { }

        public override bool GenerujeGUID { get { return false; } }

        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>("Doklad", ref _Doklad); }
            set { SetMemberValue<Doklad>("Doklad", value, ref _Doklad); }
        }
        private Doklad _Doklad;

        /// <summary>
        /// TrzbaEETValidace sets this from Doklad.Rada.ProfilEET whenever Doklad changes. NaplnEET
        /// reads only DobaOdezvy from it.
        /// </summary>
        [AXBindable("Profil")]
        public ProfilEET Profil
        {
            get { return GetMemberValue<ProfilEET>("Profil", ref _Profil); }
            set { SetMemberValue<ProfilEET>("Profil", value, ref _Profil); }
        }
        private ProfilEET _Profil;

        [AXBindable("Provozovna ID")]
        public string ProvozovnaID
        {
            get { return GetMemberValue<string>("ProvozovnaID", ref _ProvozovnaID); }
            set { SetMemberValue<string>("ProvozovnaID", value, ref _ProvozovnaID); }
        }
        private string _ProvozovnaID;

        [AXBindable("Pokladní zařízení ID")]
        public string ZarizeniID
        {
            get { return GetMemberValue<string>("ZarizeniID", ref _ZarizeniID); }
            set { SetMemberValue<string>("ZarizeniID", value, ref _ZarizeniID); }
        }
        private string _ZarizeniID;

        /// <summary>
        /// Kept as text and passed unchanged to eet.PoradCis.
        /// </summary>
        [AXBindable("Pořadové číslo")]
        public string PoradoveCislo
        {
            get { return GetMemberValue<string>("PoradoveCislo", ref _PoradoveCislo); }
            set { SetMemberValue<string>("PoradoveCislo", value, ref _PoradoveCislo); }
        }
        private string _PoradoveCislo;

        [AXBindable("Zjednodušený režim?")]
        public bool ZjednodusenyRezim
        {
            get { return GetMemberValue<bool>("ZjednodusenyRezim", ref _ZjednodusenyRezim); }
            set { SetMemberValue<bool>("ZjednodusenyRezim", value, ref _ZjednodusenyRezim); }
        }
        private bool _ZjednodusenyRezim;

        /// <summary>
        /// Computed for display and not stored. Playground takes priority over ZjednodusenyRezim,
        /// so a playground record shows the test text in either mode.
        /// </summary>
        [NonPersistent]
        [AXBindable("Režim textem")]
        public string textem
        {
            get { 
                String vystup = "";
                
                if (!Playground)
                {
                    if (ZjednodusenyRezim)
                    {
                        vystup = "Zjednodušený režim";
                    }
                    else
                    {
                        vystup = "Běžný režim";
                    }
                }
                else
                {
                    vystup = "TESTOVACÍ PROVOZ - BEZ ODESLÁNÍ";
                }
                return vystup;
            }
        }

        [AXBindable("DIC pověřujícího poplatníka")]
        public string PoverilDIC
        {
            get { return GetMemberValue<string>("PoverilDIC", ref _PoverilDIC); }
            set { SetMemberValue<string>("PoverilDIC", value, ref _PoverilDIC); }
        }
        private string _PoverilDIC;

        [AXBindable("Datum tržby", "d.MM.yyyy H:mm:ss")]
        public DateTime DatumTrzby
        {
            get { return GetMemberValue<DateTime>("DatumTrzby", ref _DatumTrzby); }
            set { SetMemberValue<DateTime>("DatumTrzby", value, ref _DatumTrzby); }
        }
        private DateTime _DatumTrzby;

        /// <summary>
        /// Sent as CelkTrzba. With RucniZadani on, TrzbaEETValidace overwrites it with the plain
        /// sum of the seven part amounts; e.g. base 100 + VAT 21 + exempt 50 gives 171.
        /// </summary>
        [AXBindable("Částka celkem")]
        public decimal CastkaCelkem
        {
            get { return GetMemberValue<decimal>("CastkaCelkem", ref _CastkaCelkem); }
            set { SetMemberValue<decimal>("CastkaCelkem", value, ref _CastkaCelkem); }
        }
        private decimal _CastkaCelkem;

        /// <summary>
        /// Sent as ZaklNepodlDph, or as null when it is zero.
        /// </summary>
        [AXBindable("Častka bez DPH")]
        public decimal CastkaOsvobozeno
        {
            get { return GetMemberValue<decimal>("CastkaOsvobozeno", ref _CastkaOsvobozeno); }
            set { SetMemberValue<decimal>("CastkaOsvobozeno", value, ref _CastkaOsvobozeno); }
        }
        private decimal _CastkaOsvobozeno;

        [AXBindable("Základ základni sazba")]
        public decimal ZakladZakladni
        {
            get { return GetMemberValue<decimal>("ZakladZakladni", ref _ZakladZakladni); }
            set { SetMemberValue<decimal>("ZakladZakladni", value, ref _ZakladZakladni); }
        }
        private decimal _ZakladZakladni;

        [AXBindable("Daň základní sazba")]
        public decimal DanZakladni
        {
            get { return GetMemberValue<decimal>("DanZakladni", ref _DanZakladni); }
            set { SetMemberValue<decimal>("DanZakladni", value, ref _DanZakladni); }
        }
        private decimal _DanZakladni;

        [AXBindable("Zaklad snížená sazba")]
        public decimal ZakladSnizena
        {
            get { return GetMemberValue<decimal>("ZakladSnizena", ref _ZakladSnizena); }
            set { SetMemberValue<decimal>("ZakladSnizena", value, ref _ZakladSnizena); }
        }
        private decimal _ZakladSnizena;

        [AXBindable("Daň snížená sazba")]
        public decimal DanSnizena
        {
            get { return GetMemberValue<decimal>("DanSnizena", ref _DanSnizena); }
            set { SetMemberValue<decimal>("DanSnizena", value, ref _DanSnizena); }
        }
        private decimal _DanSnizena;

        [AXBindable("Základ druhá snížená sazba")]
        public decimal ZakladDruhaSnizena
        {
            get { return GetMemberValue<decimal>("ZakladDruhaSnizena", ref _ZakladDruhaSnizena); }
            set { SetMemberValue<decimal>("ZakladDruhaSnizena", value, ref _ZakladDruhaSnizena); }
        }
        private decimal _ZakladDruhaSnizena;

        [AXBindable("Daň druhá snížená sazba")]
        public decimal DanDruhaSnizena
        {
            get { return GetMemberValue<decimal>("DanDruhaSnizena", ref _DanDruhaSnizena); }
            set { SetMemberValue<decimal>("DanDruhaSnizena", value, ref _DanDruhaSnizena); }
        }
        private decimal _DanDruhaSnizena;

        [AXBindable("Částka režim cestovní služby")]
        public decimal CastkaRezimCestovniSluzby
        {
            get { return GetMemberValue<decimal>("CastkaRezimCestovniSluzby", ref _CastkaRezimCestovniSluzby); }
            set { SetMemberValue<decimal>("CastkaRezimCestovniSluzby", value, ref _CastkaRezimCestovniSluzby); }
        }
        private decimal _CastkaRezimCestovniSluzby;

        [AXBindable("Částka režim použité zboží")]
        public decimal CastkaRezimPouziteZbozi
        {
            get { return GetMemberValue<decimal>("CastkaRezimPouziteZbozi", ref _CastkaRezimPouziteZbozi); }
            set { SetMemberValue<decimal>("CastkaRezimPouziteZbozi", value, ref _CastkaRezimPouziteZbozi); }
        }
        private decimal _CastkaRezimPouziteZbozi;

        [AXBindable("Částka následného plnění")]
        public decimal CastkaNasledneCerpani
        {
            get { return GetMemberValue<decimal>("CastkaNasledneCerpani", ref _CastkaNasledneCerpani); }
            set { SetMemberValue<decimal>("CastkaNasledneCerpani", value, ref _CastkaNasledneCerpani); }
        }
        private decimal _CastkaNasledneCerpani;

        [AXBindable("Částka určena k následného čerpání")]
        public decimal CastkaKNaslednemuCerpani
        {
            get { return GetMemberValue<decimal>("CastkaKNaslednemuCerpani", ref _CastkaKNaslednemuCerpani); }
            set { SetMemberValue<decimal>("CastkaKNaslednemuCerpani", value, ref _CastkaKNaslednemuCerpani); }
        }
        private decimal _CastkaKNaslednemuCerpani;

        [AXBindable("Datum registrace", "d.MM.yyyy H:mm:ss")]
        public DateTime DatumRegistrace
        {
            get { return GetMemberValue<DateTime>("DatumRegistrace", ref _DatumRegistrace); }
            set { SetMemberValue<DateTime>("DatumRegistrace", value, ref _DatumRegistrace); }
        }
        private DateTime _DatumRegistrace;

        [AXBindable("Stav")]
        public StavTrzbyEET Stav
        {
            get { return GetMemberValue<StavTrzbyEET>("Stav", ref _Stav); }
            set { SetMemberValue<StavTrzbyEET>("Stav", value, ref _Stav); }
        }
        private StavTrzbyEET _Stav;

        [AXBindable("Protokol")]
        [Size(-1)]
        public string Chyba
        {
            get { return GetMemberValue<string>("Chyba", ref _Chyba); }
            set { SetMemberValue<string>("Chyba", value, ref _Chyba); }
        }
        private string _Chyba;

        [AXBindable("BKP")]
        public string BKP
        {
            get { return GetMemberValue<string>("BKP", ref _BKP); }
            set { SetMemberValue<string>("BKP", value, ref _BKP); }
        }
        private string _BKP;

        [AXBindable("PKP")]
        [Size(512)]
        public string PKP
        {
            get { return GetMemberValue<string>("PKP", ref _PKP); }
            set { SetMemberValue<string>("PKP", value, ref _PKP); }
        }
        private string _PKP;

        [AXBindable("FIK")]
        public string FIK
        {
            get { return GetMemberValue<string>("FIK", ref _FIK); }
            set { SetMemberValue<string>("FIK", value, ref _FIK); }
        }
        private string _FIK;

        [AXBindable("Datum odpovědi", "dd.MM.yyyy H:mm:ss")]
        public DateTime DatumOdpovedi
        {
            get { return GetMemberValue<DateTime>("DatumOdpovedi", ref _DatumOdpovedi); }
            set { SetMemberValue<DateTime>("DatumOdpovedi", value, ref _DatumOdpovedi); }
        }
        private DateTime _DatumOdpovedi;

        [AXBindable("Ruční zadání")]
        public bool RucniZadani
        {
            get { return GetMemberValue<bool>("RucniZadani", ref _RucniZadani); }
            set { SetMemberValue<bool>("RucniZadani", value, ref _RucniZadani); }
        }
        private bool _RucniZadani;

        /// <summary>
        /// Copied into eet.Playground by NaplnEET, and it also switches textem to the
        /// test-operation text.
        /// </summary>
        [AXBindable("Playground")]
        public bool Playground
        {
            get { return GetMemberValue<bool>("Playground", ref _Playground); }
            set { SetMemberValue<bool>("Playground", value, ref _Playground); }
        }
        private bool _Playground;

        public override string DejKratkyPopis()
        {
		    return base.DejKratkyPopis();
        }

        /// <summary>
        /// Precondition: SupervisorKlasikCore.FirmaMajiteleLicence and its Dic are non-null,
        /// otherwise Trim throws. TestovaciRezim is always set to false, whatever Playground holds.
        /// </summary>
        public void NaplnEET(EET.EET eet)
        {
            var t = this;
            // The taxpayer DIČ comes from the licence owner's firm, trimmed, not from this record
            // or its profile.
            eet.DicPopl = SupervisorKlasikCore.FirmaMajiteleLicence.Dic.Trim();
            if (t.Playground)
            {
                eet.Playground = true;
            }
            else
            {
                eet.Playground = false;
            }
            eet.TestovaciRezim = false;
            eet.IdProvoz = t.ProvozovnaID;
            eet.IdPokl = t.ZarizeniID;
            eet.PoradCis = t.PoradoveCislo;
            eet.CelkTrzba = t.CastkaCelkem;
            // A rate is sent as null only when both its base and its tax are zero; e.g. base 100
            // with tax 0 still sends ZaklDan1 = 100 and Dan1 = 0. The two reduced rates below
            // follow the same rule.
            if (t.ZakladZakladni == 0 && t.DanZakladni == 0)
            {
                eet.ZaklDan1 = null;
                eet.Dan1 = null;
            }
            else
            {
                eet.ZaklDan1 = t.ZakladZakladni;
                eet.Dan1 = t.DanZakladni;
            }

            if (t.ZakladSnizena == 0 && t.DanSnizena == 0)
            {
                eet.ZaklDan2 = null;
                eet.Dan2 = null;
            }
            else
            {
                eet.ZaklDan2 = t.ZakladSnizena;
                eet.Dan2 = t.DanSnizena;
            }

            if (t.ZakladDruhaSnizena == 0 && t.DanDruhaSnizena == 0)
            {
                eet.ZaklDan3 = null;
                eet.Dan3 = null;
            }
            else
            {
                eet.ZaklDan3 = t.ZakladDruhaSnizena;
                eet.Dan3 = t.DanDruhaSnizena;
            }

            if (t.CastkaOsvobozeno == 0)
            {
                eet.ZaklNepodlDph = null;
            }
            else
            {
                eet.ZaklNepodlDph = t.CastkaOsvobozeno;
            }

            eet.DatTrzby = t.DatumTrzby;
            // When Profil is missing, the null-conditional chain makes the comparison false, so
            // the EET object's timeout stays as it was.
            if (t?.Profil?.DobaOdezvy >= 3)
            {
                eet.TimeoutVSekundach = t.Profil.DobaOdezvy;
            }
        }
	}
    /// <summary>
    /// Field-level access rules for TrzbaEET records.
    /// </summary>
    [AXProxy(typeof(TrzbaEET))]
    public class TrzbaEETRights : PravaKDatum
    {
        public TrzbaEETRights(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Write is granted only when the linked Doklad is an EET sale that is not an EET
        /// correction. Even then it applies only to RucniZadani itself, or to every property once
        /// RucniZadani is on, so manual entry must be ticked before the amounts become editable.
        /// Records without a Doklad and any other data are read-only.
        /// </summary>
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Alvilia.Aplikace.TrzbaEET)
            {
                TrzbaEET tr = ((TrzbaEET)data);
                if (tr.Doklad != null && tr.Doklad.JeTrzbaEET && !tr.Doklad.OpravaDokladuEET)
                {
                    if (propertyName == "RucniZadani" || tr.RucniZadani) return RightEnum.Write;
                }
                return RightEnum.Read;
            }
            return RightEnum.Read;
        }
    }
    [AXProxy(typeof(TrzbaEET))]
    public class TrzbaEETValidace : AXDataRule<TrzbaEET>
    {
        public TrzbaEETValidace(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// The base handler runs first, then the record's own recalculations.
        /// </summary>
        public override void OnChanged(TrzbaEET data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Only ordinary edits (Zmena) to records that are not deleted are handled.
            if (e.Reason == IAXObjectChangedReasonEnum.Zmena && !data.IsDeleted)
            {
                if(data != null)
                {
                    if(data.RucniZadani)
                    {
                        // Only edits to the seven part amounts trigger the sum. CastkaCelkem is
                        // not in the list, so the assignment does not retrigger this branch, and a
                        // hand-typed total stays until a part changes.
                        if (e.PropertyName == "ZakladZakladni" ||
                            e.PropertyName == "DanZakladni" ||
                            e.PropertyName == "ZakladSnizena" ||
                            e.PropertyName == "DanSnizena" ||
                            e.PropertyName == "ZakladDruhaSnizena" ||
                            e.PropertyName == "DanDruhaSnizena" ||
                            e.PropertyName == "CastkaOsvobozeno"
                            )
                        {
                            data.CastkaCelkem =
                                data.ZakladZakladni +
                                data.DanZakladni +
                                data.ZakladSnizena +
                                data.DanSnizena +
                                data.ZakladDruhaSnizena +
                                data.DanDruhaSnizena +
                                data.CastkaOsvobozeno;
                        }    
                    }
                }                

                if (e.PropertyName == "Doklad")
                {
                    // Overwrites any hand-picked profile with the profile of the document's
                    // series. It becomes null when Doklad or its Rada is null.
                    data.Profil = data.Doklad?.Rada?.ProfilEET;
                }
            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Lists the properties this rule validates. Keep it in step with the property
                // names tested in OnChanged when amounts are added.
                return new System.Collections.ObjectModel.Collection<string> { 
                    "Doklad" ,"ZakladZakladni" ,
                    "DanZakladni" ,
                    "ZakladSnizena" ,
                    "DanSnizena" ,
                    "ZakladDruhaSnizena" ,
                    "DanDruhaSnizena" ,
                    "CastkaOsvobozeno"
                };
            }
        }
    }
}
