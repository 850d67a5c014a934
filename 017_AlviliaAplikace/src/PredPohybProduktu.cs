/*
 * Defines a stored record of one planned product movement: a quantity of a product going from a
 * store and location to a target store and location, tied to a user, a document and an incoming
 * order, plus picking flags and quantities. Picking state is derived from the owned Vyhledani
 * records through persistent aliases, so the same rule can be evaluated in queries and on loaded
 * objects. Two static API methods turn a set of these records into a transfer document (Prevodka).
 * One selects the records by user, adds a movement for each record and deletes the records. The
 * other selects them by target location, moves goods to a free packing place and keeps the
 * records, pointing them at that place.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using QRCoder;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace
{
    #region PredPohybProdukt
    /// <summary>
    /// Each instance owns its Vyhledani records through an aggregated association, so they are
    /// stored and deleted together with it.
    /// </summary>
    [DataInfo("Před pohyb produktu")]
	[Ciselnik]
    public class PredPohybProduktu : DatovyObjekt
    {
        public PredPohybProduktu(Session session) : base(session) { }
        public override bool GenerujeGUID { get { return false; } }

        /// <summary>
        /// The alias lets the criteria engine evaluate the flag in the database, while the getter
        /// computes it in memory from the loaded collection. Both give true when there are no
        /// Vyhledani records, since then no unconfirmed record exists and All over an empty set is
        /// true. Example: three records with two confirmed give false.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("not Vyhledani[Potvrzeno = false].Exists()")]
        [AXBindable("Vychystáno")]
        public bool Vychystano
        {
            get { return Vyhledani.All(x => x.Potvrzeno); }
        }

        /// <summary>
        /// Wider than Vychystano: the alias checks every VyhledaniPredPohybuProduktu whose parent
        /// pre-movement shares this record's Doklad. It turns false as soon as any sibling
        /// pre-movement of the same document has an unconfirmed search. The value comes only from
        /// evaluating this alias, with no in-memory fallback.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("not [<VyhledaniPredPohybuProduktu>][PredPohyb.Doklad = ^.Doklad and Potvrzeno = false].Exists()")]
        [AXBindable("Vychystáno all")]
        public bool VychystanoVsechno
        {
            get { return AXEvaluateAliasCached<bool>(nameof(VychystanoVsechno)); }
        }

        /// <summary>
        /// Counts the confirmed Vyhledani records. In the example above (three records, two
        /// confirmed) it gives 2, and an empty collection gives 0.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("Vyhledani[Potvrzeno = true].Count()")]
        [AXBindable("Vychystáno počet")]
        public int VychystanoPocet
        {
            get { return Vyhledani.Count(x => x.Potvrzeno); }
        }

        /// <summary>
        /// Finds the Doklad whose Oid equals this record's Doklad and takes its PravniSubjektJmeno.
        /// Max only reduces that single match to a scalar value; with no Doklad set, the aggregate
        /// has no row to return.
        /// </summary>
        [DevExpress.Xpo.PersistentAlias("[<Doklad>][Oid=^.Doklad].Max(PravniSubjektJmeno)")]
        [AXBindable("Subjekt")]
        public string Subjekt
        {
            get { return AXEvaluateAliasCached<string>(nameof(Subjekt)); }
        }

        /// <summary>
        /// Aggregated makes these records part of this object, so deleting it deletes them too. The
        /// collection is the source for the picking flags above.
        /// </summary>
        [Aggregated, Association("PredPohybProduktu-Vyhledani"), PevnaVazba]
        public XPCollection<VyhledaniPredPohybuProduktu> Vyhledani { get { return GetCollection<VyhledaniPredPohybuProduktu>(nameof(Vyhledani)); } }

        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue<int>(nameof(Poradi), value, ref _Poradi); }
        }
        int _Poradi;

        [AXBindable("Počet obj.")]
        public double MnozstviKRychlemuZabaleni
        {
            get { return GetMemberValue<double>(nameof(MnozstviKRychlemuZabaleni), ref _PocetObjednavek); }
            set { SetMemberValue<double>(nameof(MnozstviKRychlemuZabaleni), value, ref _PocetObjednavek); }
        }
        double _PocetObjednavek;

        [AXBindable("Důležité objednávky")]
        public double DuleziteObjednavky
        {
            get { return GetMemberValue<double>(nameof(DuleziteObjednavky), ref _DuleziteObjednavky); }
            set { SetMemberValue<double>(nameof(DuleziteObjednavky), value, ref _DuleziteObjednavky); }
        }
        double _DuleziteObjednavky;

        [AXBindable("Dulezite")]
        public bool Dulezite
        {
            get { return GetMemberValue<bool>(nameof(Dulezite), ref _Dulezite); }
            set { SetMemberValue<bool>(nameof(Dulezite), value, ref _Dulezite); }
        }
        bool _Dulezite;

        [AXBindable("KeKompletaci")]
        public bool KeKompletaci
        {
            get { return GetMemberValue<bool>(nameof(KeKompletaci), ref _KeKompletaci); }
            set { SetMemberValue<bool>(nameof(KeKompletaci), value, ref _KeKompletaci); }
        }
        bool _KeKompletaci;

        [AXBindable("RychleNabaleni")]
        public bool RychleNabaleni
        {
            get { return GetMemberValue<bool>(nameof(RychleNabaleni), ref _RychleNabaleni); }
            set { SetMemberValue<bool>(nameof(RychleNabaleni), value, ref _RychleNabaleni); }
        }
        bool _RychleNabaleni;

        [AXBindable("ZpetDoRegalu")]
        public bool ZpetDoRegalu
        {
            get { return GetMemberValue<bool>(nameof(ZpetDoRegalu), ref _ZpetDoRegalu); }
            set { SetMemberValue<bool>(nameof(ZpetDoRegalu), value, ref _ZpetDoRegalu); }
        }
        bool _ZpetDoRegalu;

        /// <summary>
        /// Nullable(false) keeps the column non-null, so a stored value is always true or false.
        /// </summary>
        [AXBindable("JePrijem"), Nullable(false)]
        public bool JePrijem
        {
            get { return GetMemberValue<bool>(nameof(JePrijem), ref _JePrijem); }
            set { SetMemberValue<bool>(nameof(JePrijem), value, ref _JePrijem); }
        }
        bool _JePrijem;

        [AXBindable("NaSklad")]
        [Nullable(false)]
        public bool JeNaSklad
        {
            get { return GetMemberValue<bool>(nameof(JeNaSklad), ref _JeNaSklad); }
            set { SetMemberValue<bool>(nameof(JeNaSklad), value, ref _JeNaSklad); }
        }
        bool _JeNaSklad;

        [AXBindable("DatumNestarsiObjednavky")]
        public DateTime DatumNestarsiObjednavky
        {
            get { return GetMemberValue<DateTime>(nameof(DatumNestarsiObjednavky), ref _DatumNestarsiObjednavky); }
            set { SetMemberValue<DateTime>(nameof(DatumNestarsiObjednavky), value, ref _DatumNestarsiObjednavky); }
        }
        DateTime _DatumNestarsiObjednavky;

        [AXBindable("Kompletace")]
        public bool Kompletace
        {
            get { return GetMemberValue<bool>(nameof(Kompletace), ref _Kompletace); }
            set { SetMemberValue<bool>(nameof(Kompletace), value, ref _Kompletace); }
        }
        bool _Kompletace;

        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue<double>(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }
        double _Mnozstvi;

        [AXBindable("Nabalené množství")]
        public double NabaleneMnozstvi
        {
            get { return GetMemberValue<double>(nameof(NabaleneMnozstvi), ref _NabaleneMnozstvi); }
            set { SetMemberValue<double>(nameof(NabaleneMnozstvi), value, ref _NabaleneMnozstvi); }
        }
        double _NabaleneMnozstvi;

        [AXBindable("Potvrzené množství")]
        public double PotvrzeneMnozstvi
        {
            get { return GetMemberValue<double>(nameof(PotvrzeneMnozstvi), ref _PotvrzeneMnozstvi); }
            set { SetMemberValue<double>(nameof(PotvrzeneMnozstvi), value, ref _PotvrzeneMnozstvi); }
        }
        double _PotvrzeneMnozstvi;

        /// <summary>Verze záznamu, se kterou byl objekt načten (porovnává se s verzí na serveru).</summary>
        [NonPersistent]
        public int DataGen => this.Version();

        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>(nameof(Sklad), ref _Sklad); }
            set { SetMemberValue<Sklad>(nameof(Sklad), value, ref _Sklad); }
        }
        Sklad _Sklad;

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue<Produkt>(nameof(Produkt), value, ref _Produkt); }
        }
        Produkt _Produkt;

        [AXBindable("Blokace")]
        public bool Blokace
        {
            get { return GetMemberValue<bool>(nameof(Blokace), ref _Blokace); }
            set { SetMemberValue<bool>(nameof(Blokace), value, ref _Blokace); }
        }
        bool _Blokace;

        [AXBindable("Typ")]
        public TypPredPohybuProduktuEnum Typ
        {
            get { return GetMemberValue<TypPredPohybuProduktuEnum>(nameof(Typ), ref _Typ); }
            set { SetMemberValue<TypPredPohybuProduktuEnum>(nameof(Typ), value, ref _Typ); }
        }
        TypPredPohybuProduktuEnum _Typ;
        /// <summary>
        /// Není is the first member, so a record whose Typ is never set reads as Není.
        /// </summary>
        public enum TypPredPohybuProduktuEnum { Není, PR, PE, VY, DL};

        [AXBindable("Obrazek")]
        public string ObrazekURL
        {
            get { return GetMemberValue<string>(nameof(ObrazekURL), ref _ObrazekURL); }
            set { SetMemberValue<string>(nameof(ObrazekURL), value, ref _ObrazekURL); }
        }
        string _ObrazekURL;

        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue<UlozneMisto>(nameof(Lokace), ref _Lokace); }
            set { SetMemberValue<UlozneMisto>(nameof(Lokace), value, ref _Lokace); }
        }
        UlozneMisto _Lokace;

        [AXBindable("NaSklad")]
        public Sklad NaSklad
        {
            get { return GetMemberValue<Sklad>(nameof(NaSklad), ref _NaSklad); }
            set { SetMemberValue<Sklad>(nameof(NaSklad), value, ref _NaSklad); }
        }
        Sklad _NaSklad;

        [AXBindable("NaLokaci")]
        public UlozneMisto NaLokaci
        {
            get { return GetMemberValue<UlozneMisto>(nameof(NaLokaci), ref _NaLokaci); }
            set { SetMemberValue<UlozneMisto>(nameof(NaLokaci), value, ref _NaLokaci); }
        }
        UlozneMisto _NaLokaci;

        [AXBindable("Datum")]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>(nameof(Datum), ref _Datum); }
            set { SetMemberValue<DateTime>(nameof(Datum), value, ref _Datum); }
        }
        DateTime _Datum;

        [AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get { return GetMemberValue<Uzivatel>(nameof(Uzivatel), ref _Uzivatel); }
            set { SetMemberValue<Uzivatel>(nameof(Uzivatel), value, ref _Uzivatel); }
        }
        Uzivatel _Uzivatel;

        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>(nameof(Doklad), ref _Doklad); }
            set { SetMemberValue<Doklad>(nameof(Doklad), value, ref _Doklad); }
        }
        Doklad _Doklad;

        [AXBindable("Objednavka")]
        public ObjednavkaDosla Objednavka
        {
            get { return GetMemberValue<ObjednavkaDosla>(nameof(Objednavka), ref _Objednavka); }
            set { SetMemberValue<ObjednavkaDosla>(nameof(Objednavka), value, ref _Objednavka); }
        }
        ObjednavkaDosla _Objednavka;

        [AXBindable("ObjednavkaOid")]
        public int ObjednavkaOid
        {
            get { return GetMemberValue<int>(nameof(ObjednavkaOid), ref _ObjednavkaOid); }
            set { SetMemberValue<int>(nameof(ObjednavkaOid), value, ref _ObjednavkaOid); }
        }
        int _ObjednavkaOid;

        /// <summary>
        /// The location-based overload of VytvorPrevodkuPodlePredpohybu copies this text from the
        /// first selected record into the transfer's Popis.
        /// </summary>
        [AXBindable("Objednávka popis")]
        public string ObjednavkaPopis
        {
            get { return GetMemberValue<string>(nameof(ObjednavkaPopis), ref _DokladPopis); }
            set { SetMemberValue<string>(nameof(ObjednavkaPopis), value, ref _DokladPopis); }
        }
        string _DokladPopis;

        [AXBindable("ObjednavkaSubjekt")]
        public string ObjednavkaSubjekt
        {
            get { return GetMemberValue<string>(nameof(ObjednavkaSubjekt), ref _ObjednavkaSubjekt); }
            set { SetMemberValue<string>(nameof(ObjednavkaSubjekt), value, ref _ObjednavkaSubjekt); }
        }
        string _ObjednavkaSubjekt;

        /// <summary>
        /// Indexed adds a database index on this flag.
        /// </summary>
        [AXBindable("Archiv"), Indexed()]
        public bool Archiv
        {
            get { return GetMemberValue<bool>(nameof(Archiv), ref _Archiv); }
            set { SetMemberValue<bool>(nameof(Archiv), value, ref _Archiv); }
        }
        bool _Archiv;

        #region Other
        /// <summary>
        /// Vytvoří převodku pro produkty z předpohybů produktů
        /// </summary>
        /// <param name="uzivatel">Uzivatel</param>
        [Api]
        public static async Task VytvorPrevodkuPodlePredpohybu(int uzivatel)
        {
            // Declared outside the try block so that finally can dispose it even when the query or
            // the save throws.
            DatovyProstor session = null;
            try
            {
                session = new DatovyProstor<Prevodka>();

                // Selects every pre-movement of the given user regardless of Archiv or Typ. An
                // unknown user id yields an empty array, and then nothing happens.
                PredPohybProduktu[] predPohyby = await session.Query<PredPohybProduktu>().Where(x => x.Uzivatel.Oid == uzivatel).ToArrayAsync();

                // The batch is processed all or nothing. Each record needs a target store and, if
                // that store uses locations (MaLokace), also a target location. Example: of three
                // records, one targets a store with MaLokace true but has no NaLokaci; the check
                // fails, no transfer is made and no record is deleted.
                if (predPohyby.Any() && predPohyby.All(x => x.NaSklad != null && (x.NaSklad.MaLokace == false || x.NaLokaci != null)))
                {
                    // The new transfer is created from the default document series for Prevodka in
                    // the current accounting year.
                    RadaDokladu rada = RadaDokladu.DejVychoziRadu(typeof(Prevodka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, session);

                    Prevodka prevodka = Doklad.Poridit<Prevodka>(rada);
                    // The movement kind is looked up once by its code and shared by every line.
                    DruhPohybuMaterialu dp = session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "80");

                    foreach (PredPohybProduktu predPohyb in predPohyby)
                    {
                        PohybProduktu pohybProduktu = new PohybProduktu(session);
                        // Each record becomes one line in the transfer's Vydaje, copying the
                        // source and target store and location plus the quantity, so N records
                        // give N lines.
                        prevodka.Vydaje.Add(pohybProduktu);

                        pohybProduktu.DP = dp;
                        pohybProduktu.Produkt = predPohyb.Produkt;
                        pohybProduktu.Sklad = predPohyb.Sklad;
                        pohybProduktu.Lokace = predPohyb.Lokace;
                        pohybProduktu.NaSklad = predPohyb.NaSklad;
                        pohybProduktu.NaLokaci = predPohyb.NaLokaci;
                        pohybProduktu.Mnozstvi = predPohyb.Mnozstvi;
                    }

                    // Deleting before Save puts the removal of the records, and through the
                    // aggregation their Vyhledani records, in the same save as the new transfer.
                    session.Session.Delete(predPohyby);

                    // A failed save is not thrown. It is reported through SupervisorCore with the
                    // session's exception, and the method still completes normally.
                    if (session.Save() == false)
                    {
                        SupervisorCore.ShowException(session.Exception);
                    }
                }
            }
            finally
            {
                // The null check covers a failure inside the DatovyProstor constructor, when
                // session is never assigned.
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }

        /// <summary>
        /// Vytvoří převodku pro produkty z předpohybů produktů
        /// </summary>
        /// <param name="uzivatel">Uzivatel</param>
        /// <param name="lokace">Lokace</param>
        [Api]
        public static async Task VytvorPrevodkuPodlePredpohybu(int uzivatel, int lokace)
        {
            DatovyProstor session = null;
            try
            {
                session = new DatovyProstor<Prevodka>();

                // Selection here is by target location instead of by user, so records of different
                // users heading to the same location are processed together. The same completeness
                // check as in the other overload follows.
                PredPohybProduktu[] predPohyby = await session.Query<PredPohybProduktu>().Where(x => x.NaLokaci.Oid == lokace).ToArrayAsync();

                if (predPohyby.Any() && predPohyby.All(x => x.NaSklad != null && (x.NaSklad.MaLokace == false || x.NaLokaci != null)))
                {
                    RadaDokladu rada = RadaDokladu.DejVychoziRadu(typeof(Prevodka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, session);

                    Prevodka prevodka = Doklad.Poridit<Prevodka>(rada);
                    // The first packing place whose Objednavka is 0, taken as a free one. Which
                    // place is chosen when several qualify depends on the query order. With none,
                    // no transfer is made and nothing is changed.
                    UlozneMisto lokaceKBaleni = await session.Query<UlozneMisto>().FirstOrDefaultAsync(x => x.MistoKBaleni == true && x.Objednavka == 0);
                    if (lokaceKBaleni == null)
                    {
                        // Returning inside try still runs finally, so the session is disposed and
                        // neither the created transfer nor any other change is saved.
                        return;
                    }
                    DruhPohybuMaterialu dp = await session.Query<DruhPohybuMaterialu>().FirstOrDefaultAsync(x => x.Kod == "80");
                    foreach (PredPohybProduktu predPohyb in predPohyby)
                    {
                        // Every selected record targets the location whose Oid is lokace, so this
                        // sets that same place's Objednavka to 0 each time. That marks it free
                        // under the convention used to pick the packing place above.
                        predPohyb.NaLokaci.Objednavka = 0;

                        // Records already at the packing place need no movement and get no
                        // transfer line. Example: of four records, one whose Lokace equals
                        // lokaceKBaleni leaves three lines. If all of them are already there, the
                        // transfer is saved without lines.
                        if(predPohyb.Lokace != lokaceKBaleni)
                        {
                            PohybProduktu pohybProduktu = new PohybProduktu(session);
                            prevodka.Vydaje.Add(pohybProduktu);

                            pohybProduktu.DP = dp;
                            pohybProduktu.Produkt = predPohyb.Produkt;
                            pohybProduktu.Sklad = predPohyb.Sklad;
                            pohybProduktu.Lokace = predPohyb.Lokace;
                            pohybProduktu.NaSklad = predPohyb.NaSklad;
                            // Unlike the first overload, the target location is the packing place
                            // rather than the record's NaLokaci, while NaSklad is still copied
                            // from the record.
                            pohybProduktu.NaLokaci = lokaceKBaleni;
                            pohybProduktu.Mnozstvi = predPohyb.Mnozstvi;

                            // The records are kept, not deleted, and now show the packing place as
                            // their current location.
                            predPohyb.Lokace = lokaceKBaleni;
                        }
                    }
                    // predPohyby is not empty here because of the Any check, so First always has a
                    // record to read.
                    prevodka.Popis = predPohyby.First().ObjednavkaPopis;

                    if (session.Save() == false)
                    {
                        SupervisorCore.ShowException(session.Exception);
                    }
                }
            }
            finally
            {
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }

        #endregion
    }
    #endregion PredPohybProdukt
}
