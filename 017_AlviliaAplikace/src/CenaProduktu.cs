/*
 * Stores one product price: a Produkt, a CenikNaObdobi and a starting quantity MnozstviOd form a
 * unique key for a decimal Cena, and alias expressions derive the tax-inclusive and tax-exclusive
 * prices from it. Non-persistent helpers support editing: CenaProEditaci mirrors Cena, and
 * CenaZakladni with UpravitOProcento can recompute it. CenaProduktuValidace reacts to change
 * events: completed changes run the required-field and duplicate checks, single changes push
 * CenaProEditaci into Cena or offer deletion, recompute Cena in computed pricelists, and copy the
 * price to a variant group's variants. OnSaving stamps the time of the last change unless a flag
 * suppresses it.
 */
using Torravio.Framework;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Cena produktu.
    /// </summary>
    [DataInfo("Cena produktu")]
    public class CenaProduktu : DatovyObjekt
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public CenaProduktu(Session session) : base(session) { }

        /// <summary>
        /// GenerujeGUID.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Written in OnSaving with local time, not UTC.
        /// </summary>
        private DateTime _PosledniZmenaNapoctu;

        /// <summary>
        /// PosledniZmenaNapoctu.
        /// </summary>
        [AXBindable("Posledni změna", Mask = "dd.MM.yyyy HH:mm")]
        public DateTime PosledniZmenaNapoctu
        {
            get { return GetMemberValue(nameof(PosledniZmenaNapoctu), ref _PosledniZmenaNapoctu); }
            set { SetMemberValue(nameof(PosledniZmenaNapoctu), value, ref _PosledniZmenaNapoctu); }
        }
        
        /// <summary>
        /// PotlacitZapsaniPosledniZmenaNapoctu.
        /// </summary>
        [NonPersistent]
        public bool PotlacitZapsaniPosledniZmenaNapoctu { get; set; }

        /// <summary>
        /// PotlacitKontroluDuplicityPriUlozeni.
        /// </summary>
        [NonPersistent]
        public bool PotlacitKontroluDuplicityPriUlozeni { get; set; }

        /// <summary>
        /// OnSaving.
        /// </summary>
        protected override void OnSaving()
        {
            // The timestamp is set before base.OnSaving runs, so it is already in place for the
            // base save processing.
            if (!PotlacitZapsaniPosledniZmenaNapoctu)
                PosledniZmenaNapoctu = DateTime.Now;
            base.OnSaving();
        }

        /// <summary>
        /// JePlatna.
        /// </summary>
        [PersistentAlias("CenikNaObdobi.JePlatny")]
        [AXBindable("Je platná?")]
        public bool JePlatna { get { return AXEvaluateAlias<bool>(nameof(JePlatna), true); } }

        private CenikNaObdobi _CenikNaObdobi;
        /// <summary>
        /// Ceník.
        /// </summary>
        [Association("CenikNaObdobi-CenaProduktu")]
        [AXBindable("Ceník na období")]
        public CenikNaObdobi CenikNaObdobi { get { return GetMemberValue(nameof(CenikNaObdobi), ref _CenikNaObdobi); } set { SetMemberValue(nameof(CenikNaObdobi), value, ref _CenikNaObdobi); } }

        /// <summary>
        /// Ceník.
        /// </summary>
        [PersistentAlias("CenikNaObdobi.Cenik.Kod")]
        [AXBindable("Ceník")]
        public string Cenik { get { return AXEvaluateAlias<string>(nameof(Cenik), true); } }

        private Produkt _Produkt;
        /// <summary>
        /// Produkt.
        /// </summary>
        [Association("Produkt-Ceny")]
        [Indexed("CenikNaObdobi;MnozstviOd", Name = "iProduktCenikNaObdobi_CenaProduktu", Unique = true)]
        [AXBindable("Produkt")]
        public Produkt Produkt { get { return GetMemberValue(nameof(Produkt), ref _Produkt); } set { SetMemberValue(nameof(Produkt), value, ref _Produkt); } }

        private decimal _Cena;
        /// <summary>
        /// Cena.
        /// </summary>
        [AXBindable("Cena", "n3")]
        public decimal Cena { get { return GetMemberValue(nameof(Cena), ref _Cena); } set { SetMemberValue(nameof(Cena), value, ref _Cena); } }

        private int _mnozstviOd;
        /// <summary>
        /// MnozstviOd.
        /// </summary>
        public int MnozstviOd { get { return GetMemberValue(nameof(MnozstviOd), ref _mnozstviOd); } set { SetMemberValue(nameof(MnozstviOd), value, ref _mnozstviOd); } }

        /// <summary>
        /// Lazily seeded copy of Cena used by editors; after seeding it is a separate value, and
        /// later changes to Cena do not update it.
        /// </summary>
        private decimal? _CenaProEditaci;
        private bool _CenaProEditaciInicializovana = false;
        /// <summary>
        /// Cena pro editaci.
        /// </summary>
        [NonPersistent]
        [AXBindable("Cena pro editaci", "n3")]
        public decimal? CenaProEditaci
        {
            get
            {
                // The first access seeds it from Cena, or with null when Fake is true, so a fake
                // price starts out empty.
                if (!_CenaProEditaciInicializovana)
                {
                    _CenaProEditaci = (Fake) ? default(decimal?) : Cena;
                    _CenaProEditaciInicializovana = true;
                }
                return _CenaProEditaci;
            }
            set
            {
                // Seeding also runs on the setter, so the field holds Cena's value before the new
                // value is written over it.
                if (!_CenaProEditaciInicializovana)
                {
                    _CenaProEditaci = (Fake) ? default(decimal?) : Cena;
                    _CenaProEditaciInicializovana = true;
                }
                SetMemberValue(nameof(CenaProEditaci), value, ref _CenaProEditaci);
            }
        }

        private bool _PevnaCena;
        /// <summary>
        /// Pevná cena
        /// </summary>
        [AXBindable("Pevná cena", "n3")]
        public bool PevnaCena { get { return GetMemberValue(nameof(PevnaCena), ref _PevnaCena); } set { SetMemberValue(nameof(PevnaCena), value, ref _PevnaCena); } }

        /// <summary>
        /// Cena s DPH
        /// </summary>
        [PersistentAlias("Iif(CenikNaObdobi.Cenik.CenySDani or Cena==0,Cena,Round(Cena*ToDecimal((100+Produkt.SazbaDPH)/100),3))")]
        [AXCalculated(nameof(Cena))]
        [AXBindable("Cena s DPH", "n3")]
        public decimal CenaSDph { get { return AXEvaluateAlias<decimal>(nameof(CenaSDph)); } }

        /// <summary>
        /// Cena bez DPH
        /// </summary>
        [PersistentAlias("Iif(CenikNaObdobi.Cenik.CenySDani and Cena!=0,Round(Cena/ToDecimal((100+Produkt.SazbaDPH)/100),3),Cena)")]
        [AXCalculated(nameof(Cena))]
        [AXBindable("Cena bez DPH", "n3")]
        public decimal CenaBezDph { get { return AXEvaluateAlias<decimal>(nameof(CenaBezDph)); } }

        /// <summary>
        /// Původní cena.
        /// </summary>
        [NonPersistent]
        [AXBindable("Původní cena")]
        public decimal? CenaPoNacteni
        {
            get
            {
                // Returns Cena as it was when loaded; when the recorded original value is not a
                // decimal, the result is null.
                if (Values.GetValueInfo(nameof(Cena)).OriginalValue is decimal)
                    return (decimal)Values.GetValueInfo(nameof(Cena)).OriginalValue;
                else
                    return null;
            }
        }

        /// <summary>
        /// Base price for recomputation; a change to it, to UpravitOProcento or to Upravit
        /// recomputes Cena in the validation rule when the pricelist period has RezimVypoctuCen
        /// set.
        /// </summary>
        private decimal _CenaZakladni;
        /// <summary>
        /// CenaZakladni.
        /// </summary>
        [NonPersistent]
        [AXBindable("CenaZakladni")]
        public decimal CenaZakladni { get { return GetMemberValue(nameof(CenaZakladni), ref _CenaZakladni); } set { SetMemberValue(nameof(CenaZakladni), value, ref _CenaZakladni); } }

        private float _UpravitOProcento;
        /// <summary>
        /// UpravitOProcento.
        /// </summary>
        [NonPersistent]
        [AXBindable("UpravitOProcento")]
        public float UpravitOProcento { get { return GetMemberValue(nameof(UpravitOProcento), ref _UpravitOProcento); } set { SetMemberValue(nameof(UpravitOProcento), value, ref _UpravitOProcento); } }

        private float _UpravitKoeficientem;
        /// <summary>
        /// UpravitKoeficientem.
        /// </summary>
        [NonPersistent]
        [AXBindable("UpravitKoeficientem")]
        public float UpravitKoeficientem { get { return GetMemberValue(nameof(UpravitKoeficientem), ref _UpravitKoeficientem); } set { SetMemberValue(nameof(UpravitKoeficientem), value, ref _UpravitKoeficientem); } }

        private bool _Upravit;
        /// <summary>
        /// Upravit.
        /// </summary>
        [NonPersistent]
        [AXBindable("Upravit")]
        public bool Upravit { get { return GetMemberValue(nameof(Upravit), ref _Upravit); } set { SetMemberValue(nameof(Upravit), value, ref _Upravit); } }

        /// <summary>
        /// DejKratkyPopis.
        /// </summary>
        public override string DejKratkyPopis()
        {
            // The decimal is formatted with the current culture.
            return string.Format("{0}", Cena);
        }
    }

    /// <summary>
    /// Validace ceny produktu.
    /// </summary>
    [AXProxy(typeof(CenaProduktu))]
    public class CenaProduktuValidace : AXDataRule<CenaProduktu>
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public CenaProduktuValidace(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// OnChanged.
        /// </summary>
        public override void OnChanged(CenaProduktu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Deleted objects and objects marked for deletion are not validated, so removing a
            // price raises no error about its missing fields.
            if (e.Reason == IAXObjectChangedReasonEnum.OnPropertyChangeCompleted && !data.IsDeleted && !data.ToBeDeleted)
            {
                ValidujCenuProduktu(data, e);
            }
            if (e.Reason == IAXObjectChangedReasonEnum.OnPropertyChange)
            {

                // An edit of CenaProEditaci is handled here and then returns, so this branch does
                // not reach AktualizujCenyVariant directly.
                if (e.PropertyName == nameof(data.CenaProEditaci))
                {
                    // změňme původní vlastnost Cena
                    if (e.NewValue is decimal)
                    {
                        var cena = (decimal)e.NewValue;
                        // Fake is read before Cena is assigned, so the choice to force a save
                        // depends on the state the object had before this edit.
                        var fake = data.Fake;
                        data.Cena = cena;
                        if (fake)
                            data.ForceObjectSaving();
                    }
                    else
                    {
                        // A cleared value (not a decimal) on a fake price does nothing; on a real
                        // price the user is asked: Yes deletes the price, No puts the stored Cena
                        // back into the editing field.
                        if (data.Fake)
                            return;
                        // otázka na mazání ceny
                        string cenik = data.CenikNaObdobi?.ThisString;
                        if (SupervisorCore.ShowDialogMessage(!string.IsNullOrWhiteSpace(cenik) ? $"Přejete si odstranit uloženou cenu produktu z ceníku '{cenik}'?" : "Přejete si odstranit uloženou cenu produktu?", "Odstranit cenu", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                            data.Delete();
                        else
                            data.CenaProEditaci = data.Cena;
                    }
                    return;
                }
                else if (e.PropertyName == nameof(CenaProduktu.Upravit)
                    || e.PropertyName == nameof(CenaProduktu.CenaZakladni)
                    || e.PropertyName == nameof(CenaProduktu.UpravitOProcento))
                {
                    // Computed example: CenaZakladni 200 and UpravitOProcento 10 give 200 * 110 /
                    // 100 = 220.00, and -10 gives 180.00. The result is rounded to 2 places even
                    // though it is displayed with 3, and the float percentage is converted to
                    // decimal before it is used.
                    if (!data.IsDeleted && !data.ToBeDeleted && data.CenikNaObdobi != null && data.CenikNaObdobi.RezimVypoctuCen)
                    {
                        data.Cena = AXMath.Round(data.CenaZakladni * (decimal)(100 + data.UpravitOProcento) / 100, 2);
                    }
                }

                // Every other single-property change, including one to Cena, reaches this point
                // and propagates the price to variants.
                AktualizujCenyVariant(data);
            }
        }

        private static void AktualizujCenyVariant(CenaProduktu data)
        {
            // Only a price on a variant group with an assigned pricelist period propagates; a
            // missing Produkt or MS also returns here.
            if (data.CenikNaObdobi == null || data.Produkt?.MS?.SystemovyDruhProduktu != DruhProduktuEnum.Skupina_variant)
                return;

            foreach (var varianta in data.Produkt.Varianty)
            {
                // A variant's matching price has the same pricelist-period object and the same
                // MnozstviOd; when there is none, a new price is created in the same session with
                // those keys.
                var cena = varianta.Ceny.FirstOrDefault(x => x.CenikNaObdobi == data.CenikNaObdobi && x.MnozstviOd == data.MnozstviOd);
                if (cena == null)
                    cena = new CenaProduktu(data.Session)
                    {
                        PotlacitKontroluDuplicityPriUlozeni = data.PotlacitKontroluDuplicityPriUlozeni,
                        MnozstviOd = data.MnozstviOd,
                        Produkt = varianta,
                        CenikNaObdobi = data.CenikNaObdobi
                    };
                cena.PotlacitKontroluDuplicityPriUlozeni = data.PotlacitKontroluDuplicityPriUlozeni;
                // Variant prices marked PevnaCena keep their own value; newly created ones default
                // to false and take the group's price.
                if (!cena.PevnaCena)
                    cena.Cena = data.Cena;
            }
        }

        protected void ValidujCenuProduktu(CenaProduktu data, IAXObjectChangedEventArgs e)
        {
            // potlacitKontrolu is true when the flag was false, meaning the duplicate check should
            // run; the flag is then cleared, so suppression lasts for this pass only.
            var potlacitKontrolu = !data.PotlacitKontroluDuplicityPriUlozeni;
            data.PotlacitKontroluDuplicityPriUlozeni = false;
            // poznamename u produktu dle ceniku
            if (data.DatovyProstor?.UrcujiciTypDatLogiky == typeof(Produkt))
                data.Produkt?.PoznamenatPosledniZmenu();

            // Errors are reported by setting e.Error; a missing product or pricelist period
            // returns before the duplicate check, which needs both.
            if (data.Produkt == null)
            {
                e.Error = $"Nezadán produkt";
                return;
            }
            else if (data.CenikNaObdobi == null)
            {
                e.Error = $"Nezadán ceník na období";
                return;
            }
            else if (potlacitKontrolu && ExistujeDuplicitniCenaProduktu(data))
                e.Error = $"Cena produktu pro produkt {data.Produkt.Kod} a ceník {data.CenikNaObdobi.ThisString} již existuje";
        }

        private bool ExistujeDuplicitniCenaProduktu(CenaProduktu data)
        {
            // The first check queries stored rows through the data space and excludes this object
            // by Oid, so re-saving an existing price does not match itself.
            if (new XPQuery<CenaProduktu>(DataSpace).Any(x => x.Oid != data.Oid && x.Produkt != null && x.CenikNaObdobi != null && x.Produkt.Oid == data.Produkt.Oid && x.CenikNaObdobi.Oid == data.CenikNaObdobi.Oid && x.MnozstviOd == data.MnozstviOd))
                return true;

            // The second check covers objects loaded in memory, including new unsaved prices that
            // the query cannot see, and skips those being deleted; without a DatovyProstor the
            // result is false.
            return data.DatovyProstor?.GetLoadedObjects<CenaProduktu>()?.Any(x => x != data && !x.IsDeleted && !x.ToBeDeleted && x.Produkt?.Oid == data.Produkt.Oid && x.CenikNaObdobi?.Oid == data.CenikNaObdobi.Oid && x.MnozstviOd == data.MnozstviOd) ?? false;
        }

        /// <summary>
        /// Sleduj změny ve vlastnostech.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new collection is built on each read; it names the properties whose changes
                // this rule watches, and it includes CenaProEditaci and the recomputation inputs
                // as well as the key fields.
                return new Collection<string>() {
                    nameof(CenaProduktu.Produkt),
                    nameof(CenaProduktu.CenikNaObdobi),
                    nameof(CenaProduktu.MnozstviOd),
                    nameof(CenaProduktu.Cena),
                    nameof(CenaProduktu.CenaProEditaci),
                    nameof(CenaProduktu.Upravit),
                    nameof(CenaProduktu.CenaZakladni),
                    nameof(CenaProduktu.UpravitOProcento),
                    nameof(CenaProduktu.UpravitKoeficientem),
                };
            }
        }
    }
}
