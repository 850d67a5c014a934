/*
 * A persisted accounting line that belongs to a Doklad. It holds an account, a side (Strana),
 * amounts in currency (Castka) and domestic value (CastkaKC), analytic dimensions and links to
 * saldo items. The Ucet, Strana, UcetMD and UcetDal accessors feed each other so that the
 * side-specific account follows Ucet on the current Strana. Many read-only members are
 * PersistentAlias expressions over Strana, CastkaKC and Castka, and those expressions compare
 * Strana with 1 to select the MD side. Zapis and Radek group lines into numbered postings. The
 * PlusMinus setter can move a line between paired Zapis numbers on a bank document and renumber
 * the rows on both sides.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Účetní zápis")]
    public class UcetniZapis : DatovyObjekt
    {
        public UcetniZapis(Session session)
            : base(session)
        {
        }

        #region VlastnostiXPO

        /// <summary>
        /// Backing fields for the properties below. The accessors pass them by ref to
        /// GetMemberValue and SetMemberValue, and the UcetMD and UcetDal getters also fill their
        /// fields directly.
        /// </summary>
        int _Razeni;
        int _RadekPodkladu;
        bool _VlastniPohybSalda;
        UcetniZapis _KurzovyRozdilK;
        Stroj _Stroj;
        SkupinaDPH _SkupinaDPH;
        PredmetPlneniDPH _predmetPlneniDPH;
        decimal _ZakladDane;
        bool _PouzitPomerDPH;
        bool _KratitDPH;
        PohybSaldokonta _PohybSalda;
        float _KurzMeny;
        Ucet _UcetDal;
        Ucet _UcetMD;
        Mena _Mena;
        Zakazka _Zakazka;
        Cinnost _Cinnost;
        Stredisko _Stredisko;
        Subjekt _Subjekt;
        string _Poznamka;
        decimal _Castka;
        /// <summary>
        /// Backs CastkaSalda, despite the differing name.
        /// </summary>
        decimal _CastkaVMeneSalda;
        decimal _CastkaKC;
        PolozkaSaldokonta _PolozkaSalda;
        StranaObratuUctuEnum _Strana;
        int _Radek;
        int _Zapis;
        UcetniMesic _UcetniMesic;
        DateTime _Datum;
        Doklad _Doklad;
        Ucet _Ucet;

        #endregion //VlastnostiXPO

        public override bool GenerujeGUID => false;

        /// <summary>
        /// Returns member names in a fixed order. Strana comes before Ucet, which matters if
        /// members are assigned in this order, because the Ucet setter routes the account by the
        /// current Strana. Mena and KurzMeny likewise precede CastkaKC.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[]
                {nameof(Strana),
                nameof(Zapis),
                nameof(Radek),
                nameof(Ucet),
                nameof(PolozkaSalda),
                nameof(Castka),
                nameof(Mena),
                nameof(KurzMeny),
                nameof(CastkaKC)};
        }
        #region XPOVlastnosti

        [AXBindable("Účet")]
        [Association("Ucet-Obraty")]
        public Ucet Ucet
        {
            get => GetMemberValue(nameof(Ucet), ref _Ucet);
            set
            {
                // The side-specific account fields are updated only when SetMemberValue returns
                // true for the new Ucet.
                if (SetMemberValue(nameof(Ucet), value, ref _Ucet)){
                    NastavUcet(value);
                }
            }
        }

        /// <summary>
        /// Returns the owning Doklad, which is null while the line is unassigned.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Doklad;
        }

        /// <summary>
        /// Copies the account into the field for the current side and clears the opposite one. For
        /// a Strana other than MD or Dal, both fields are left as they are. Setting UcetMD or
        /// UcetDal to a non-null value writes Ucet, which calls back here, and each setter cascades
        /// only when SetMemberValue returns true.
        /// </summary>
        private void NastavUcet(Ucet value)
        {
            if (Strana == StranaObratuUctuEnum.MD)
            {
                UcetMD = value;
                UcetDal = null;
            }
            if (Strana == StranaObratuUctuEnum.Dal)
            {
                UcetDal = value;
                UcetMD = null;
            }
        }

        [AXBindable("Doklad")]
        [Association("Doklad-UcetniZapisy")]
        public Doklad Doklad
        {
            get => GetMemberValue(nameof(Doklad), ref _Doklad);
            set => SetMemberValue(nameof(Doklad), value, ref _Doklad);
        }

        [AXBindable("Datum")]
        [NeKopirovat]
        public DateTime Datum { get => GetMemberValue(nameof(Datum), ref _Datum); set => SetMemberValue(nameof(Datum), value, ref _Datum); }

        [AXBindable("Měsíc")]
        [NeKopirovat]
        public UcetniMesic UcetniMesic { 
            get => GetMemberValue(nameof(UcetniMesic), ref _UcetniMesic); 
            set => SetMemberValue(nameof(UcetniMesic), value, ref _UcetniMesic); 
        }

        [AXBindable("Zápis")]
        public int Zapis { get => GetMemberValue(nameof(Zapis), ref _Zapis); set => SetMemberValue(nameof(Zapis), value, ref _Zapis); }

        [AXBindable("Řádek")]
        public int Radek { get => GetMemberValue(nameof(Radek), ref _Radek); set => SetMemberValue(nameof(Radek), value, ref _Radek); }

        [AXBindable(nameof(Strana))]
        public StranaObratuUctuEnum Strana { 
            get => GetMemberValue(nameof(Strana), ref _Strana); 
            set
            {
                // A real side change reroutes the existing Ucet. For example, with Ucet = A,
                // switching MD to Dal moves A from UcetMD to UcetDal and clears UcetMD.
                bool zmena = SetMemberValue(nameof(Strana), value, ref _Strana);
                if (zmena)
                {
                    NastavUcet(Ucet);
                }
            }
        }
        
        [AXBindable("PlusMinus")]
        [DevExpress.Xpo.NonPersistentAttribute]
        public string PlusMinus
        {
            // Returns "+" for MD on row 0 or Dal on rows above 0, and "-" otherwise. For example,
            // Radek 2 with Dal gives "+", and Radek 2 with MD gives "-". Any Strana other than MD
            // or Dal also gives "-".
            get
            {
                if ((Strana == StranaObratuUctuEnum.MD && Radek == 0) ||
                    (Strana == StranaObratuUctuEnum.Dal && Radek > 0))
                    return "+";
                else
                    return "-";
            }
            set
            {
                // The setter acts only on lines of a BankovniDoklad with positive Zapis and Radek.
                // Any other assignment is silently ignored.
                if (Doklad is BankovniDoklad && Zapis>0 && Radek>0)
                {
                    StranaObratuUctuEnum strana;

                    // Converts the sign back to a side with the same rule the getter uses.
                    if (value == "+")
                    {
                        if (Radek == 0)
                            strana = StranaObratuUctuEnum.MD;
                        else
                            strana = StranaObratuUctuEnum.Dal;
                    }
                    else
                    {
                        if (Radek == 0)
                            strana = StranaObratuUctuEnum.Dal;
                        else
                            strana = StranaObratuUctuEnum.MD;
                    }

                    if (strana != Strana)
                    {
                        int parovyZapis;

                        // Postings are paired odd with even, as 1↔2 and 3↔4. For example, Zapis 3
                        // pairs with 4, and Zapis 4 pairs with 3.
                        if (Zapis % 2 == 0)
                            parovyZapis = Zapis - 1;
                        else
                            parovyZapis = Zapis + 1;

                        // The line moves only if the paired Zapis has a row-0 line. Otherwise the
                        // sign change is discarded.
                        if (Doklad.UcetniZapisy.Count(x => x.Zapis == parovyZapis && x.Radek == 0) > 0)
                        {
                            // Closes the gap in the current Zapis, then makes room in the paired
                            // one. For example, moving Zapis 3 Radek 2 to Zapis 4 turns rows 3 and
                            // 4 of Zapis 3 into 2 and 3, and rows 2 and 3 of Zapis 4 into 3 and 4.
                            // This line then takes Zapis 4 Radek 2. ToList fixes each set before
                            // the Radek values change.
                            foreach (UcetniZapis uz in Doklad.UcetniZapisy.Where(x => x.Zapis == Zapis && x.Radek > Radek).ToList())
                            {
                                uz.Radek--;
                            }
                            foreach (UcetniZapis uz in Doklad.UcetniZapisy.Where(x => x.Zapis == parovyZapis && x.Radek >= Radek).ToList())
                            {
                                uz.Radek++;
                            }
                            // Assigning Strana also moves Ucet to the matching side account
                            // through the Strana setter.
                            Strana = strana;
                            Zapis = parovyZapis;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sort key Zapis*1000+Radek. For example, Zapis 3 Radek 7 gives 3007. The rows of a Zapis
        /// stay contiguous only while Radek is below 1000.
        /// </summary>
        [AXBindable("RazeniZapisRadek")]
        [PersistentAlias("Zapis*1000+Radek")]
        [Poradi(nameof(Doklad))]
        public int RazeniZapisRadek
        {
            get
            {
                return AXEvaluateAlias<int>(nameof(RazeniZapisRadek));
            }
        }

        [AXBindable("Řazeni na dokladu")]
        public int Razeni { get => GetMemberValue(nameof(Razeni), ref _Razeni); set => SetMemberValue(nameof(Razeni), value, ref _Razeni); }

        /// <summary>
        /// Keeps the last six digits of Razeni. For example, 12345678 gives 345678.
        /// </summary>
        [AXBindable("Řazení banky (old)")]
        [PersistentAlias("Razeni%1000000")]
        public int RazeniBanky
        {
            get
            {
                return AXEvaluateAlias<int>(nameof(RazeniBanky));
            }
        }

        [AXBindable("Řádek podkladu")]
        [NeKopirovat]
        public int RadekPodkladu { get => GetMemberValue(nameof(RadekPodkladu), ref _RadekPodkladu); set => SetMemberValue(nameof(RadekPodkladu), value, ref _RadekPodkladu); }

        /// <summary>
        /// Castka, Mena, KurzMeny and CastkaKC are stored separately, and nothing in this class
        /// computes one from the others.
        /// </summary>
        [AXBindable("Částka CM", "n2")]
        public decimal Castka { get => GetMemberValue(nameof(Castka), ref _Castka); set => SetMemberValue(nameof(Castka), value, ref _Castka); }

        [AXBindable("Měna")]
        public Mena Mena { get => GetMemberValue(nameof(Mena), ref _Mena); set => SetMemberValue(nameof(Mena), value, ref _Mena); }

        [AXBindable("Kurz")]
        public float KurzMeny { get => GetMemberValue(nameof(KurzMeny), ref _KurzMeny); set => SetMemberValue(nameof(KurzMeny), value, ref _KurzMeny); }

        [AXBindable("Částka ", "n2")]
        public decimal CastkaKC { get => GetMemberValue(nameof(CastkaKC), ref _CastkaKC); set => SetMemberValue(nameof(CastkaKC), value, ref _CastkaKC); }

        /// <summary>
        /// When the field is empty and Strana is MD, the getter fills it from Ucet before reading.
        /// The alias gives Ucet when Strana equals 1, otherwise null. In the setter, a non-null
        /// value is pushed into Ucet, while null clears only this field and leaves Ucet unchanged.
        /// </summary>
        [AXBindable("Účet MD")]
        [PersistentAlias("Iif(" + nameof(Strana) + "==1,Ucet,null)")]
        public Ucet UcetMD
        {
            get
            {
                if (_UcetMD == null)
                {
                    if (Strana == StranaObratuUctuEnum.MD)
                        _UcetMD = Ucet;
                }
                return GetMemberValue(nameof(UcetMD), ref _UcetMD);
            }
            set
            {
                if (SetMemberValue(nameof(UcetMD), value, ref _UcetMD))
                {
                    if (value != null)
                        Ucet = value;
                }
            }
        }

        /// <summary>
        /// Mirror of UcetMD for the Dal side. The alias gives Ucet whenever Strana is not 1.
        /// </summary>
        [PersistentAlias("Iif(" + nameof(Strana) + "==1,null," + nameof(Ucet) + ")")]
        [AXBindable("Účet Dal")]
        public Ucet UcetDal
        {
            get
            {
                if (_UcetDal == null)
                {
                    if (Strana == StranaObratuUctuEnum.Dal)
                        _UcetDal = Ucet;
                }
                return GetMemberValue(nameof(UcetDal), ref _UcetDal);
            }
            set
            {
                if (SetMemberValue(nameof(UcetDal), value, ref _UcetDal))
                {
                    if (value != null)
                        Ucet = value;
                }
            }
        }

        /// <summary>
        /// These turnover aliases split CastkaKC by side. For example, CastkaKC 500 with Strana 1
        /// gives CastkaMD 500, CastkaDAL 0, ObratMDminusDALKc 500 and ObratDALminusMDKc -500. With
        /// any other Strana, those become 0, 500, -500 and 500.
        /// </summary>
        [AXBindable("Částka MD", "n2")]
        [PersistentAlias("Iif("+nameof(Strana)+"==1,"+nameof(CastkaKC)+",0)")]
        [AXCalculated(nameof(Strana), nameof(CastkaKC))]
        public decimal CastkaMD => Convert.ToDecimal(EvaluateAlias(nameof(CastkaMD)));

        /// <summary>
        /// Gives Castka only on the MD side and only when the account's CiziMena is the line's
        /// Mena. Otherwise it gives 0.
        /// </summary>
        [AXBindable("Částka MD v CM", "n2")]
        [PersistentAlias("Iif(" + nameof(Strana) + "==1 and Ucet.CiziMena.Oid==Mena.Oid," + nameof(Castka) + ",0)")]
        public decimal CastkaMDCM => Convert.ToDecimal(EvaluateAlias(nameof(CastkaMDCM)));

        [AXBindable("Částka Dal", "n2")]
        [PersistentAlias("Iif(" + nameof(Strana) + "==1,0," + nameof(CastkaKC) + ")")]
        [AXCalculated(nameof(Strana), nameof(CastkaKC))]
        public decimal CastkaDAL => Convert.ToDecimal(EvaluateAlias(nameof(CastkaDAL)));

        /// <summary>
        /// Requires Strana equal to -1, whereas CastkaDAL counts any value other than 1 as Dal. It
        /// also requires the account's CiziMena to match Mena.
        /// </summary>
        [AXBindable("Částka Dal v CM", "c")]
        [PersistentAlias("Iif(" + nameof(Strana) + " = -1 and Ucet.CiziMena.Oid="+nameof(Mena)+".Oid,"+nameof(Castka)+",0)")]
        public decimal CastkaDalCM => Convert.ToDecimal(EvaluateAlias(nameof(CastkaDalCM)));

        [AXBindable("Obrat MD-Dal", "n2")]
        [PersistentAlias("Iif(" + nameof(Strana) + "==1," + nameof(CastkaKC) + ",-"+nameof(CastkaKC)+")")]
        [AXCalculated(nameof(Strana), nameof(CastkaKC))]
        public decimal ObratMDminusDALKc => Convert.ToDecimal(EvaluateAlias(nameof(ObratMDminusDALKc)));

        [AXBindable("Obrat Dal-MD", "n2")]
        [PersistentAlias("Iif(" + nameof(Strana) + "==1,-" + nameof(CastkaKC) + "," + nameof(CastkaKC) + ")")]
        public decimal ObratDALminusMDKc => Convert.ToDecimal(EvaluateAlias(nameof(ObratDALminusMDKc)));

        /// <summary>
        /// Signed turnover in the line currency. For example, Castka 100 gives 100 when Strana is 1
        /// and -100 otherwise.
        /// </summary>
        [AXBindable("Obrat MD-Dal CM", "n2")]
        [PersistentAlias("Iif("+nameof(Strana)+"==1,"+ nameof(Castka) + ",-"+nameof(Castka)+")")]
        [AXCalculated(nameof(Strana), nameof(Castka))]
        public decimal ObratMDminusDALCM => Convert.ToDecimal(EvaluateAlias(nameof(ObratMDminusDALCM)));

        [AXBindable("Položka salda")]
        [Association("PolozkaSalda-UcetniObrat")]
        public PolozkaSaldokonta PolozkaSalda { 
            get => GetMemberValue(nameof(PolozkaSalda), ref _PolozkaSalda);
            set => SetMemberValue(nameof(PolozkaSalda), value, ref _PolozkaSalda); 
        }
        /// <summary>
        /// Not persisted, so the flag lives only on the in-memory instance.
        /// </summary>
        [DevExpress.Xpo.NonPersistentAttribute]
        internal bool PovolitImportBezPolozkySalda { get; set; }

        [AXBindable("Částka v měně salda", "n2")]
        public decimal CastkaSalda { 
            get => GetMemberValue(nameof(CastkaSalda), ref _CastkaVMeneSalda);
            set => SetMemberValue(nameof(CastkaSalda), value, ref _CastkaVMeneSalda); 
        }

        [AXBindable("PohybSalda")]
        [NeKopirovat]
        public PohybSaldokonta PohybSalda
        {
            get => GetMemberValue(nameof(PohybSalda), ref _PohybSalda);
            set => SetMemberValue(nameof(PohybSalda), value, ref _PohybSalda);
        }
        
        [AXBindable("VlastniPohybSalda")]
        [NeKopirovat]
        public bool VlastniPohybSalda
        {
            get => GetMemberValue(nameof(VlastniPohybSalda), ref _VlastniPohybSalda);
            set => SetMemberValue(nameof(VlastniPohybSalda), value, ref _VlastniPohybSalda);
        }

        [AXBindable("KurzovyRozdilK")]
        [NeKopirovat]
        public UcetniZapis KurzovyRozdilK
        {
            get => GetMemberValue(nameof(KurzovyRozdilK), ref _KurzovyRozdilK); 
            set => SetMemberValue(nameof(KurzovyRozdilK), value, ref _KurzovyRozdilK);
        }

        /// <summary>
        /// The alias reads PohybSalda.Castka. The in-memory getter also returns 0 when PolozkaSalda
        /// or PohybSalda is missing. Writes go straight to the movement's Castka and are ignored
        /// when there is no PohybSalda.
        /// </summary>
        [AXBindable("Částka salda", "n2")]
        [PersistentAlias("PohybSalda.Castka")]
        public decimal PohybSalda_castka
        {
            get
            {
                if (PolozkaSalda == null)
                    return 0;
                else 
                    return PohybSalda?.Castka ?? 0;
            }
            set
            {
                if (PohybSalda!=null)
                    PohybSalda.Castka = value;
            }
        }

        [AXBindable("Zbývalo uhradit")]
        [DevExpress.Xpo.NonPersistentAttribute]
        public decimal ZbyvaloUhradit
        {
            get
            {
                // Adds this line's movement back to the item's outstanding amount. For example,
                // 300 outstanding with a 200 movement gives 500, and it is 0 without PolozkaSalda.
                decimal res = 0;
                if (PolozkaSalda != null)
                    res = PolozkaSalda.CastkaZbyvaUhradit + PohybSalda_castka;
                return res;
            }
        }

        [AXBindable("Bylo uhrazeno")]
        [DevExpress.Xpo.NonPersistentAttribute]
        public decimal ByloUhrazeno
        {
            get
            {
                // Subtracts this line's movement from the amount already paid. For example, 800
                // paid with a 200 movement gives 600.
                decimal res = 0;
                if (PolozkaSalda != null)
                    res = PolozkaSalda.CastkaUhrazeno - PohybSalda_castka;
                return res;
                
            }
        }
        [AXBindable("Saldokonto MD")]
        [DevExpress.Xpo.NonPersistentAttribute]
        public decimal ByloZuctovanoMD
        {
            get
            {
                decimal res = 0;
                if (PolozkaSalda != null)
                    res = PolozkaSalda.ZuctovanoMD;
                return res;
            }
        }

        [AXBindable("Saldokonto Dal")]
        [DevExpress.Xpo.NonPersistentAttribute]
        public decimal ByloZuctovanoDal
        {
            get
            {
                decimal res = 0;
                // Subtracts the value GetOriginalValue returns for CastkaDAL from the item's
                // ZuctovanoDal.
                if (PolozkaSalda != null)
                    res = PolozkaSalda.ZuctovanoDal - GetOriginalValue<decimal>("CastkaDAL");
                
                return res;
            }
        }

        [AXBindable("Poznámka")]
        [DevExpress.Xpo.Size(DevExpress.Xpo.SizeAttribute.Unlimited)]
        public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

        [AXBindable(nameof(Subjekt))]
        public Subjekt Subjekt { get => GetMemberValue(nameof(Subjekt), ref _Subjekt); set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }

        [AXBindable("Středisko")]
        public Stredisko Stredisko { get => GetMemberValue(nameof(Stredisko), ref _Stredisko); set => SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }

        [AXBindable("Činnost")]
        public Cinnost Cinnost { get => GetMemberValue(nameof(Cinnost), ref _Cinnost); set => SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }

        /// <summary>
        /// These four name properties read the linked object's Nazev in memory and through the
        /// alias in queries. Each is null when its link is empty.
        /// </summary>
        [AXBindable("Zakázka název")]
        [PersistentAlias("Zakazka.Nazev")]
        public string ZakazkaNazev
        {
            get => Zakazka?.Nazev;
        }

        [AXBindable("Stroj název")]
        [PersistentAlias("Stroj.Nazev")]
        public string StrojNazev
        {
            get => Stroj?.Nazev;
        }

        [AXBindable("Činnost název")]
        [PersistentAlias("Cinnost.Nazev")]
        public string CinnostNazev
        {
            get => Cinnost?.Nazev;
        }

        [AXBindable("Středisko název")]
        [PersistentAlias("Stredisko.Nazev")]
        public string StrediskoNazev
        {
            get => Stredisko?.Nazev;
        }

        [AXBindable("Zakázka")]
        [Association("Zakazka-Uctovani")]
        public Zakazka Zakazka { get => GetMemberValue(nameof(Zakazka), ref _Zakazka); set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }

        [AXBindable("Stroj")]
        public Stroj Stroj { get => GetMemberValue(nameof(Stroj), ref _Stroj); set => SetMemberValue(nameof(Stroj), value, ref _Stroj); }


        [AXBindable("Skupina DPH")]
        public SkupinaDPH SkupinaDPH { get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }
        
        [AXBindable("Předmět plnění predmetPlneniDPH")]
        public PredmetPlneniDPH PredmetPlneniDPH { get => GetMemberValue(nameof(PredmetPlneniDPH), ref _predmetPlneniDPH); set => SetMemberValue(nameof(PredmetPlneniDPH), value, ref _predmetPlneniDPH); }

        [AXBindable("Základ DPH")]
        public decimal ZakladDane { get => GetMemberValue(nameof(ZakladDane), ref _ZakladDane); set => SetMemberValue(nameof(ZakladDane), value, ref _ZakladDane); }

        [AXBindable("Poměrný odp. DPH §75")]
        public bool PouzitPomerDPH { get => GetMemberValue(nameof(PouzitPomerDPH), ref _PouzitPomerDPH); set => SetMemberValue(nameof(PouzitPomerDPH), value, ref _PouzitPomerDPH); }

        [AXBindable("Krátit DPH")]
        public bool KratitDPH { get => GetMemberValue(nameof(KratitDPH), ref _KratitDPH); set => SetMemberValue(nameof(KratitDPH), value, ref _KratitDPH); }

        #endregion //XPOVlastnosti
    }
}
