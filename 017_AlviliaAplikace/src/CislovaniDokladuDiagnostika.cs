/*
 * Writes a structured JSON event log around document-number reservations: allocation, attachment
 * to a document, each save phase, commit, failure and release of reserved blocks. Every public
 * entry point runs through Safely, which does nothing unless the current database matches and
 * swallows any exception. Each event is built by Record and sent by Write. Per-space state lives
 * in a SpaceTrace held weakly by the space: BeforeSave opens an attempt, CommitHook and Committed
 * mark progress, and SaveResult closes it. When a save fails before its commit is confirmed,
 * SaveResult also checks the database through a separate session. Weak tables also keep a creation
 * stack per document and a pre-release snapshot per block, which LinkReset reuses when building a
 * fresh record fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

/// <summary>
/// Diagnostika rezervací čísel dokladů aktivní jen pro jednu konkrétní databázi.
/// </summary>
internal static class CislovaniDokladuDiagnostika
{
    /// <summary>
    /// State of one save attempt of a space. Pending becomes true at the first BeforeSave that sees
    /// a reservation and stays true until SaveResult ends the attempt, so repeated BeforeSave calls
    /// within one attempt keep Attempt and Documents.
    /// </summary>
    private sealed class SpaceTrace
    {
        public readonly string Id = Guid.NewGuid().ToString("N");
        public string? Attempt;
        public string? Source;
        public bool Pending;
        public bool CommitConfirmed;
        /// <summary>
        /// Counts BeforeSave calls with beforeSql set within the current attempt and is reset to
        /// zero when a new attempt starts.
        /// </summary>
        public int SqlAttempt;
        public List<DocumentTrace> Documents = new();
    }

    /// <summary>
    /// BlockOid is stored apart from Block so the failed-save check can look the block up by key.
    /// WasNew stays true once the document was new in any phase of the attempt.
    /// </summary>
    private sealed class DocumentTrace
    {
        public IBlokovaneCislo Document = null!;
        public BlokovaneCisloDokladu Block = null!;
        public int BlockOid;
        public bool WasNew;
    }

    /// <summary>
    /// Stack captured in Attached and copied as CreationStack into every later record for the same
    /// object.
    /// </summary>
    private sealed class CreationTrace
    {
        public string? Stack;
    }

    /// <summary>
    /// Copy of the first release record of a block, reused by later release stages and by
    /// LinkReset.
    /// </summary>
    private sealed class ReleaseTrace
    {
        public Dictionary<string, object?>? Before;
    }

    /// <summary>
    /// ConditionalWeakTable keys by reference and does not keep spaces, objects or blocks alive, so
    /// their traces go away with them.
    /// </summary>
    private static readonly ConditionalWeakTable<AXSpace, SpaceTrace> Spaces = new();
    private static readonly ConditionalWeakTable<AXDataObject, CreationTrace> Creations = new();
    private static readonly ConditionalWeakTable<BlokovaneCisloDokladu, ReleaseTrace> Releases = new();
    /// <summary>
    /// One id per process run, written into every record so events of one run can be grouped.
    /// </summary>
    private static readonly string RunId = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Case-insensitive comparison against one fixed database name; any other database gets no
    /// diagnostics at all.
    /// </summary>
    private static bool Enabled() =>
        string.Equals(SupervisorCore.DatabaseName, "evvozo_erp", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Exceptions are swallowed both from the action and from Enabled itself.
    /// </summary>
    private static void Safely(Action action)
    {
        try
        {
            if (Enabled()) action();
        }
        catch
        {
            // Diagnostika nesmí zvlášť vyvolat druhou chybu ukládání
        }
    }

    /// <summary>
    /// The document's space wins over the block's; the result is null when neither exists.
    /// </summary>
    private static AXSpace? Space(BlokovaneCisloDokladu? block, IBlokovaneCislo? document = null) =>
        (document as AXDataObject)?.Space ?? block?.Space;

    /// <summary>
    /// Most fields prefer the document and fall back to the block; for example Number takes the
    /// document's Cislo and uses the block's only when that is null.
    /// </summary>
    private static Dictionary<string, object?> Record(string name, AXSpace? space = null,
        BlokovaneCisloDokladu? block = null, IBlokovaneCislo? document = null)
    {
        // With only a block given, the document is taken from the block's ObjektBlokace.
        document ??= block?.ObjektBlokace;
        space ??= Space(block, document);
        // GetOrCreateValue means that building any record for a space also creates a trace entry
        // for it.
        var trace = space is null ? null : Spaces.GetOrCreateValue(space);
        var dataObject = document as AXDataObject;
        var series = document?.Rada ?? block?.Rada;
        return new Dictionary<string, object?>
        {
            ["Event"] = name,
            ["Alarm"] = false,
            ["TimestampUtc"] = DateTime.UtcNow,
            ["RunId"] = RunId,
            ["Database"] = SupervisorCore.DatabaseName,
            ["Machine"] = Environment.MachineName,
            ["Pid"] = Environment.ProcessId,
            ["Version"] = typeof(DatovyProstor).Assembly.GetName().Version?.ToString(),
            ["WindowsUser"] = Environment.UserName,
            ["UserOid"] = SupervisorKlasikCore.OidUzivateleBezNacitani,
            ["SpaceId"] = trace?.Id,
            ["SaveAttemptId"] = trace?.Attempt,
            ["Source"] = trace?.Source,
            ["SqlAttempt"] = trace?.SqlAttempt,
            ["Logic"] = (space as DatovyProstor)?.Logika,
            ["MainType"] = (space as DatovyProstor)?.UrcujiciTypDatLogiky?.FullName,
            ["BlockOid"] = block?.Oid,
            ["BlockState"] = block?.StavDokladuBlokace.ToString(),
            ["Number"] = document?.Cislo ?? block?.Cislo,
            ["SeriesOid"] = series?.Oid,
            ["SeriesCode"] = series?.Rada,
            ["DocumentType"] = document?.GetType().FullName,
            ["DocumentOid"] = dataObject?.Key,
            ["DocumentIsNew"] = document?.IsNew,
            ["DocumentIsChanged"] = dataObject?.IsChanged,
            ["CanBeValidated"] = dataObject?.CanBeValidated,
            ["Fake"] = dataObject?.Fake,
            ["TrackingChanges"] = space?.IsTrackingChanges,
            ["InExplicitTransaction"] = (block?.Session as AXSession)?.InExplicitTransaction ??
                (dataObject?.Session as AXSession)?.InExplicitTransaction,
            ["SavingStrategy"] = block?.SavingStrategy.ToString(),
            ["CreationStack"] = dataObject is not null && Creations.TryGetValue(dataObject, out var creation)
                ? creation.Stack
                : null
        };
    }

    /// <summary>
    /// Alarm set here overrides the false written by Record. Alarms are logged as errors, other
    /// events as information. Serialization sits outside the try, so its exception is left to
    /// Safely.
    /// </summary>
    private static void Write(Dictionary<string, object?> record, bool alarm = false)
    {
        record["Alarm"] = alarm;
        string json = JsonSerializer.Serialize(record);
        try
        {
            SupervisorCore.LogEvent("CislovaniDokladu", json,
                alarm ? LogSeverityEnum.Error : LogSeverityEnum.Information);
        }
        catch
        {
            // Diagnostika záměrně neblokuje ukládání
        }
    }

    /// <summary>
    /// MaximumAfter is filled only when source is "Maximum", taking the block's number as the new
    /// maximum. StackTrace(1, true) skips the innermost frame and includes file and line data where
    /// available.
    /// </summary>
    public static void Allocated(RadaDokladu series, BlokovaneCisloDokladu block, string source, long? maximumBefore = null) =>
        Safely(() =>
        {
            var record = Record("RESERVATION_ALLOCATED", series.Space, block);
            record["AllocationSource"] = source;
            record["MaximumBefore"] = maximumBefore;
            record["MaximumAfter"] = source == "Maximum" ? block.Cislo : null;
            record["Stack"] = new StackTrace(1, true).ToString();
            Write(record);
        });

    public static void MaximumAdvanced(RadaDokladu series, long before, long after) =>
        Safely(() =>
        {
            // No block or document is passed, so the series fields are set explicitly and Number
            // carries the new maximum.
            var record = Record("MAXIMUM_ADVANCED_OCCUPIED", series.Space);
            record["SeriesOid"] = series.Oid;
            record["SeriesCode"] = series.Rada;
            record["MaximumBefore"] = before;
            record["MaximumAfter"] = after;
            record["Number"] = after;
            record["Stack"] = new StackTrace(1, true).ToString();
            Write(record);
        });

    public static void Attached(IBlokovaneCislo document) =>
        Safely(() =>
        {
            // The cast throws for a document that is not an AXDataObject; Safely then drops the
            // event.
            var dataObject = (AXDataObject)document;
            var creation = Creations.GetOrCreateValue(dataObject);
            // The stack is stored before Record is built, so this record already contains it as
            // CreationStack.
            creation.Stack = new StackTrace(1, true).ToString();
            var record = Record("DOCUMENT_ATTACHED", dataObject.Space, document.BlokovaneCislo, document);
            bool? inCommit = null;
            try
            {
                if (dataObject.Space is not null) inCommit = dataObject.Space.GetObjectsToCommit().Contains(dataObject);
            }
            catch (Exception error)
            {
                // On a queue inspection error inCommit stays null, so the alarm below cannot fire.
                record["QueueInspectionError"] = error.ToString();
            }
            record["InCommit"] = inCommit;
            Write(record);

            // Nově založený doklad mimo frontu ukládání je kritickým podezřením.
            if (inCommit == false && document.IsNew && dataObject.Space.Session is not UnitOfWork)
            {
                // The same record is written a second time as an alarm, with only Event and Stack
                // changed.
                record["Event"] = "NEW_DOCUMENT_NOT_QUEUED";
                record["Stack"] = creation.Stack;
                Write(record, alarm: true);
            }
        });

    public static void BeforeSave(AXSpace space, bool beforeSql) =>
        Safely(() =>
        {
            var reservations = space.GetLoadedObjects().OfType<IBlokovaneCislo>().Where(x => x.BlokovaneCislo is not null).ToList();
            var trace = Spaces.GetOrCreateValue(space);
            // A new attempt starts only when none is pending. For example, a first call that finds
            // two reservations sets Attempt and Pending; a later call with beforeSql in the same
            // attempt keeps them and raises SqlAttempt to 1. With zero reservations Attempt stays
            // null and nothing is logged.
            if (!trace.Pending)
            {
                trace.Attempt = reservations.Count > 0 ? Guid.NewGuid().ToString("N") : null;
                trace.CommitConfirmed = false;
                trace.Pending = reservations.Count > 0;
                trace.SqlAttempt = 0;
                trace.Documents.Clear();
            }
            if (trace.Attempt is null) return;
            if (beforeSql) trace.SqlAttempt++;
            trace.Source = beforeSql ? "SaveBeforeSql" : "SaveBeforeValidation";
            var objectsToCommit = space.GetObjectsToCommit().ToHashSet();
            foreach (var document in reservations)
            {
                // A match needs the same document instance and the same block Oid, so a document
                // whose block was replaced gets a second entry.
                var existing = trace.Documents.FirstOrDefault(x => ReferenceEquals(x.Document, document) && x.BlockOid == document.BlokovaneCislo!.Oid);
                if (existing is null)
                {
                    existing = new DocumentTrace { Document = document, Block = document.BlokovaneCislo!, BlockOid = document.BlokovaneCislo!.Oid };
                    trace.Documents.Add(existing);
                }
                // The or-assignment keeps WasNew true after the document stops being new later in
                // the attempt.
                existing.WasNew |= document.IsNew;
                var record = Record(beforeSql ? "SAVE_BEFORE_SQL" : "SAVE_BEFORE_VALIDATION", space, existing.Block, existing.Document);
                // A document that is not an IAXObject becomes null here and counts as not queued.
                record["InCommit"] = objectsToCommit.Contains(existing.Document as IAXObject);
                record["WasNewBeforeSave"] = existing.WasNew;
                Write(record);
            }
        });

    public static void CommitHook(AXSpace space, IEnumerable<IAXObject> allObjects) =>
        Safely(() =>
        {
            // Source is set even when no attempt is pending, because GetOrCreateValue creates the
            // trace.
            Spaces.GetOrCreateValue(space).Source = "CommitHook";
            var commitObjects = allObjects.ToHashSet();
            foreach (var document in space.GetLoadedObjects().OfType<IBlokovaneCislo>().Where(x => x.BlokovaneCislo is not null))
            {
                bool inCommit = commitObjects.Contains(document as IAXObject);
                var record = Record("SAVE_COMMIT_HOOK", space, document.BlokovaneCislo, document);
                record["InCommit"] = inCommit;
                Write(record);

                // An alarm is raised only for a block still in state Nove whose document is loaded
                // but missing from the committed objects.
                if (!inCommit && document.BlokovaneCislo!.StavDokladuBlokace == BlokovaneCisloDokladu.StavBlokaceEnum.Nove)
                {
                    record["Event"] = "RESERVATION_OUTSIDE_COMMIT";
                    record["Stack"] = new StackTrace(1, true).ToString();
                    Write(record, alarm: true);
                }
            }
        });

    public static void Committed(AXSpace space) =>
        Safely(() =>
        {
            // Logs at most once per attempt, and only while an attempt with reservations is
            // pending.
            if (!Spaces.TryGetValue(space, out var trace) || trace.Attempt is null ||
                !trace.Pending || trace.CommitConfirmed)
                return;

            trace.CommitConfirmed = true;
            Write(Record("COMMIT_CONFIRMED", space));
        });

    /// <summary>
    /// Returns a copy of the final record so the caller can pass it to CallbackFailed. It returns
    /// null when diagnostics are off, no attempt is pending, or an error occurs before the copy.
    /// </summary>
    public static Dictionary<string, object?>? SaveResult(AXSpace space, bool success)
    {
        Dictionary<string, object?>? callbackContext = null;
        Safely(() =>
        {
            if (!Spaces.TryGetValue(space, out var trace) || trace.Attempt is null) return;
            // Odpoví jen skutečnému konci aktuálně sledovaného pokusu.
            if (!trace.Pending) return;
            // Committed runs first while Pending is still true, so a successful save is recorded
            // with CommitConfirmed set.
            if (success) Committed(space);
            var record = Record(success ? "SAVE_SUCCEEDED" : "SAVE_FAILED", space);
            record["CommitConfirmed"] = trace.CommitConfirmed;
            record["Error"] = space.Exception?.ToString();
            Write(record, alarm: !success);
            callbackContext = new Dictionary<string, object?>(record);
            // Clearing Pending ends the attempt: the next BeforeSave opens a new one, and further
            // SaveResult calls return null.
            trace.Pending = false;

            // The check runs only for a failed save without a confirmed commit. It uses a new
            // Session on the same data layer, so it reads the database apart from the space's own
            // session.
            if (!success && !trace.CommitConfirmed)
            {
                using var verify = new Session(space.Session.DataLayer);
                foreach (var tracked in trace.Documents.Where(x => x.WasNew))
                {
                    var dataObject = (AXDataObject)tracked.Document;
                    var result = Record("STATE_AFTER_FAILED_SAVE", space, null, tracked.Document);
                    result["BlockOid"] = tracked.BlockOid;
                    result["WasNewBeforeSave"] = true;
                    bool documentExists;
                    bool blockExists;
                    try
                    {
                        // Count() under a key-equality criterion; a result above zero means the
                        // row exists.
                        documentExists = Convert.ToInt32(verify.Evaluate(dataObject.ClassInfo.ClassType, CriteriaOperator.Parse("Count()"),
                            new BinaryOperator(dataObject.ClassInfo.KeyProperty.Name, dataObject.Key))) > 0;
                        blockExists = Convert.ToInt32(verify.Evaluate(tracked.Block.ClassInfo.ClassType, CriteriaOperator.Parse("Count()"),
                            new BinaryOperator(tracked.Block.ClassInfo.KeyProperty.Name, tracked.BlockOid))) > 0;
                    }
                    catch (Exception error)
                    {
                        // A failed check is logged as an alarm and that document is skipped.
                        result["Event"] = "STATE_PROBE_FAILED";
                        result["Error"] = error.ToString();
                        Write(result, alarm: true);
                        continue;
                    }
                    result["DocumentExistsInDatabase"] = documentExists;
                    result["ReservationExistsInDatabase"] = blockExists;
                    Write(result);
                    if (documentExists)
                    {
                        // The document row exists although the save failed and its commit was
                        // never confirmed.
                        result["Event"] = "DOCUMENT_PERSISTED_AFTER_ERROR";
                        Write(result, alarm: true);
                    }
                    else if (!tracked.Document.IsNew)
                    {
                        // Doklad v databázi není, a přesto už není označen jako nový: právě takový rozpor se hledá.
                        result["Event"] = "ROLLBACK_STATE_MISMATCH";
                        result["Stack"] = new StackTrace(1, true).ToString();
                        Write(result, alarm: true);
                    }
                }
            }
        });
        return callbackContext;
    }

    public static void CallbackFailed(Dictionary<string, object?>? context, Exception error) =>
        Safely(() =>
        {
            if (context is null) return;
            // Copies the context and replaces only Event, timestamp and Error. Nothing is logged
            // when the context is null.
            Write(new Dictionary<string, object?>(context)
            {
                ["Event"] = "SAVE_CALLBACK_FAILED",
                ["TimestampUtc"] = DateTime.UtcNow,
                ["Error"] = error.ToString()
            }, alarm: true);
        });

    public static void Control(AXSpace space, string operation) =>
        Safely(() =>
        {
            var reservations = space.GetLoadedObjects().OfType<IBlokovaneCislo>().Where(x => x.BlokovaneCislo is not null).ToList();
            // A space without reservations and without a trace is ignored. Otherwise one event per
            // reservation is written, named by the upper-cased operation, so "Abc" gives "ABC".
            if (reservations.Count == 0 && !Spaces.TryGetValue(space, out _)) return;
            Spaces.GetOrCreateValue(space).Source = operation;
            foreach (var document in reservations)
                Write(Record(operation.ToUpperInvariant(), space, document.BlokovaneCislo, document));
        });

    public static void Release(BlokovaneCisloDokladu block, bool inTransaction, string stage, Exception? error = null) =>
        Safely(() =>
        {
            var trace = Releases.GetOrCreateValue(block);
            Dictionary<string, object?> record;
            // A fresh record is built on BEGIN or when no snapshot exists. Later stages copy the
            // snapshot, so they show the block as it was before the release and refresh only the
            // event, timestamp, state, argument and error.
            if (stage == "BEGIN" || trace.Before is null)
            {
                record = Record("RELEASE_" + stage, block: block);
                // A new document outside a transaction gives ReturnHole, any call inside a
                // transaction gives Delete, and everything else gives StrongDelete.
                record["Operation"] = block.ObjektBlokace?.IsNew == true && !inTransaction
                    ? "ReturnHole" : inTransaction ? "Delete" : "StrongDelete";
                trace.Before = new Dictionary<string, object?>(record);
            }
            else
            {
                record = new Dictionary<string, object?>(trace.Before);
            }
            record["Event"] = "RELEASE_" + stage;
            record["TimestampUtc"] = DateTime.UtcNow;
            // Reading the state after the operation may throw; the field is then left out of the
            // record.
            try { record["BlockStateAfterOperation"] = block.StavDokladuBlokace.ToString(); } catch { }
            record["InTransactionArgument"] = inTransaction;
            record["Error"] = error?.ToString();
            // The stack is captured only on BEGIN or on error, to keep the other stages short.
            if (stage == "BEGIN" || error is not null) record["Stack"] = new StackTrace(1, true).ToString();
            Write(record, alarm: error is not null);
        });

    public static void BlockChanged(BlokovaneCisloDokladu block, string property, object? oldValue, object? newValue) =>
        Safely(() =>
        {
            var record = Record("BLOCK_VALUE_CHANGED", block: block);
            record["Property"] = property;
            // Values are stored as their ToString text, so the JSON does not depend on their
            // types.
            record["OldValue"] = oldValue?.ToString();
            record["NewValue"] = newValue?.ToString();
            record["Stack"] = new StackTrace(1, true).ToString();
            Write(record);
        });

    public static void Deleting(BlokovaneCisloDokladu block) =>
        Safely(() =>
        {
            var record = Record("BLOCK_DELETE_REQUESTED", block: block);
            record["Stack"] = new StackTrace(1, true).ToString();
            Write(record);
        });

    public static void LinkReset(IBlokovaneCislo document) =>
        Safely(() =>
        {
            var block = document.BlokovaneCislo;
            if (block is null) return;
            Dictionary<string, object?> record;
            try
            {
                record = Record("BLOCK_LINK_RESET", block: block, document: document);
            }
            catch
            {
                // When building a fresh record throws, the release snapshot is used instead.
                // Without a snapshot the event is not logged.
                if (!Releases.TryGetValue(block, out var trace) || trace.Before is null) return;
                record = new Dictionary<string, object?>(trace.Before);
                record["Event"] = "BLOCK_LINK_RESET";
                record["TimestampUtc"] = DateTime.UtcNow;
                record["UsedReleaseSnapshot"] = true;
            }
            Write(record);
        });
}
