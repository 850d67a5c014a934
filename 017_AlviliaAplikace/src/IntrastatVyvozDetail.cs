/*
 * Defines the row types hung under an IntrastatVyvoz header and the data rule that prepares and
 * checks that header. IntrastatVyvozDetail rows join the header through the
 * "IntrastatVyvoz-Detail" association and carry an invoice, a product and an error text.
 * IntrastatVyvozSumar rows join through "IntrastatVyvoz-Sumar" and hold the same Intrastat
 * attributes without those three. IntrastatVyvozValidace presets the reporting period and version
 * number on a newly created header, and refuses a save while either period field is zero.
 */
using System;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Hlavicka puts each row into its header's detail collection through the named association.
    /// </summary>
    [DataInfo("Intrastat vývoz detail")]
    public class IntrastatVyvozDetail : DatovyObjekt
    {

        public IntrastatVyvozDetail(DevExpress.Xpo.Session session) : base(session) { }
        public override bool GenerujeGUID => false;

        [DevExpress.Xpo.Association("IntrastatVyvoz-Detail")]
        [AXBindable("Hlavička")]
        public IntrastatVyvoz Hlavicka { get => GetMemberValue(() => Hlavicka); set => SetMemberValue(value); }

        [AXBindable("Faktura")]
        public FakturaVystavena Faktura { get => GetMemberValue(() => Faktura); set => SetMemberValue(value); }

        [AXBindable("Dič")]
        public string Dic { get => GetMemberValue(() => Dic); set => SetMemberValue(value); }

        [AXBindable("Produkt")]
        public Produkt Produkt { get => GetMemberValue(() => Produkt); set => SetMemberValue(value); }

        [AXBindable("Kód KN")]
        public KombinovanaNomenklatura KombinovanaNomenklatura { get => GetMemberValue(() => KombinovanaNomenklatura); set => SetMemberValue(value); }

        /// <summary>
        /// Vaha and Mnozstvi display with three decimals ("f3") and Castka with two ("n2").
        /// Mnozstvi is a double, while Vaha and Castka are decimals.
        /// </summary>
        [AXBindable("Váha", "f3")]
        public decimal Vaha { get => GetMemberValue(() => Vaha); set => SetMemberValue(value); }

        [AXBindable("Částka", "n2")]
        public decimal Castka { get => GetMemberValue(() => Castka); set => SetMemberValue(value); }

        [AXBindable("Množství", "f3")]
        public double Mnozstvi { get => GetMemberValue(() => Mnozstvi); set => SetMemberValue(value); }

        [AXBindable("Země odeslání")]
        public Zeme ZemeOdeslani { get => GetMemberValue(() => ZemeOdeslani); set => SetMemberValue(value); }

        [AXBindable("Země původu")]
        public Zeme ZemePuvodu { get => GetMemberValue(() => ZemePuvodu); set => SetMemberValue(value); }


        [AXBindable("Transakce")]
        public TransakceIntrastat Transakce { get => GetMemberValue(() => Transakce); set => SetMemberValue(value); }

        [AXBindable("Druh dopravy")]
        public DruhDopravyIntrastat DruhDopravy { get => GetMemberValue(() => DruhDopravy); set => SetMemberValue(value); }

        [AXBindable("Dodací podmínky")]
        public DodaciPodminkyIntrastat DodaciPodminky { get => GetMemberValue(() => DodaciPodminky); set => SetMemberValue(value); }

        /// <summary>
        /// Free text kept on the row; nothing in this file writes it.
        /// </summary>
        [AXBindable("Chyby")]
        public string Chyby { get => GetMemberValue(() => Chyby); set => SetMemberValue(value); }

    }
    /// <summary>
    /// Has the same classification fields as the detail row but no Faktura, Produkt or Chyby.
    /// Castka displays with "n0", that is, without decimals.
    /// </summary>
    [DataInfo("Intrastat dovoz řádek")]
    public class IntrastatVyvozSumar : DatovyObjekt
    {


        public IntrastatVyvozSumar(DevExpress.Xpo.Session session) : base(session) { }
        public override bool GenerujeGUID => false;

        [DevExpress.Xpo.Association("IntrastatVyvoz-Sumar")]
        [AXBindable("Hlavička")]
        public IntrastatVyvoz Hlavicka { get => GetMemberValue(() => Hlavicka); set => SetMemberValue(value); }


        [AXBindable("Kód zboží KN")]
        public KombinovanaNomenklatura KombinovanaNomenklatura { get => GetMemberValue(() => KombinovanaNomenklatura); set => SetMemberValue(value); }

        [AXBindable("Váha", "f3")]
        public decimal Vaha { get => GetMemberValue(() => Vaha); set => SetMemberValue(value); }

        [AXBindable("Částka", "n0")]
        public decimal Castka { get => GetMemberValue(() => Castka); set => SetMemberValue(value); }

        [AXBindable("Množství", "f3")]
        public double Mnozstvi { get => GetMemberValue(() => Mnozstvi); set => SetMemberValue(value); }


        [AXBindable("Země určení")]
        public Zeme ZemeOdeslani { get => GetMemberValue(() => ZemeOdeslani); set => SetMemberValue(value); }

        [AXBindable("Dič")]
        public string Dic { get => GetMemberValue(() => Dic); set => SetMemberValue(value); }

        [AXBindable("Země původu")]
        public Zeme ZemePuvodu { get => GetMemberValue(() => ZemePuvodu); set => SetMemberValue(value); }

        [AXBindable("Transakce")]
        public TransakceIntrastat Transakce { get => GetMemberValue(() => Transakce); set => SetMemberValue(value); }

        [AXBindable("Druh dopravy")]
        public DruhDopravyIntrastat DruhDopravy { get => GetMemberValue(() => DruhDopravy); set => SetMemberValue(value); }

        [AXBindable("Dodací podmínky")]
        public DodaciPodminkyIntrastat DodaciPodminky { get => GetMemberValue(() => DodaciPodminky); set => SetMemberValue(value); }


    }

    /// <summary>
    /// AXProxy attaches this rule to IntrastatVyvoz objects.
    /// </summary>
    [AXProxy(typeof(IntrastatVyvoz))]
    public class IntrastatVyvozValidace : AXDataRule<IntrastatVyvoz>
    {
        public IntrastatVyvozValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(IntrastatVyvoz data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Runs only right after an unsaved header is created.
            if (e.Reason == IAXObjectChangedReasonEnum.AfterCreate && data.IsNew)
            {
                // The period defaults to the previous calendar month: a day in January gives
                // December of the prior year, and a day in May gives April of the same year.
                int zaRok = DateTime.Today.AddMonths(-1).Year;
                int zaMesic = DateTime.Today.AddMonths(-1).Month;
                data.KalendarniRok = zaRok;
                data.KalendarniMesic = zaMesic;

                // Versions are numbered per period. The new one is the highest existing Verze for
                // that year and month plus one, so versions 1 and 2 give 3, and a period with no
                // header gives 1.
                var posledniVerze = data.Session.Query<IntrastatVyvoz>().Where(x => x.KalendarniRok == zaRok && x.KalendarniMesic == zaMesic).OrderByDescending(x => x.Verze).FirstOrDefault();
                if (posledniVerze == null)
                {
                    data.Verze = 1;
                }
                else
                {
                    data.Verze = posledniVerze.Verze + 1;
                }

            }
            // On every save, a zero year or a zero month puts a message into e.Error.
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeSave)
            {
                if(data.KalendarniRok==0 || data.KalendarniMesic==0)
                {
                    e.Error = "Nezadáno období pro hlášení Intrastat";
                }
            }
        }

        /// <summary>
        /// Builds a new collection on each access, holding the names of KalendarniRok and
        /// KalendarniMesic.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string>() { nameof(IntrastatVyvoz.KalendarniRok), nameof(IntrastatVyvoz.KalendarniMesic) };
    }

}
