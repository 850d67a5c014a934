/*
 * Holds one user's counted quantity of a product for a stock inventory, optionally narrowed by
 * series, storage location and package. Each property is persisted through
 * GetMemberValue/SetMemberValue on its backing field. The Inventura association puts the row into
 * the inventory's Inventura-RadkyUzivatele collection. A newly created row is stamped with the
 * logged-in user, and an edit of Mnozstvi outside loading restamps Datum, so the row keeps who
 * counted and when.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;


namespace Alvilia.Aplikace
{
    [DataInfo("Řádek invetury zasob")]
    public class RadekInventuryZasobUzivatele : DatovyObjekt
    {
        private InventuraZasob _Inventura;
        private Uzivatel _Uzivatel;
        private DateTime _Datum;
        private Produkt _Produkt;
        private Serie _Serie;
        private UlozneMisto _Lokace;
        private BaleniProduktu _Baleni;
        private double _Mnozstvi;


        public RadekInventuryZasobUzivatele(DevExpress.Xpo.Session session) : base(session)
        {
        }

        /// <summary>
        /// XPO calls this only for newly created objects, not for ones loaded from the database, so
        /// the logged-in user is set once at creation and stored values are never overwritten.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Uzivatel = Uzivatel.DejPrihlasenehoUzivatele(Session);
        }




        public override bool GenerujeGUID { get { return false; } }

        [AXBindable("Inventura")]
        [Association("Inventura-RadkyUzivatele")]
        public InventuraZasob Inventura
        {
            get { return GetMemberValue<InventuraZasob>("Inventura", ref _Inventura); }
            set { SetMemberValue<InventuraZasob>("Inventura", value, ref _Inventura); }
        }

        [AXBindable("Uživatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>("Uzivatel", ref _Uzivatel); }
            set { SetMemberValue<Uzivatel>("Uzivatel", value, ref _Uzivatel); }
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
            set { SetMemberValue<DateTime>("Datum", value, ref _Datum); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        [AXBindable("Série")]
        public Serie Serie
        {
            get { return GetMemberValue<Serie>("Serie", ref _Serie); }
            set { SetMemberValue<Serie>("Serie", value, ref _Serie); }
        }

        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue<UlozneMisto>("Lokace", ref _Lokace); }
            set { SetMemberValue<UlozneMisto>("Lokace", value, ref _Lokace); }
        }

        [AXBindable("Balení")]
        public BaleniProduktu Baleni
        {
            get { return GetMemberValue<BaleniProduktu>("Baleni", ref _Baleni); }
            set { SetMemberValue<BaleniProduktu>("Baleni", value, ref _Baleni); }
        }

        [AXBindable("Zjištěno")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); }
            set
            {
                // Datum moves only when SetMemberValue returns true and the object is not loading,
                // so reading a stored row keeps its original timestamp.
                if (SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi) && !IsLoading)
                {
                    Datum = DateTime.Now;
                }
            }
        }

        public override string DejKratkyPopis()
        {
            // A null Produkt or Uzivatel yields empty text. For example, inventory text INV1,
            // product code P10 and user text U1 give INV1/P10-U1.
            return $"{Inventura}/{Produkt?.Kod}-{Uzivatel?.ThisString}";
        }

    }
}
