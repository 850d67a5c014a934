/*
 * Maps a movement record as a DatovyObjekt that stores warehouse, user, packaging, product, series
 * and location references as plain integer ids. Each related object is exposed as a read-only
 * property that fetches it by key from the same session. A PersistentAlias on each such property
 * lets queries reach the related object through the id. Quantity, weight, date, a processed flag,
 * a scanner flag and four operation-tracking values complete the record.
 */
using Torravio;
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class wmsPohybPolozky : DatovyObjekt
    {
        private DateTime _Datum;
        private double _Mnozstvi;

        public wmsPohybPolozky(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        [AXBindable("PrikazId")]
        public int? PrikazId
        {
            get { return GetMemberValue<int?>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("PozadavekId")]
        public int? PozadavekId
        {
            get { return GetMemberValue<int?>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("SkladId")]
        public int SkladId
        {
            get { return GetMemberValue<int>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// The alias is an XPO free join: for SkladId 7 it selects the single Sklad whose Oid is 7,
        /// and the getter loads that same object with GetObjectByKey. Nothing is stored for Sklad
        /// itself, so changing SkladId changes what the next read returns.
        /// </summary>
        [AXBindable("Sklad")]
        [PersistentAlias("[<Sklad>][Oid=^.SkladId].Single()")]
        public Sklad Sklad => Session.GetObjectByKey<Sklad>(SkladId);

        [AXBindable("UzivatelId")]
        public int UzivatelId
        {
            get { return GetMemberValue<int>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Uzivatel")]
        [PersistentAlias("[<Uzivatel>][Oid=^.UzivatelId].Single()")]
        public Uzivatel Uzivatel => Session.GetObjectByKey<Uzivatel>(UzivatelId);

        /// <summary>
        /// CarovyKod goes through GetMemberValue/SetMemberValue, like the
        /// other members.
        /// </summary>
        [AXBindable("Čárový kód")]
        public string CarovyKod
        {
            get => GetMemberValue<string>();
            set => SetMemberValue(value);
        }

        [AXBindable("Datum")]
        public DateTime Datum
        {
            // Datum and Mnozstvi pass an explicit name and backing field, while the other members
            // use the parameterless overloads of the base methods.
            get => GetMemberValue<DateTime>(nameof(Datum), ref _Datum);
            set => SetMemberValue(nameof(Datum), value, ref _Datum);
        }

        [AXBindable("Mnozstvi")]
        public double Mnozstvi
        {
            get => GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }

        /// <summary>
        /// Nullable ids such as BaleniId, SerieId and the two location ids may stay null. SkladId,
        /// UzivatelId and ProduktId are plain ints that default to 0.
        /// </summary>
        [AXBindable("BaleniId")]
        public int? BaleniId
        {
            get => GetMemberValue<int?>();
            set => SetMemberValue(value);
        }

        [AXBindable("Baleni")]
        [PersistentAlias("[<BaleniProduktu>][Oid = ^.BaleniId].Single()")]
        public BaleniProduktu Baleni => Session.GetObjectByKey<BaleniProduktu>(BaleniId);

        [AXBindable("BaleniId")]
        public int ProduktId
        {
            get => GetMemberValue<int>();
            set => SetMemberValue(value);
        }

        [AXBindable("Vaha")]
        public double Vaha
        {
            get => GetMemberValue<double>(); set => SetMemberValue(value);
        }

        [AXBindable("Produkt")]
        [PersistentAlias("[<Produkt>][Oid = ^.ProduktId].Single()")]
        public Produkt Produkt => Session.GetObjectByKey<Produkt>(ProduktId);

        [AXBindable("SerieId")]
        public int? SerieId
        {
            get => GetMemberValue<int?>();
            set => SetMemberValue(value);
        }

        [AXBindable("Serie")]
        [PersistentAlias("[<Serie>][Oid = ^.SerieId].Single()")]
        public Serie Serie => Session.GetObjectByKey<Serie>(SerieId);

        /// <summary>
        /// Nullable(false) makes XPO create this column as NOT NULL.
        /// </summary>
        [AXBindable("Zpracovano")]
        [Nullable(false)]
        public bool Zpracovano
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// OperationId, DeviceId, ClientCreatedAt and BaseEntityVersion are the only members here
        /// without an AXBindable label.
        /// </summary>
        public Guid? OperationId
        {
            get => GetMemberValue<Guid?>();
            set => SetMemberValue(value);
        }

        public Guid? DeviceId
        {
            get => GetMemberValue<Guid?>();
            set => SetMemberValue(value);
        }

        public DateTime? ClientCreatedAt
        {
            get => GetMemberValue<DateTime?>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// BaseEntityVersion is a non-nullable long, so a record that never sets it stores 0.
        /// </summary>
        public long BaseEntityVersion
        {
            get => GetMemberValue<long>();
            set => SetMemberValue(value);
        }

        [AXBindable("ZLokaceId")]
        public int? ZLokaceId
        {
            get => GetMemberValue<int?>();
            set => SetMemberValue(value);
        }

        /// <summary>
        /// ZLokace and NaLokaci both look up an UlozneMisto, from ZLokaceId and NaLokaciId
        /// respectively.
        /// </summary>
        [AXBindable("ZLokace")]
        [PersistentAlias("[<UlozneMisto>][Oid = ^.ZLokaceId].Single()")]
        public UlozneMisto ZLokace => Session.GetObjectByKey<UlozneMisto>(ZLokaceId);

        [AXBindable("NaLokaciId")]
        public int? NaLokaciId
        {
            get => GetMemberValue<int?>();
            set => SetMemberValue(value);
        }

        [AXBindable("NaLokaciId")]
        [PersistentAlias("[<UlozneMisto>][Oid = ^.NaLokaciId].Single()")]
        public UlozneMisto NaLokaci => Session.GetObjectByKey<UlozneMisto>(NaLokaciId);

        [AXBindable("PouzilScaner")]
        public bool PouzilScaner
        {
            get => GetMemberValue<bool>();
            set => SetMemberValue(value);
        }
    }
}
