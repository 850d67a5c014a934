/*
 * Declares the payroll fields of the monthly employee record: working hours, wages and rates,
 * social and health insurance settings, cost assignment and the non-deductible amount settings.
 * Most properties keep a private backing field and pass their own name to GetMemberValue and
 * SetMemberValue. PrihlasenKZP, PraceVRizikovychProfesich and
 * DatumUplatneniPravaNaPovinnyPrispevek have no field here and use GetPropertyValue and
 * SetPropertyValue instead. ZakladniMzda, EvCisloSP and EvCisloZP are read-only and computed from
 * PersistentAlias expressions over other fields. The rule class ZamestnanecMesicPravidla keeps
 * DenniUvazek, TydenniUvazek and TydenniUvazekDny in step.
 */
using Torravio.Framework;

using DevExpress.Xpo;
using DevExpress.Xpo.Metadata.Helpers;

using System;

namespace Alvilia.Aplikace
{
    public partial class ZamestnanecMesic
    {
        #region Members

        /// <summary>
        /// Each backing field is passed by ref together with its property's name to GetMemberValue
        /// and SetMemberValue. The name string, not the field name, is what identifies the member.
        /// </summary>
        decimal _DenniUvazek;
        MistoVykonuPrace _MistoVykonuPrace;
        decimal _TydenniUvazek;
        /// <summary>
        /// Backs the NonPersistent TydenniUvazekDny, so its value is held only on the loaded
        /// object.
        /// </summary>
        decimal _TydenniUvazekDny;
        decimal _MesicniMzda;
        decimal _OsobniHodnoceni;
        decimal _HodinovaMzda;
        decimal _Sazba1;
        decimal _Sazba2;
        decimal _Sazba3;
        decimal _Sazba4;
        decimal _StalaZaloha;
        bool _SocialniPojisteni;
        string _EvCisloSPCizince;
        string _EvCisloZPCizince;
        bool _DanovyNerezident;
        VariantaSocialnihoPojisteniEnum _VariantaSP;
        bool _SlevaSP5procent;
        bool _SlevaSPduchodce;
        DuvodSlevySocialnihoPojisteniEnum _DuvodSlevySP5procent;
        bool _NavyseniSPzachranar;
		bool _ZdravotniPojisteni;
        VariantaZdravotnihoPojisteniEnum _VariantaZP;
        bool _PlatceZPstat;
        bool _ZPdoMinimalniMzdy;
        VariantaDoplatkuZPdoMinimalniMzdyEnum _ZPdoMinimalniMzdyKdo;
        ZdravotniPojistovna _ZdravotniPojistovna;
        /// <summary>
        /// These two fields back the properties named Stredisko and Cinnost. The accessors pass
        /// those property names, not "RezijniStredisko" or "RezijniCinnost".
        /// </summary>
        Stredisko _RezijniStredisko;
        Cinnost _RezijniCinnost;
        Zakazka _Zakazka;
        decimal _SluzebniAutoSoukrome;
        decimal _PausalniNahrady;
        /// <summary>
        /// ZvyseniNesrazitelneCastky is an int, while the two other non-deductible amount fields
        /// are a bool and a decimal.
        /// </summary>
        int _ZvyseniNesrazitelneCastky;
        bool _NeuplatnovatNesrazitelneCastky;
        decimal _SnizeniNesrazitelneCastky;

        /// <summary>
        /// Monthly pay wins when it is positive, e.g. MesicniMzda 25000 gives "25000 Kč/měsíc".
        /// Otherwise a positive HodinovaMzda 180 gives "180 Kč/hod". With neither positive the
        /// result is an empty string.
        /// </summary>
        [PersistentAlias("Iif(MesicniMzda>0,concat(ToStr(Round(MesicniMzda)),' Kč/měsíc'), Iif(HodinovaMzda>0,concat(ToStr(ToInt(HodinovaMzda)),' Kč/hod'),''))")]
        [AXBindable("Základní mzda")]
        public string ZakladniMzda
        {
            get
            {
                // No setter and no backing field; the getter evaluates the alias expression above
                // through AXEvaluateAlias.
                return AXEvaluateAlias<string>();
            }
        }

        /// <summary>
        /// Denní úvazek hodin
        /// </summary>
        [AXBindable("Denní uvazek hodin")]
        public decimal DenniUvazek
        {
            // When an edit of this ends, the rule class sets TydenniUvazek to TydenniUvazekDny ×
            // DenniUvazek if both are positive. A CustomRuleDemand divides TydenniUvazek by it to
            // get TydenniUvazekDny.
            get { return GetMemberValue("DenniUvazek", ref _DenniUvazek); }
            set { SetMemberValue("DenniUvazek", value, ref _DenniUvazek); }
        }

        /// <summary>
        /// Místo výkonu práce
        /// </summary>
        [AXBindable("Místo výkonu práce")]
        public MistoVykonuPrace MistoVykonuPrace
        {
            get { return GetMemberValue("MistoVykonuPrace", ref _MistoVykonuPrace); }
            set { SetMemberValue("MistoVykonuPrace", value, ref _MistoVykonuPrace); }
        }

        /// <summary>
        /// Týdenní úvazek hodin
        /// </summary>
        [AXBindable("Týdenní úvazek hodin")]
        public decimal TydenniUvazek
        {
            // When an edit of this ends with a positive value, the rule class recomputes
            // DenniUvazek from TydenniUvazekDny and may refresh the yearly holiday entitlement.
            get { return GetMemberValue("TydenniUvazek", ref _TydenniUvazek); }
            set { SetMemberValue("TydenniUvazek", value, ref _TydenniUvazek); }
        }

        /// <summary>
        /// Týdenní úvazek dny
        /// </summary>
        [AXBindable("Týdenní úvazek dny")]
        [NonPersistent]
        public decimal TydenniUvazekDny
        {
            // Not stored, so after loading it reads 0 until the rule class fills it on a
            // CustomRuleDemand as TydenniUvazek / DenniUvazek. While it is 0, editing weekly hours
            // leaves DenniUvazek unchanged.
            get { return GetMemberValue("TydenniUvazekDny", ref _TydenniUvazekDny); }
            set { SetMemberValue("TydenniUvazekDny", value, ref _TydenniUvazekDny); }
        }

        /// <summary>
        /// Měsíční mzda
        /// </summary>
        [AXBindable("Měsíční mzda")]
        public decimal MesicniMzda
        {
            // Read by the ZakladniMzda alias, where a positive value takes precedence over
            // HodinovaMzda.
            get { return GetMemberValue("MesicniMzda", ref _MesicniMzda); }
            set { SetMemberValue("MesicniMzda", value, ref _MesicniMzda); }
        }

        /// <summary>
        /// Osobní hodnocení
        /// </summary>
        [AXBindable("Osobní hodnocení")]
        public decimal OsobniHodnoceni
        {
            get { return GetMemberValue("OsobniHodnoceni", ref _OsobniHodnoceni); }
            set { SetMemberValue("OsobniHodnoceni", value, ref _OsobniHodnoceni); }
        }

        /// <summary>
        /// Hodinová mzda
        /// </summary>
        [AXBindable("Hodinová mzda")]
        public decimal HodinovaMzda
        {
            // Appears in ZakladniMzda only when MesicniMzda is not positive.
            get { return GetMemberValue("HodinovaMzda", ref _HodinovaMzda); }
            set { SetMemberValue("HodinovaMzda", value, ref _HodinovaMzda); }
        }

        /// <summary>
        /// Sazba 1
        /// </summary>
        [AXBindable("Sazba 1")]
        public decimal Sazba1
        {
            // The four rates are independent decimals, each with its own backing field; nothing in
            // this class relates them to each other.
            get { return GetMemberValue("Sazba1", ref _Sazba1); }
            set { SetMemberValue("Sazba1", value, ref _Sazba1); }
        }

        /// <summary>
        /// Sazba 2
        /// </summary>
        [AXBindable("Sazba 2")]
        public decimal Sazba2
        {
            get { return GetMemberValue("Sazba2", ref _Sazba2); }
            set { SetMemberValue("Sazba2", value, ref _Sazba2); }
        }

        /// <summary>
        /// Sazba 3
        /// </summary>
        [AXBindable("Sazba 3")]
        public decimal Sazba3
        {
            get { return GetMemberValue("Sazba3", ref _Sazba3); }
            set { SetMemberValue("Sazba3", value, ref _Sazba3); }
        }

        /// <summary>
        /// Sazba 4
        /// </summary>
        [AXBindable("Sazba 4")]
        public decimal Sazba4
        {
            get { return GetMemberValue("Sazba4", ref _Sazba4); }
            set { SetMemberValue("Sazba4", value, ref _Sazba4); }
        }

        /// <summary>
        /// Stálá záloha
        /// </summary>
        [AXBindable("Stálá záloha")]
        public decimal StalaZaloha
        {
            get { return GetMemberValue("StalaZaloha", ref _StalaZaloha); }
            set { SetMemberValue("StalaZaloha", value, ref _StalaZaloha); }
        }

        /// <summary>
        /// Sociální pojištění?
        /// </summary>
        [AXBindable("Zakládá účast na nem.poj.?", ShortDisplayName = "Sociální pojištění?")]
        public bool SocialniPojisteni
        {
            // The full display name and the ShortDisplayName differ; bound views choose which one
            // to show.
            get { return GetMemberValue("SocialniPojisteni", ref _SocialniPojisteni); }
            set { SetMemberValue("SocialniPojisteni", value, ref _SocialniPojisteni); }
        }

        /// <summary>
        /// Ev.číslo SP cizince
        /// </summary>
        [AXBindable("Ev.číslo SP cizince")]
        public string EvCisloSPCizince
        {
            // When this is neither null nor empty, it replaces the birth number in EvCisloSP.
            get { return GetMemberValue("EvCisloSPCizince", ref _EvCisloSPCizince); }
            set { SetMemberValue("EvCisloSPCizince", value, ref _EvCisloSPCizince); }
        }


        /// <summary>
        /// Ev.číslo SP
        /// </summary>
        [AXBindable("Ev.číslo SP")]
        [PersistentAlias("Iif(EvCisloSPCizince is not null and EvCisloSPCizince!='',EvCisloSPCizince,Zamestnanec.Osoba.RodneCislo)")]
        public string EvCisloSP
        {
            get
            {
                // Returns EvCisloSPCizince if it is set and not empty, otherwise
                // Zamestnanec.Osoba.RodneCislo. For example, an empty EvCisloSPCizince yields the
                // person's RodneCislo.
                return AXEvaluateAlias<string>();
            }
        }

        /// <summary>
        /// Ev.číslo ZP cizince
        /// </summary>
        [AXBindable("Ev.číslo ZP cizince")]
        public string EvCisloZPCizince
        {
            // When this is neither null nor empty, it replaces the birth number in EvCisloZP.
            get { return GetMemberValue("EvCisloZPCizince", ref _EvCisloZPCizince); }
            set { SetMemberValue("EvCisloZPCizince", value, ref _EvCisloZPCizince); }
        }

        /// <summary>
        /// Ev.číslo ZP
        /// </summary>
        [AXBindable("Ev.číslo ZP")]
        [PersistentAlias("Iif(EvCisloZPCizince is not null and EvCisloZPCizince!='',EvCisloZPCizince,Zamestnanec.Osoba.RodneCislo)")]
        public string EvCisloZP
        {
            get
            {
                // Same fallback as EvCisloSP but over EvCisloZPCizince: the foreigner's number if
                // present, otherwise Zamestnanec.Osoba.RodneCislo.
                return AXEvaluateAlias<string>();
            }
        }

        /// <summary>
        /// daňový nerezident
        /// </summary>
        [AXBindable("Daňový nerezident?")]
        public bool DanovyNerezident
        {
            get { return GetMemberValue("DanovyNerezident", ref _DanovyNerezident); }
            set { SetMemberValue("DanovyNerezident", value, ref _DanovyNerezident); }
        }

        /// <summary>
        /// Varianta SP
        /// </summary>
        [AXBindable("Varianta SP")]
        public VariantaSocialnihoPojisteniEnum VariantaSP
        {
            // The enum value is stored through the same member-value mechanism as the other
            // fields.
            get { return GetMemberValue("VariantaSP", ref _VariantaSP); }
            set { SetMemberValue("VariantaSP", value, ref _VariantaSP); }
        }

        /// <summary>
        /// Sleva SP 5%
        /// </summary>
        [AXBindable("Sleva SP 5%")]
        public bool SlevaSP5procent
        {
            get { return GetMemberValue("SlevaSP5procent", ref _SlevaSP5procent); }
            set { SetMemberValue("SlevaSP5procent", value, ref _SlevaSP5procent); }
        }

        /// <summary>
        /// Sleva SP důchodce 6.5%
        /// </summary>
        [AXBindable("Sleva SP důchodce 6.5%")]
        public bool SlevaSPduchodce
        {
            get { return GetMemberValue("SlevaSPduchodce", ref _SlevaSPduchodce); }
            set { SetMemberValue("SlevaSPduchodce", value, ref _SlevaSPduchodce); }
        }

        /// <summary>
        /// Důvod uplatnění slevy podle § 7a odst. 1
        /// </summary>
        [AXBindable("Důvod uplatnění slevy podle § 7a odst. 1", ShortDisplayName = "Důvod slevy")]
        public DuvodSlevySocialnihoPojisteniEnum DuvodSlevySP5procent
        {
            // Stored in its own field, separately from the SlevaSP5procent flag; this class does
            // not link the two.
            get { return GetMemberValue("DuvodSlevySP5procent", ref _DuvodSlevySP5procent); }
            set { SetMemberValue("DuvodSlevySP5procent", value, ref _DuvodSlevySP5procent); }
        }

        /// <summary>
        /// Navýšení SP záchranář
        /// </summary>
        [AXBindable("Navýšení SP záchranář")]
        public bool NavyseniSPzachranar
        {
            get { return GetMemberValue("NavyseniSPzachranar", ref _NavyseniSPzachranar); }
            set { SetMemberValue("NavyseniSPzachranar", value, ref _NavyseniSPzachranar); }
        }

        /// <summary>
        /// Zdravotní pojištění ?
        /// </summary>
        [AXBindable("Zdravotní pojištění?")]
        public bool ZdravotniPojisteni
        {
            get { return GetMemberValue("ZdravotniPojisteni", ref _ZdravotniPojisteni); }
            set { SetMemberValue("ZdravotniPojisteni", value, ref _ZdravotniPojisteni); }
        }

        /// <summary>
        /// Varianta ZP
        /// </summary>
        [AXBindable("Varianta ZP")]
        public VariantaZdravotnihoPojisteniEnum VariantaZP
        {
            get { return GetMemberValue("VariantaZP", ref _VariantaZP); }
            set { SetMemberValue("VariantaZP", value, ref _VariantaZP); }
        }

        /// <summary>
        /// plátce ZP i stát?
        /// </summary>
        [AXBindable("Plátce ZP i stát?")]
        public bool PlatceZPstat
        {
            get { return GetMemberValue("PlatceZPstat", ref _PlatceZPstat); }
            set { SetMemberValue("PlatceZPstat", value, ref _PlatceZPstat); }
        }

        /// <summary>
        /// doplatit ZP do minimální mzdy
        /// </summary>
        [AXBindable("Doplatit ZP do min. mzdy")]
        public bool ZPdoMinimalniMzdy
        {
            get { return GetMemberValue("ZPdoMinimalniMzdy", ref _ZPdoMinimalniMzdy); }
            set { SetMemberValue("ZPdoMinimalniMzdy", value, ref _ZPdoMinimalniMzdy); }
        }

        /// <summary>
        /// ZPdoMinimalniMzdyKdo
        /// </summary>
        [AXBindable("ZPdoMinimalniMzdyKdo")]
        public VariantaDoplatkuZPdoMinimalniMzdyEnum ZPdoMinimalniMzdyKdo
        {
            // The display name is the raw property name.
            get { return GetMemberValue("ZPdoMinimalniMzdyKdo", ref _ZPdoMinimalniMzdyKdo); }
            set { SetMemberValue("ZPdoMinimalniMzdyKdo", value, ref _ZPdoMinimalniMzdyKdo); }
        }

        /// <summary>
        /// Zdravotní pojišťovna
        /// </summary>
        [AXBindable("Zdravotní pojišťovna")]
        public ZdravotniPojistovna ZdravotniPojistovna
        {
            get { return GetMemberValue("ZdravotniPojistovna", ref _ZdravotniPojistovna); }
            set { SetMemberValue("ZdravotniPojistovna", value, ref _ZdravotniPojistovna); }
        }

		 /// <summary>
        /// PrihlasenKZP
        /// </summary>
        [AXBindable("PrihlasenKZP")]
        public bool PrihlasenKZP
        {
            // Has no backing field in this class; the value is read and written by name through
            // GetPropertyValue<bool> and SetPropertyValue.
            get { return GetPropertyValue<bool>("PrihlasenKZP"); }
            set { SetPropertyValue("PrihlasenKZP", value); }
        }

        /// <summary>
        /// Nákladové středisko
        /// </summary>
        [AXBindable("Nákladové středisko")]
        public Stredisko Stredisko
        {
            // Reads and writes _RezijniStredisko under the member name "Stredisko".
            get { return GetMemberValue("Stredisko", ref _RezijniStredisko); }
            set { SetMemberValue("Stredisko", value, ref _RezijniStredisko); }
        }


        /// <summary>
        /// Nákladová činnost
        /// </summary>
        [AXBindable("Nákladová činnost")]
        public Cinnost Cinnost
        {
            // Reads and writes _RezijniCinnost under the member name "Cinnost".
            get { return GetMemberValue("Cinnost", ref _RezijniCinnost); }
            set { SetMemberValue("Cinnost", value, ref _RezijniCinnost); }
        }

        /// <summary>
        /// Zakázka
        /// </summary>
        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue("Zakazka", ref _Zakazka); }
            set { SetMemberValue("Zakazka", value, ref _Zakazka); }
        }

        /// <summary>
        /// Navýšení příjmu u soukromého uživání služebního vozidla
        /// </summary>
        [AXBindable("Navýšení příjmu u soukromého uživání služebního vozidla", ShortDisplayName = "Služební vozidlo")]
        public decimal SluzebniAutoSoukrome
        {
            get { return GetMemberValue("SluzebniAutoSoukrome", ref _SluzebniAutoSoukrome); }
            set { SetMemberValue("SluzebniAutoSoukrome", value, ref _SluzebniAutoSoukrome); }
        }

        /// <summary>
        /// Paušalní náhrady
        /// </summary>
        [AXBindable("Paušalní náhrady")]
        public decimal PausalniNahrady
        {
            get { return GetMemberValue("PausalniNahrady", ref _PausalniNahrady); }
            set { SetMemberValue("PausalniNahrady", value, ref _PausalniNahrady); }
        }

        /// <summary>
        /// Zvýšení nesrazitelné částky
        /// </summary>
        [AXBindable("Zvýšení nesrazitelné částky")]
        public int ZvyseniNesrazitelneCastky
        {
            // Whole-number increase, unlike the decimal SnizeniNesrazitelneCastky below.
            get { return GetMemberValue("ZvyseniNesrazitelneCastky", ref _ZvyseniNesrazitelneCastky); }
            set { SetMemberValue("ZvyseniNesrazitelneCastky", value, ref _ZvyseniNesrazitelneCastky); }
        }

        /// <summary>
        /// Neuplatňovat nesrazitelne částky
        /// </summary>
        [AXBindable("Neuplatňovat nesrazitelne částky")]
        public bool NeuplatnovatNesrazitelneCastky
        {
            get { return GetMemberValue("NeuplatnovatNesrazitelneCastky", ref _NeuplatnovatNesrazitelneCastky); }
            set { SetMemberValue("NeuplatnovatNesrazitelneCastky", value, ref _NeuplatnovatNesrazitelneCastky); }
        }

        /// <summary>
        /// Absolutní snížení nesrazitelné částky
        /// </summary>
        [AXBindable("Absolutní snížení nesrazitelné částky")]
        public decimal SnizeniNesrazitelneCastky
        {
            get { return GetMemberValue("SnizeniNesrazitelneCastky", ref _SnizeniNesrazitelneCastky); }
            set { SetMemberValue("SnizeniNesrazitelneCastky", value, ref _SnizeniNesrazitelneCastky); }
        }

        #endregion

        [AXBindable("PraceVRizikovychProfesich")]
        public bool PraceVRizikovychProfesich
        {
            // Like PrihlasenKZP, this has no field here and goes through GetPropertyValue<bool> by
            // name.
            get { return GetPropertyValue<bool>("PraceVRizikovychProfesich"); }
            set { SetPropertyValue<bool>("PraceVRizikovychProfesich", value); }
        }

        [AXBindable("DatumUplatneniPravaNaPovinnyPrispevek")]
        public DateTime? DatumUplatneniPravaNaPovinnyPrispevek
        {
            // Nullable, so a missing date is null rather than DateTime.MinValue.
            get { return GetPropertyValue<DateTime?>("DatumUplatneniPravaNaPovinnyPrispevek"); }
            set { SetPropertyValue<DateTime?>("DatumUplatneniPravaNaPovinnyPrispevek", value); }
        }
    }
}
