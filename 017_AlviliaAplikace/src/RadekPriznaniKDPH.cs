/*
 * Persisted XPO row of a PriznaniKDPH, attached through the "PriznaniKDPH-Radky" association. It
 * holds per-row base and tax amounts in CM and KC form, a SkupinaDPH, a PredmetPlneni, a
 * DokladZaloha reference, and classification values such as RezimPlneni, DruhDokladu and three
 * flags. Every property goes through GetMemberValue and SetMemberValue keyed by a string that
 * repeats the property name, so a rename must change that string too. The class holds no
 * calculation; its values come from whatever fills the return.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Shared;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek přiznání KDPH")]
    public class RadekPriznaniKDPH : DatovyObjekt
    {
        /// <summary>
        /// Backing fields, touched only by GetMemberValue and SetMemberValue inside their
        /// properties.
        /// </summary>
        private string _DIC;
        private string _EvidencniCisloDD;
        private decimal _DanOdpocetCM;
        private decimal _DanOdpocetKC;
        private decimal _DanPovinnostCM;
        private decimal _DanPovinnostKC;
        
        private Doklad _DokladZaloha;
        private PredmetPlneniDPH _PredmetPlneni;
        private SkupinaDPH _SkupinaDPH;
        private decimal _ZakladCM;
        private decimal _ZakladKC;
        private PriznaniKDPH _PriznaniKDPH;
        private string _DokladThisString;

        private KodRezimuPlneniDPHEnum _RezimPlneni;
        private DruhDanovehoDokladuEnum _DruhDokladu;
        private bool _PouzitPomer;
        private bool _Kratit;
        private bool _PorizeniMajetku;

        /// <summary>
        /// XPO creates and loads persistent objects through this Session constructor; it only
        /// forwards to DatovyObjekt.
        /// </summary>
        public RadekPriznaniKDPH(Session session)
            : base(session)
        { }

        /// <summary>
        /// Sets GenerujeGUID to false for this row type; what that changes is decided in
        /// DatovyObjekt.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        /// <summary>
        /// The association name must equal the one on the collection side in PriznaniKDPH, or XPO
        /// cannot pair the two ends.
        /// </summary>
        [AXBindable("Přiznání k DPH")]
        [Association("PriznaniKDPH-Radky")]
        public PriznaniKDPH PriznaniKDPH
        {
            get { return GetMemberValue<PriznaniKDPH>("PriznaniKDPH", ref _PriznaniKDPH); }
            set { SetMemberValue<PriznaniKDPH>("PriznaniKDPH", value, ref _PriznaniKDPH); }
        }

        /// <summary>
        /// The document is stored as text, unlike DokladZaloha, which is a Doklad reference, so no
        /// link to a Doklad object is kept for it.
        /// </summary>
        [AXBindable("Doklad")]
        public string DokladThisString
        {
            get { return GetMemberValue<string>("DokladThisString", ref _DokladThisString); }
            set { SetMemberValue<string>("DokladThisString", value, ref _DokladThisString); }
        }

        [AXBindable("Evidenční číslo DD")]
        public string EvidencniCisloDD
        {
            get { return GetMemberValue<string>("EvidencniCisloDD", ref _EvidencniCisloDD); }
            set { SetMemberValue<string>("EvidencniCisloDD", value, ref _EvidencniCisloDD); }
        }

        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue<SkupinaDPH>("SkupinaDPH", ref _SkupinaDPH); }
            set { SetMemberValue<SkupinaDPH>("SkupinaDPH", value, ref _SkupinaDPH); }
        }

        [AXBindable("Předmět plnění")]
        public PredmetPlneniDPH PredmetPlneni
        {
            get { return GetMemberValue<PredmetPlneniDPH>("PredmetPlneni", ref _PredmetPlneni); }
            set { SetMemberValue<PredmetPlneniDPH>("PredmetPlneni", value, ref _PredmetPlneni); }
        }

        /// <summary>
        /// "n2" is the standard .NET numeric format with two decimals. Each amount exists as a CM
        /// and a KC pair, and this class does no conversion between them.
        /// </summary>
        [AXBindable("Odpočet CM", "n2")]
        public decimal DanOdpocetCM
        {
            get { return GetMemberValue<decimal>("DanOdpocetCM", ref _DanOdpocetCM); }
            set { SetMemberValue<decimal>("DanOdpocetCM", value, ref _DanOdpocetCM); }
        }

        [AXBindable("Odpočet", "n2")]
        public decimal DanOdpocetKC
        {
            get { return GetMemberValue<decimal>("DanOdpocetKC", ref _DanOdpocetKC); }
            set { SetMemberValue<decimal>("DanOdpocetKC", value, ref _DanOdpocetKC); }
        }

        [AXBindable("Povinnost CM", "n2")]
        public decimal DanPovinnostCM
        {
            get { return GetMemberValue<decimal>("DanPovinnostCM", ref _DanPovinnostCM); }
            set { SetMemberValue<decimal>("DanPovinnostCM", value, ref _DanPovinnostCM); }
        }

        [AXBindable("Povinnost", "n2")]
        public decimal DanPovinnostKC
        {
            get { return GetMemberValue<decimal>("DanPovinnostKC", ref _DanPovinnostKC); }
            set { SetMemberValue<decimal>("DanPovinnostKC", value, ref _DanPovinnostKC); }
        }

        [AXBindable("Doklad zálohy")]
        public Doklad DokladZaloha
        {
            get { return GetMemberValue<Doklad>("DokladZaloha", ref _DokladZaloha); }
            set { SetMemberValue<Doklad>("DokladZaloha", value, ref _DokladZaloha); }
        }

        [AXBindable("Základ CM", "n2")]
        public decimal ZakladCM
        {
            get { return GetMemberValue<decimal>("ZakladCM", ref _ZakladCM); }
            set { SetMemberValue<decimal>("ZakladCM", value, ref _ZakladCM); }
        }

        [AXBindable("Základ", "n2")]
        public decimal ZakladKC
        {
            get { return GetMemberValue<decimal>("ZakladKC", ref _ZakladKC); }
            set { SetMemberValue<decimal>("ZakladKC", value, ref _ZakladKC); }
        }

        [AXBindable("Dič")]
        public string DIC
        {
            get { return GetMemberValue<string>("DIC", ref _DIC); }
            set { SetMemberValue<string>("DIC", value, ref _DIC); }
        }
        
        /// <summary>
        /// RezimPlneni and DruhDokladu hold the enum's zero value until set.
        /// </summary>
        [AXBindable("Režim plnění")]
        public KodRezimuPlneniDPHEnum RezimPlneni
        {
            get { return GetMemberValue<KodRezimuPlneniDPHEnum>("RezimPlneni", ref _RezimPlneni); }
            set { SetMemberValue<KodRezimuPlneniDPHEnum>("RezimPlneni", value, ref _RezimPlneni); }
        }

        [AXBindable("Druh dokladu")]
        public DruhDanovehoDokladuEnum DruhDokladu
        {
            get { return GetMemberValue<DruhDanovehoDokladuEnum>("DruhDokladu", ref _DruhDokladu); }
            set { SetMemberValue<DruhDanovehoDokladuEnum>("DruhDokladu", value, ref _DruhDokladu); }
        }

        /// <summary>
        /// PouzitPomer and Kratit are independent flags; nothing here ties one to the other.
        /// </summary>
        [AXBindable("Je použit poměr?")]
        public bool PouzitPomer
        {
            get { return GetMemberValue<bool>("PouzitPomer", ref _PouzitPomer); }
            set { SetMemberValue<bool>("PouzitPomer", value, ref _PouzitPomer); }
        }

        [AXBindable("Krátit")]
        public bool Kratit
        {
            get { return GetMemberValue<bool>("Kratit", ref _Kratit); }
            set { SetMemberValue<bool>("Kratit", value, ref _Kratit); }
        }

        /// <summary>
        /// Nullable(false) makes XPO map the column as non-null, and DefaultValue(false) declares
        /// false as the flag's default.
        /// </summary>
        [AXBindable("Pořízení majetku?", ShortDisplayName = "Poř.maj.")]
        [DevExpress.Xpo.Nullable(false)]
        [DefaultValue(false)]
        public bool PorizeniMajetku
        {
            get { return GetMemberValue<bool>("PorizeniMajetku", ref _PorizeniMajetku); }
            set { SetMemberValue<bool>("PorizeniMajetku", value, ref _PorizeniMajetku); }
        }
    }      
}
