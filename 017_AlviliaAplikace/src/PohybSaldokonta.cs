/*
 * One movement on a subledger item (PolozkaSaldokonta), carrying the subledger and document
 * amounts, date, operational kind, rates, document currency, a related object's GUID and the side.
 * Stored values go through GetMemberValue and SetMemberValue. RadaDokladu is a query alias that
 * finds the document with the GUID in Objekt. DruhUcetni is computed in memory from the parent
 * item's kind and this movement's Druh. PohybSaldokontaValidace reacts to property changes here by
 * revalidating the parent item.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Pohyb saldokonta")]
    public class PohybSaldokonta :
        DatovyObjekt
    {
        public PohybSaldokonta(Session session)
            : base(session)
		{
		}

		public override bool GenerujeGUID
		{
			get { return false; }
		}

        private decimal _Castka;
        [AXBindable("Častka salda", "n2")]
        public decimal Castka { get { return GetMemberValue("Castka", ref _Castka); } set { SetMemberValue("Castka", value, ref _Castka); } }
        private decimal _CastkaNaDokladu;
        [AXBindable("Částka dokladu")]
        public decimal CastkaNaDokladu { get { return GetMemberValue("CastkaNaDokladu", ref _CastkaNaDokladu); } set { SetMemberValue("CastkaNaDokladu", value, ref _CastkaNaDokladu); } }
        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum { get { return GetMemberValue("Datum", ref _Datum); } set { SetMemberValue("Datum", value, ref _Datum); } }
        private DruhPohybuSaldaOperativniEnum _Druh;
        [AXBindable("Druh")]
        public DruhPohybuSaldaOperativniEnum Druh { get { return GetMemberValue("Druh", ref _Druh); } set { SetMemberValue("Druh", value, ref _Druh); } }
        [AXBindable("Řada")]
        [PersistentAlias("[<Doklad>][GUID.GUID = ^.Objekt.GUID].Max(Rada.Rada)")]
        public string RadaDokladu
        {
            get
            {
                return AXEvaluateAlias<string>("RadaDokladu");
            }
        }
        /// <summary>
        /// This value is not stored and is recalculated on every read from PolozkaSalda and Druh.
        /// </summary>
        [AXBindable("DruhUcetni")]
        [NonPersistent]
        public DruhPohybuSaldaUcetniEnum DruhUcetni
        {
            get
            {
                // A movement without a parent item stays Neucetni.
                var invert = DruhPohybuSaldaUcetniEnum.Neucetni;
                if (PolozkaSalda != null)
                {
                    // For advance items, either the given or the received kind, the mapping is
                    // reversed: Uhrazeno makes the movement Vznik, and any other Druh makes it
                    // Vyrovnani.
                    if ((PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha) || (PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha))
                    {
                        if (Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno)
                        {
                            invert = DruhPohybuSaldaUcetniEnum.Vznik;
                        }
                        else
                        {
                            invert = DruhPohybuSaldaUcetniEnum.Vyrovnani;
                        }
                    }
                    else
                    {
                        // For all other items, Uhrazeno and Započteno settle the item as
                        // Vyrovnani, and every other Druh counts as Vznik.
                        if (Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno || Druh == DruhPohybuSaldaOperativniEnum.Započteno)
                        {
                            invert = DruhPohybuSaldaUcetniEnum.Vyrovnani;
                        }
                        else
                        {
                            invert = DruhPohybuSaldaUcetniEnum.Vznik;
                        }
                    }
                }
                return invert;

            }
        }
        private float _KurzDokladu;
        [AXBindable("Kurz dokladu")]
        public float KurzDokladu { get { return GetMemberValue("KurzDokladu", ref _KurzDokladu); } set { SetMemberValue("KurzDokladu", value, ref _KurzDokladu); } }
        private float _KurzMeny;
        /// <summary>
        /// Shown with six decimals ("n6"), while the amounts use two ("n2").
        /// </summary>
        [AXBindable("Kurz salda", "n6")]
        public float KurzMeny { get { return GetMemberValue("KurzMeny", ref _KurzMeny); } set { SetMemberValue("KurzMeny", value, ref _KurzMeny); } }
        private Mena _MenaDokladu;
        [AXBindable("Měna dokladu")]
        public Mena MenaDokladu { get { return GetMemberValue("MenaDokladu", ref _MenaDokladu); } set { SetMemberValue("MenaDokladu", value, ref _MenaDokladu); } }
        /// <summary>
        /// RadaDokladu matches this GUID against Doklad.GUID.GUID.
        /// </summary>
        private AXGUID _Objekt;
        [AXBindable("Objekt")]
        public AXGUID Objekt { get { return GetMemberValue("Objekt", ref _Objekt); } set { SetMemberValue("Objekt", value, ref _Objekt); } }
        private PolozkaSaldokonta _PolozkaSalda;
        /// <summary>
        /// This end of the PolozkaSalda-PohybSalda association is indexed. DruhUcetni and the
        /// validation rule both read it.
        /// </summary>
        [AXBindable("Položka saldokonta")]
        [DevExpress.Xpo.Association("PolozkaSalda-PohybSalda")]
        [Indexed]
        public PolozkaSaldokonta PolozkaSalda { get { return GetMemberValue("PolozkaSalda", ref _PolozkaSalda); } set { SetMemberValue("PolozkaSalda", value, ref _PolozkaSalda); } }
        private StranaPohybuSaldokonta _Strana;
        [AXBindable("Kdo")]
        public StranaPohybuSaldokonta Strana { get { return GetMemberValue("Strana", ref _Strana); } set { SetMemberValue("Strana", value, ref _Strana); } }
        private bool _UhradaBankou;
        [AXBindable("Uhrada bankou")]
        public bool UhradaBankou { get { return GetMemberValue("UhradaBankou", ref _UhradaBankou); } set { SetMemberValue("UhradaBankou", value, ref _UhradaBankou); } }
    }
}
