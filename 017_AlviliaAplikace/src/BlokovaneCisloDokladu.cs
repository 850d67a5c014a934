/*
 * Reserves document numbers in a series as persisted block rows and ties each block to the
 * document that will carry the number. The Poridit overloads pick or reload a series, take a
 * number from it, and pass it to DokonciPorizeni, which creates the document in the series'
 * session and links block and document both ways. If that fails, the block is kept with state Dira
 * and the error is rethrown. OdblokujCislo releases a block: it deletes the row, or marks it Dira
 * when its document is still new outside a transaction. OdblokujStareDiry releases, in one
 * transaction, every block that is not Dira and is over 24 hours old.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{


    /// <summary>
    ///  Platnost blokace se ¨hlídá na 24h. Pokud nevytvoříte objekt do 24h, blokace se zruší.
    /// </summary>
    [DataInfo("Blokované číslo dokladu")]

    public class BlokovaneCisloDokladu : DatovyObjekt
    {


        public static bool KontrolovatPlatnostBlokaciPriPorizeni { get; set; }

        public BlokovaneCisloDokladu(Session session) : base(session) { }


        [GodFunction]
        public static void OdblokujStareDiry()
        {
            using (var session = SupervisorCore.GetSession())
            {
                // The cutoff is taken from the local clock, 24 hours before now. A block dated 25
                // hours ago is selected unless its state is Dira.
                var diry = session.Query<BlokovaneCisloDokladu>().Where(x => x.StavDokladuBlokace != StavBlokaceEnum.Dira && x.DatumBlokace < DateTime.Now.AddHours(-24)).ToArray();
                if (diry.Any())
                {
                    try
                    {
                        session.BeginTransaction();
                        foreach (var blok in diry)
                        {
                            // With true, the first branch of OdblokujCislo cannot run, so each
                            // selected block is deleted inside this transaction.
                            blok.OdblokujCislo(true);
                        }
                        session.CommitTransaction();
                    }
                    catch (Exception e)
                    {
                        // Nothing is rethrown, so the caller sees no failure; the rows stay as
                        // they were and the error is only logged.
                        session.RollbackTransaction();
                        SupervisorCore.LogException(e, LogSeverityEnum.Info);
                    }
                }
            }
        }



       

        public static void OdblokujCislo(IBlokovaneCislo data,  bool vTransakci = false)
        {
            if (data.BlokovaneCislo != null)
            {
                data.BlokovaneCislo.OdblokujCislo(vTransakci);
                // Inside a transaction the link on data is kept; it is cleared only after an
                // immediate strong delete or save.
                if (!vTransakci)
                    data.BlokovaneCislo = null;
            }
        }

        /// <summary>
        /// Returns true at once if data already holds a block. Otherwise it asks the series to
        /// block data.Cislo and returns whether a block was obtained; any exception is swallowed
        /// and gives false.
        /// </summary>
        public static bool ZablokujKOprave(IBlokovaneCislo data)
        {
            if (data.BlokovaneCislo == null)
            {
                try
                {
                    ZkontrolujPlatnostBlokaci(true);
                    var blokačniDokument = data.Rada.ZablokujCisloKOprave(data.Cislo);


                    // Assigned before the null check, so a refused request also leaves
                    // data.BlokovaneCislo null.
                    data.BlokovaneCislo = blokačniDokument;
                    if (blokačniDokument == null)
                        return false;
                    blokačniDokument.ObjektBlokace = data;

                }
                catch (Exception)
                {
                    return false;
                }
            }

            return data.BlokovaneCislo != null;
        }


        public static IBlokovaneCislo Poridit(Session session, Type dataType, RadaDokladu rada = null, long cislo = 0)
        {
            if (session == null)
                return null;

            // A saved series loaded in another session is reloaded by key, so the series and the
            // new document share the given session. A series with Oid 0 is used as passed.
            if (rada?.Oid > 0 && rada.Session != session)
                rada = session.GetObjectByKey<RadaDokladu>(rada.Oid);

            // Without a series, the default one for dataType in the current year for Zalozeni is
            // used, and null is returned if none exists.
            if (rada == null)
                rada = RadaDokladu.DejVychoziRadu(dataType, UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, session);

            if (rada == null)
                return null;

            // A positive cislo requests that exact number; 0 or less takes the next free one.
            var blokovaneCislo = cislo > 0 ? rada.DejNoveCislo(cislo) : rada.DejNoveCislo();

            return DokonciPorizeni(rada, blokovaneCislo, null);
        }

        public static IBlokovaneCislo Poridit(RadaDokladu rada, Doklad predchoziDoklad = null)
        {
            if (rada == null)
                return null;

            var blokovaneCislo = rada.DejNoveCislo();

            return DokonciPorizeni(rada, blokovaneCislo, predchoziDoklad);
        }

        private static IBlokovaneCislo DokonciPorizeni(RadaDokladu rada, BlokovaneCisloDokladu blokovaneCislo, Doklad predchoziDoklad)
        {
            if (blokovaneCislo == null)
                return null;

            try
            {
                // A block with number 0 or less is unusable. It is stored as Dira and no document
                // is created.
                if (blokovaneCislo.Cislo <= 0)
                {
                    VratBlokaciPoNeuspesnemPorizeni(blokovaneCislo);
                    return null;
                }

                var dataObject = DejNovyDoklad(rada, predchoziDoklad);
                // The block is loaded into the series' session so the document and its block
                // belong to the same session; the throw below goes through the same cleanup as any
                // other failure.
                var sessionBlock = blokovaneCislo.GetDataObject(rada.Session) as BlokovaneCisloDokladu;
                if (sessionBlock == null)
                    throw new InvalidOperationException($"Blokaci cisla {blokovaneCislo.Cislo} se nepodarilo nacist do session noveho dokladu.");
                dataObject.BlokovaneCislo = sessionBlock;
                sessionBlock.ObjektBlokace = dataObject;
                dataObject.Cislo = blokovaneCislo.Cislo;
                dataObject.Rada = rada;
                CislovaniDokladuDiagnostika.Attached(dataObject);
                return dataObject;
            }
            catch
            {
                // Any failure after the number was taken, including in DejNovyDoklad, keeps the
                // row as Dira before the exception propagates.
                VratBlokaciPoNeuspesnemPorizeni(blokovaneCislo);
                throw;
            }
        }

        private static void VratBlokaciPoNeuspesnemPorizeni(BlokovaneCisloDokladu blokovaneCislo)
        {
            try
            {
                // Errors here are only logged, so the exception that triggered cleanup is the one
                // the caller receives.
                blokovaneCislo.ObjektBlokace = null;
                blokovaneCislo.NastavBlokaci(StavBlokaceEnum.Dira);
                blokovaneCislo.StrongSave();
            }
            catch (Exception cleanupException)
            {
                SupervisorCore.LogException(cleanupException, LogSeverityEnum.Info);
            }
        }

        private static IBlokovaneCislo DejNovyDoklad(RadaDokladu rada, Doklad predchoziDoklad = null)
        {
            if (predchoziDoklad != null)
                predchoziDoklad.CanBeValidated = false;
            // The type comes from the series and must have a constructor taking a Session; the
            // cast throws InvalidCastException if the type does not implement IBlokovaneCislo.
            var dataObject = (IBlokovaneCislo)Activator.CreateInstance(rada.TypDokladu.XPObjectType.SystemType, rada.Session);

            if (dataObject is Doklad newDoklad)
            {
                if (newDoklad.DatovyProstor != null)
                    newDoklad.DatovyProstor.Editable = true;
                newDoklad.PredchazejiciDoklad = predchoziDoklad;
                // The previous document's own back-link is cleared, so only the new document
                // points back to it.
                if (predchoziDoklad != null)
                    predchoziDoklad.PredchazejiciDoklad = null;
            }

            return dataObject;
        }

        /// <param name="rada">Název řady</param>
        /// <param name="cislo">0 znamená, že se donalezne další číslo</param>
        public static T Poridit<T>(Session session, string rada, long cislo = 0) where T : class, IBlokovaneCislo
        {
            var ucetniRok = UcetniRok.DejAktualniRok(session);
            var radaDok = RadaDokladu.DejRadu(typeof(T), ucetniRok, rada, session);
            // A cislo of 0 takes the next number. Any other value is passed on as the requested
            // number. The as T cast yields null when the created document is not a T.
            if (cislo == 0)
                return Poridit(radaDok) as T;
            return Poridit(radaDok, cislo, null) as T;
        }
        public static T Poridit<T>(RadaDokladu rada, long cislo = 0) where T : class, IBlokovaneCislo
        {
            if (cislo == 0)
                return Poridit(rada) as T;
            return Poridit(rada, cislo, null) as T;
        }

        public static IBlokovaneCislo Poridit(RadaDokladu rada, long cislo, Doklad predchoziDoklad = null)
        {
            if (rada == null)
                return null;


            var blokovaneCislo = rada.DejNoveCislo(cislo);

            return DokonciPorizeni(rada, blokovaneCislo, predchoziDoklad);
        }




        public static void OdblokujObjekty(ICollection list, bool vTransakci = false)
        {

            // Iterates over a copy of list, so changes to list while items are released do not
            // break the enumeration. Items that are not IBlokovaneCislo, or hold no block, are
            // skipped.
            foreach (var item in new ArrayList(list))
            {
                var data = item as IBlokovaneCislo;
                if (data != null && data.BlokovaneCislo != null)
                {
                    data.OdblokujCislo(vTransakci);
                }

            }
        }



        /// <summary>
        /// Each call is reported to CislovaniDokladuDiagnostika as BEGIN and then COMPLETED, or
        /// FAILED with the exception, which is then rethrown.
        /// </summary>
        public void OdblokujCislo(bool vTransakci = false)
        {
            CislovaniDokladuDiagnostika.Release(this, vTransakci, "BEGIN");
            try
            {
                // Outside a transaction, a block whose document is still unsaved keeps its row in
                // state Dira and is saved at once. Every other case deletes the row: Delete in a
                // transaction, StrongDelete otherwise.
                if (ObjektBlokace?.IsNew == true && !vTransakci)
                {
                    StavDokladuBlokace = StavBlokaceEnum.Dira;
                    if (vTransakci)
                        Save();
                    else
                        StrongSave();
                }
                else
                {
                    if (vTransakci)
                        Delete();
                    else
                        StrongDelete();
                }
                CislovaniDokladuDiagnostika.Release(this, vTransakci, "COMPLETED");
            }
            catch (Exception exception)
            {
                CislovaniDokladuDiagnostika.Release(this, vTransakci, "FAILED", exception);
                throw;
            }
        }

        protected override void OnDeleting()
        {
            CislovaniDokladuDiagnostika.Deleting(this);
            base.OnDeleting();
        }


        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);

            // Changes made while the object loads or before it is loaded are not reported; only
            // later edits of state or date reach the diagnostics.
            if (IsLoading || !IsLoaded)
                return;

            if (propertyName == nameof(StavDokladuBlokace) || propertyName == nameof(DatumBlokace))
            {
                CislovaniDokladuDiagnostika.BlockChanged(this, propertyName, oldValue, newValue);
            }
        }

        public override bool GenerujeGUID => false;


        [AXBindable("StavDokladuBlokace")]
        public StavBlokaceEnum StavDokladuBlokace
        {
            get
            {
                return GetMemberValue(nameof(StavDokladuBlokace), ref _StavDokladuBlokace);
            }
            set
            {
                SetMemberValue(nameof(StavDokladuBlokace), value, ref _StavDokladuBlokace);
            }
        }

        private StavBlokaceEnum _StavDokladuBlokace;
        public enum StavBlokaceEnum
        {
            Nove,
            Dira,
            Existujici

        }




        /// <summary>
        /// The unique index covers Rada together with Cislo, so a series can hold at most one block
        /// row for each number.
        /// </summary>
        [AXBindable("Řada")]
        [Indexed("Cislo", Unique = true)]
        [ExplicitLoading()]
        public RadaDokladu Rada
        {
            get
            {
                return GetMemberValue(nameof(Rada), ref _Rada);
            }
            set
            {
                SetMemberValue(nameof(Rada), value, ref _Rada);
            }
        }

        private RadaDokladu _Rada;


        [AXBindable("Číslo")]
        public long Cislo
        {
            get
            {
                return GetMemberValue(nameof(Cislo), ref _Cislo);
            }
            set
            {
                SetMemberValue(nameof(Cislo), value, ref _Cislo);
            }
        }
        private long _Cislo;



        /// <summary>
        /// Held only in memory, so blocks loaded from the database, as in OdblokujStareDiry, have
        /// no linked document and take the delete branch when released.
        /// </summary>
        [NonPersistent()]
        public IBlokovaneCislo ObjektBlokace
        {
            get;
            set;
        }



        [AXBindable("Datum blokace")]
        public DateTime? DatumBlokace
        {
            get
            {
                return GetMemberValue(nameof(DatumBlokace), ref _DatumBlokace);
            }
            set
            {
                SetMemberValue(nameof(DatumBlokace), value, ref _DatumBlokace);
            }
        }
        private DateTime? _DatumBlokace;


        /// <summary>
        /// Stamps the state with the logged-in user and the server time; OdblokujStareDiry compares
        /// that DatumBlokace against its 24-hour cutoff.
        /// </summary>
        public void NastavBlokaci(StavBlokaceEnum veStavu)
        {
            StavDokladuBlokace = veStavu;
            UzivatelBlokace = Uzivatel.DejPrihlasenehoUzivatele(Session);
            DatumBlokace = SupervisorCore.GetServerTime();
        }





        public static void ZkontrolujPlatnostBlokaci(bool sKontrolouNEaktivniPripojeni)
        {

        }

        [AXBindable("UzivatelBlokace")]
        [ExplicitLoading()]
        public Uzivatel UzivatelBlokace
        {
            get
            {
                return GetMemberValue(nameof(UzivatelBlokace), ref _UzivatelBlokace);
            }
            set
            {
                SetMemberValue(nameof(UzivatelBlokace), value, ref _UzivatelBlokace);
            }
        }

        private Uzivatel _UzivatelBlokace;



        [AXBindable("ConnectionID")]
        public string ConnectionID
        {
            get
            {
                return GetMemberValue(nameof(ConnectionID), ref _ConnectionID);
            }
            set
            {
                SetMemberValue(nameof(ConnectionID), value, ref _ConnectionID);
            }
        }

        private string _ConnectionID;
    }
}
