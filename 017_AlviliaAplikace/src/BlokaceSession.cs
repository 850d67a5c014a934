/*
 * Keeps one database row per lock name, whose BlokaceID records which connection holds it.
 * ZkontrolujPlatnost reads that row in an optimistic transaction and creates it for the caller if
 * it is missing. It hands the row over when the current holder is not among the active connection
 * IDs, then reports whether the caller holds it. A failed attempt is rolled back and tried once
 * more.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    [DataInfo("Blokace relace")]
    public class BlokaceSession : DatovyObjekt
    {
        public BlokaceSession(Session session) : base(session) { }

        public override bool GenerujeGUID { get => false; }

        string _Nazev;
        /// <summary>
        /// The unique index allows at most one row per name, so two sessions creating the same name
        /// at once cannot both commit.
        /// </summary>
        [AXBindable("Nazev"), IndexedAttribute(Unique = true)]
        public string Nazev
        {
            get { return _Nazev = GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        string _BlokaceID;
        [AXBindable("BlokaceID")]
        public string BlokaceID
        {
            get { return _BlokaceID = GetMemberValue<string>("BlokaceID", ref _BlokaceID); }
            set { SetMemberValue<string>("BlokaceID", value, ref _BlokaceID); }
        }

        public static bool ZkontrolujPlatnost(string nazev, string connId = null, bool opakovani = false)
        {
            var platnost = false;
            using (var session = SupervisorCore.GetSession())
            {
                try
                {
                    session.LockingOption = LockingOption.Optimistic;
                    session.BeginTransaction();
                    SupervisorCore.GetActiveConnectionsIDs(session);
                    var blokace = session.Query<BlokaceSession>().FirstOrDefault(x => x.Nazev == nazev);
                    if (blokace == null)
                    {
                        blokace = new BlokaceSession(session) { Nazev = nazev, BlokaceID = connId };
                    }
                    else if (blokace.BlokaceID != null && !SupervisorCore.GetActiveConnectionsIDs(session)?.Contains(blokace.BlokaceID) != false)
                    {
                        // Reached when the row has a holder and the active-ID list is either null
                        // or lacks that holder. A row whose BlokaceID is null is left as it is.
                        blokace.BlokaceID = connId;
                    }
                    session.CommitTransaction();
                    // For example, a row held by A with A inactive and caller B: the row becomes
                    // B's and the result is true. If A is still active, the row stays A's and the
                    // result is false.
                    platnost = blokace.BlokaceID == connId;
                }
                catch (Exception)
                {
                    session.RollbackTransaction();
                    session.LockingOption = LockingOption.None;
                    // The retry runs in a new session. A second failure leaves the result false.
                    if (!opakovani)
                    {
                        platnost = ZkontrolujPlatnost(nazev, connId, true);
                    }
                }
                session.LockingOption = LockingOption.None;
                return platnost;
            }
        }
    }
}
