/*
 * Stores one wage deduction for an employee as a persisted object. Every stored value is read and
 * written through the framework's GetMemberValue/SetMemberValue, except the last flag, which uses
 * GetPropertyValue/SetPropertyValue. The "ZamestnanecSrazka-Srazeno" association collects the wage
 * components deducted under this record. SrazenoCelkem totals the Castka of the components whose
 * Srazka points here, and ZbyvaSrazit subtracts that total from CelkovaSrazka. The payee account
 * is a separate BankovniUcet object, edited either directly through BU or as "number/bank code"
 * text through CisloBU. NedoplatekVyzivne queries the data space on every read.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using Alvilia.Komunikace.Core.Model;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec srážka")]
    public class ZamestnanecSrazka : DatovyObjekt
    {
        /// <summary>
        /// The session given here is the one CisloBU uses when it has to create a new BankovniUcet
        /// for this deduction.
        /// </summary>
        public ZamestnanecSrazka(Session session) : base(session)
        {
        }

        private Zamestnanec _Zamestnanec;
        [AssociationAttribute("Zamestnanec-Srazky"), AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec { get => GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); set => SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }

        /// <summary>
        /// Line number of the deduction within its employee. The validation rule sets it to the
        /// employee's highest Radek plus one when a new deduction is first assigned to an employee.
        /// </summary>
        private int _Radek = 0;
        [AXBindable("Řádek")]
        public int Radek { get => GetMemberValue(nameof(Radek), ref _Radek); set => SetMemberValue(nameof(Radek), value, ref _Radek); }

        private int _Poradi = 0;
        [AXBindable("Pořadí")]
        public int Poradi { get => GetMemberValue(nameof(Poradi), ref _Poradi); set => SetMemberValue(nameof(Poradi), value, ref _Poradi); }

        private DateTime? _DatumOd = null;
        [AXBindable("Datum od")]
        public DateTime? DatumOd { get => GetMemberValue(nameof(DatumOd), ref _DatumOd); set => SetMemberValue(nameof(DatumOd), value, ref _DatumOd); }

        private DateTime? _DatumDo = null;
        [AXBindable("Datum  do")]
        public DateTime? DatumDo { get => GetMemberValue(nameof(DatumDo), ref _DatumDo); set => SetMemberValue(nameof(DatumDo), value, ref _DatumDo); }

        private DruhMzdy _DruhMzdy;
        [AXBindable("Druh mzdy")]
        public DruhMzdy DruhMzdy { get => GetMemberValue(nameof(DruhMzdy), ref _DruhMzdy); set => SetMemberValue(nameof(DruhMzdy), value, ref _DruhMzdy); }

        /// <summary>
        /// Total to deduct. When it is 0 or negative, ZbyvaSrazit evaluates to 0.
        /// </summary>
        private decimal _CelkovaSrazka;
        [AXBindable("Celková srážka")]
        public decimal CelkovaSrazka { get => GetMemberValue(nameof(CelkovaSrazka), ref _CelkovaSrazka); set => SetMemberValue(nameof(CelkovaSrazka), value, ref _CelkovaSrazka); }

        private decimal _MesicniSrazka;
        [AXBindable("Měsíční srážka")]
        public decimal MesicniSrazka { get => GetMemberValue(nameof(MesicniSrazka), ref _MesicniSrazka); set => SetMemberValue(nameof(MesicniSrazka), value, ref _MesicniSrazka); }

        private Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        public Subjekt Subjekt { get => GetMemberValue(nameof(Subjekt), ref _Subjekt); set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }

        private BankovniUcet _BU;
        [AXBindable("BU")]
        public BankovniUcet BU
        {
            get => GetMemberValue(nameof(BU), ref _BU);
            // The bank is refreshed only when SetMemberValue reports the assignment; the
            // null-conditional call skips clearing the account.
            set
            {
                if (SetMemberValue(nameof(BU), value, ref _BU))
                {
                    _BU?.AktualizujBankou();
                }
            }
        }

        [NonPersistentAttribute, AXBindable("Číslo BÚ")]
        public string CisloBU
        {
            // Formats the account as number and bank code joined by a slash, for example Cislo
            // "123456" and KodBanky "0100" give "123456/0100". With no account both parts are
            // empty and the result is just "/".
            get => $"{BU?.Cislo}/{BU?.KodBanky}";
            // A null value changes nothing. Any other text is split on '/'. The first part always
            // overwrites Cislo, and the second part is applied only when present, so "123456"
            // keeps the existing bank code. Parts after the second are ignored.
            set
            {
                if (value != null)
                {
                    // Creates the account on first entry, in this object's session, so the text
                    // has somewhere to be written.
                    if (BU == null) BU = new BankovniUcet(Session);
                    var ss = value.Split('/');
                    BU.Cislo = ss[0];
                    if (ss.Length > 1) BU.KodBanky = ss[1];
                }
            }
        }

        private string _VariabilniSymbol;
        [AXBindable("Variabilní symbol")]
        public string VariabilniSymbol { get => GetMemberValue(nameof(VariabilniSymbol), ref _VariabilniSymbol); set => SetMemberValue(nameof(VariabilniSymbol), value, ref _VariabilniSymbol); }

        private string _KonstantniSymbol;
        [AXBindable("Konstantní symbol")]
        public string KonstantniSymbol { get => GetMemberValue(nameof(KonstantniSymbol), ref _KonstantniSymbol); set => SetMemberValue(nameof(KonstantniSymbol), value, ref _KonstantniSymbol); }

        private string _SpecifickySymbol;
        [AXBindable("Specifický symbol")]
        public string SpecifickySymbol { get => GetMemberValue(nameof(SpecifickySymbol), ref _SpecifickySymbol); set => SetMemberValue(nameof(SpecifickySymbol), value, ref _SpecifickySymbol); }

        private string _Poznamka;
        /// <summary>
        /// Limits the stored note to 250 characters.
        /// </summary>
        [AXBindable("Poznamka"), SizeAttribute(250)]
        public string Poznamka { get => GetMemberValue(nameof(Poznamka), ref _Poznamka); set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }

        private VypocetSrazkyZeMzdyEnum _TypVypoctu;
        [AXBindable("TypVypoctu")]
        public VypocetSrazkyZeMzdyEnum TypVypoctu { get => GetMemberValue(nameof(TypVypoctu), ref _TypVypoctu); set => SetMemberValue(nameof(TypVypoctu), value, ref _TypVypoctu); }

        private decimal _Procenta;
        [AXBindable("Procenta")]
        public decimal Procenta { get => GetMemberValue(nameof(Procenta), ref _Procenta); set => SetMemberValue(nameof(Procenta), value, ref _Procenta); }

        /// <summary>
        /// Wage components linked to this deduction through the "ZamestnanecSrazka-Srazeno"
        /// association.
        /// </summary>
        [AXBindable("Provedené srážky")]
        [AssociationAttribute("ZamestnanecSrazka-Srazeno")]
        public XPCollection<MzdovaSlozka> ProvedeneSrazky => GetCollection<MzdovaSlozka>(nameof(ProvedeneSrazky));

        /// <summary>
        /// The alias sums Castka over every MzdovaSlozka whose Srazka is this object. IsNull turns
        /// the result into 0 when none match. For example, components of 1500 and 2000 give 3500.
        /// </summary>
        [AXBindable("Již sraženo")]
        [PersistentAlias("IsNull([<MzdovaSlozka>][Srazka.Oid = ^.Oid].sum(Castka), 0)")]
        public decimal SrazenoCelkem => AXEvaluateAliasCached<decimal>(nameof(SrazenoCelkem));

        /// <summary>
        /// Remaining amount, worked out as CelkovaSrazka minus SrazenoCelkem. For example, 10000
        /// with 3500 already deducted leaves 6500. It goes negative when more was deducted than the
        /// total, so 10000 against 12000 gives -2000. It is 0 whenever CelkovaSrazka is not above
        /// zero.
        /// </summary>
        [PersistentAlias("iif(CelkovaSrazka>0,CelkovaSrazka-SrazenoCelkem,0)"), AXBindable("Zvývá srazit")]
        [AXCalculated(nameof(CelkovaSrazka))]
        public decimal ZbyvaSrazit => AXEvaluateAliasCached<decimal>(nameof(ZbyvaSrazit));

        [NonPersistentAttribute, AXBindable("Nedoplatek výživného")]
        public decimal NedoplatekVyzivne
        {
            get
            {
                // Stays 0 when the query below finds no matching component.
                var r = default(decimal);

                // Runs a query on every read. It takes only wage type "340" components of this
                // deduction for the same employee, newest Rok and Mesic first, and returns the amount of the
                // first match.
                var vyzivne = DatovyProstor.Query<MzdovaSlozka>().Where(x => x.Srazka == this && x.SkupinaDokladu.Zamestnanec == Zamestnanec
                    && x.DruhMzdy.Kod == "340").OrderByDescending(x => x.SkupinaDokladu.Doklad.Rok).ThenByDescending(x => x.SkupinaDokladu.Doklad.Mesic).FirstOrDefault();

                if (vyzivne != null)
                {
                    r = vyzivne.Castka;
                }

                return r;
            }
        }

        /// <summary>
        /// Joins the employee's ThisString and the wage type name with a space. A missing employee
        /// or wage type leaves its part empty, so only the other text and the space remain.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Zamestnanec?.ThisString} {DruhMzdy?.Nazev}";
        }

        private string _Email;
        /// <summary>
        /// The validation rule trims this value when it changes; it is stored in up to 200
        /// characters.
        /// </summary>
        [AXBindable("Email"), SizeAttribute(200)]
        public string Email { get => GetMemberValue(nameof(Email), ref _Email); set => SetMemberValue(nameof(Email), value, ref _Email); }

        private ZakonnaSrazkaZeMzdy _HromadnaSrazka;
        [AXBindable("Hromadná srážka")]
        public ZakonnaSrazkaZeMzdy HromadnaSrazka { get => GetMemberValue(nameof(HromadnaSrazka), ref _HromadnaSrazka); set => SetMemberValue(nameof(HromadnaSrazka), value, ref _HromadnaSrazka); }

        private DruhPrispevkuEnum _DruhPrispevkuZamestnavatele;
        [AXBindable("DruhPrispevkuZamestnavatele")]
        public DruhPrispevkuEnum DruhPrispevkuZamestnavatele { get => GetMemberValue(nameof(DruhPrispevkuZamestnavatele), ref _DruhPrispevkuZamestnavatele); set => SetMemberValue(nameof(DruhPrispevkuZamestnavatele), value, ref _DruhPrispevkuZamestnavatele); }

        private decimal _SrazenoDrive;
        [AXBindable("Sraženo dříve")]
        public decimal SrazenoDrive { get => GetMemberValue(nameof(SrazenoDrive), ref _SrazenoDrive); set => SetMemberValue(nameof(SrazenoDrive), value, ref _SrazenoDrive); }

        private bool _HlidatCastku;
        [AXBindable("Hlídat částku")]
        public bool HlidatCastku { get => GetMemberValue(nameof(HlidatCastku), ref _HlidatCastku); set => SetMemberValue(nameof(HlidatCastku), value, ref _HlidatCastku); }

        private decimal _OdvodZJineOrganizace;
        [AXBindable("Odvod z jiné organizace")]
        public decimal OdvodZJineOrganizace { get => GetMemberValue(nameof(OdvodZJineOrganizace), ref _OdvodZJineOrganizace); set => SetMemberValue(nameof(OdvodZJineOrganizace), value, ref _OdvodZJineOrganizace); }

        private DateTime? _NabytiPravniMoci;
        [AXBindable("Nabytí právní moci")]
        public DateTime? NabytiPravniMoci { get => GetMemberValue(nameof(NabytiPravniMoci), ref _NabytiPravniMoci); set => SetMemberValue(nameof(NabytiPravniMoci), value, ref _NabytiPravniMoci); }

        private string _CisloExekuce;
        [AXBindable("Číslo exekuce")]
        public string CisloExekuce { get => GetMemberValue(nameof(CisloExekuce), ref _CisloExekuce); set => SetMemberValue(nameof(CisloExekuce), value, ref _CisloExekuce); }

        /// <summary>
        /// Refers to another deduction record of the same type rather than to a separate entity.
        /// </summary>
        private ZamestnanecSrazka _DeponovatNaInsolvenci;
        [AXBindable("Deponovat na insolvenci")]
        public ZamestnanecSrazka DeponovatNaInsolvenci { get => GetMemberValue(nameof(DeponovatNaInsolvenci), ref _DeponovatNaInsolvenci); set => SetMemberValue(nameof(DeponovatNaInsolvenci), value, ref _DeponovatNaInsolvenci); }

        private ZamestnanecSrazka _PozadavekNaRZD;
        [AXBindable("Požadavek na RZD")]
        public ZamestnanecSrazka PozadavekNaRZD { get => GetMemberValue(nameof(PozadavekNaRZD), ref _PozadavekNaRZD); set => SetMemberValue(nameof(PozadavekNaRZD), value, ref _PozadavekNaRZD); }

        private bool _OdeslatSlozenkou;
        [AXBindable("Odeslat složenkou")]
        public bool OdeslatSlozenkou { get => GetMemberValue(nameof(OdeslatSlozenkou), ref _OdeslatSlozenkou); set => SetMemberValue(nameof(OdeslatSlozenkou), value, ref _OdeslatSlozenkou); }

        private Adresa _OdeslatSlozenkouAdresa;
        [AXBindable("Odeslat složenkou adresa")]
        public Adresa OdeslatSlozenkouAdresa { get => GetMemberValue(nameof(OdeslatSlozenkouAdresa), ref _OdeslatSlozenkouAdresa); set => SetMemberValue(nameof(OdeslatSlozenkouAdresa), value, ref _OdeslatSlozenkouAdresa); }

        /// <summary>
        /// Has no backing field; XPO keeps the value in the object's own property storage through
        /// GetPropertyValue/SetPropertyValue.
        /// </summary>
        [AXBindable("PouzitNaPovinnyPrispevekNaStari")]
        public bool PouzitNaPovinnyPrispevekNaStari { get => GetPropertyValue<bool>(nameof(PouzitNaPovinnyPrispevekNaStari)); set => SetPropertyValue<bool>(nameof(PouzitNaPovinnyPrispevekNaStari), value); }
    }

}
