/*
 * Builds short Czech detail texts that are appended to database errors raised while a
 * DatovyProstor saves or deletes objects. Each builder takes the innermost exception message and
 * cuts the table, column, duplicate key or truncated value out of it using fixed English marker
 * texts. It then lists matching objects taken from the pending saves or deletes of the same
 * DatovyProstor. For a failed delete it may also query the session for rows that still reference
 * the deleted objects. The file also declares DatovyProstor<T>, which passes typeof(T) to the base
 * class, and two small helper types.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices.ComTypes;
using System.ServiceModel;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pairs an integer oid with a decimal amount; being a struct, each assignment copies both
    /// values.
    /// </summary>
    public struct CastkyCacheItem
    {
        public int oid { get; set; }
        public decimal castkauhrazeno { get; set; }
    }


    /// <summary>
    /// Binds the base DatovyProstor to the data type T, so every constructor passes typeof(T) as
    /// the first base argument.
    /// </summary>
    public class DatovyProstor<T> : DatovyProstor
    {

        #region Constructors

        public DatovyProstor(String logika)
            : base(typeof(T), logika)
        {
        }

        /// <summary>
        /// Expects the schema to exist already (AutoCreateOption.SchemaAlreadyExists) and takes no
        /// logika argument.
        /// </summary>
        public DatovyProstor(bool pouzitPoolProDatovyTyp)
            : base(typeof(T), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists)
        {
            // Without the flag, ConnectionPool keeps whatever value the base constructor gave it.
            if (pouzitPoolProDatovyTyp)
            {
                ConnectionPool = typeof(T).GetLocalName();
            }
        }

        /// <summary>
        /// Both parameters are optional; cachovatData true selects CacheModeEnum.Cached and false
        /// selects NotCached.
        /// </summary>
        public DatovyProstor(string logika = null, bool cachovatData = true)
            : base(typeof(T), logika, cachovatData ? CacheModeEnum.Cached : CacheModeEnum.NotCached)
        {

        }

        #endregion

    }



    public class UserCache
    {

    }

    /// <summary>
    /// All members are static and hold no state; every public builder returns an empty string
    /// instead of throwing.
    /// </summary>
    internal static class DatovyProstorExceptionParser
    {
        /// <summary>
        /// Caps how many descriptions are listed and how many referencing rows are loaded from the
        /// database.
        /// </summary>
        private const int MaxVypsanychObjektu = 10;

        /// <summary>
        /// Reads GetObjectsToSave, so the candidates listed are whatever is pending for save at the
        /// moment of the call.
        /// </summary>
        public static string BuildDuplicateObjectDetails(DatovyProstor datovyProstor, Exception ex)
        {
            try
            {
                string zprava = GetInnermostMessage(ex);
                string nazevTabulky = ExtractTableName(zprava);
                // For a message ending "The duplicate key value is (7, abc)." this yields "7,
                // abc".
                string duplicitniKlic = ExtractTextBetween(zprava, "The duplicate key value is (", ").");
                // When no table name could be parsed, every non-null pending object becomes a
                // candidate.
                List<IAXObject> kandidati = FindObjectsByTableName(datovyProstor, datovyProstor.GetObjectsToSave().OfType<IAXObject>(), nazevTabulky).ToList();

                StringBuilder sb = new();
                if (!string.IsNullOrWhiteSpace(nazevTabulky) || !string.IsNullOrWhiteSpace(duplicitniKlic) || kandidati.Any())
                {
                    // The leading space lets the caller append the result straight after its own
                    // message.
                    sb.Append(" ");
                    if (!string.IsNullOrWhiteSpace(nazevTabulky))
                    {
                        sb.Append($"Tabulka: {nazevTabulky}. ");
                    }
                    if (!string.IsNullOrWhiteSpace(duplicitniKlic))
                    {
                        sb.Append($"Duplicitní klíč: {duplicitniKlic}. ");
                    }
                    if (kandidati.Any())
                    {
                        sb.Append($"Kandidátní objekty: {SpojOmezene(kandidati.Select(FormatObjectDescription), kandidati.Count)}.");
                    }
                }

                // TrimEnd drops the space left after the last ". " fragment; with nothing found
                // the result is empty.
                return sb.ToString().TrimEnd();
            }
            catch
            {
                // Any failure while parsing or reflecting yields an empty suffix, so the caller's
                // message is left unchanged.
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the save variant, candidates are all pending deletes, not filtered by the parsed
        /// table, because the table in the message is the referencing one.
        /// </summary>
        public static string BuildDeleteObjectDetails(DatovyProstor datovyProstor, Exception ex)
        {
            try
            {
                string zprava = GetInnermostMessage(ex);
                string nazevTabulky = ExtractTableName(zprava);
                string nazevSloupce = ExtractTextBetween(zprava, "column '", "'");
                List<IAXObject> kandidati = datovyProstor.GetObjectsToDelete().OfType<IAXObject>().ToList();

                StringBuilder sb = new();
                if (!string.IsNullOrWhiteSpace(nazevTabulky) || !string.IsNullOrWhiteSpace(nazevSloupce) || kandidati.Any())
                {
                    sb.Append(" ");
                    if (!string.IsNullOrWhiteSpace(nazevTabulky))
                    {
                        sb.Append($"Vazba vede do tabulky: {nazevTabulky}. ");
                    }
                    if (!string.IsNullOrWhiteSpace(nazevSloupce))
                    {
                        sb.Append($"Sloupec: {nazevSloupce}. ");
                    }
                    if (kandidati.Any())
                    {
                        sb.Append($"Mazané objekty: {SpojOmezene(kandidati.Select(FormatObjectDescription), kandidati.Count)}. ");
                    }
                    // The database lookup runs only when table, column and deleted objects are all
                    // known, since the query needs each of them.
                    if (!string.IsNullOrWhiteSpace(nazevTabulky) && !string.IsNullOrWhiteSpace(nazevSloupce) && kandidati.Any())
                    {
                        List<object> referencujici = FindReferencingObjects(datovyProstor, nazevTabulky, nazevSloupce, kandidati);
                        if (referencujici.Any())
                        {
                            // referencujici holds at most MaxVypsanychObjektu items because of
                            // TopReturnedObjects, so the "a dalších" suffix does not appear here.
                            sb.Append($"Odkazující záznamy: {SpojOmezene(referencujici.Select(FormatReferencingObject), referencujici.Count)}.");
                        }
                    }
                }

                return sb.ToString().TrimEnd();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps the table and column named in the error back to an XPO class and property, then
        /// loads up to MaxVypsanychObjektu objects whose property value is the Oid of a deleted
        /// object.
        /// </summary>
        private static List<object> FindReferencingObjects(DatovyProstor datovyProstor, string tableName, string columnName, List<IAXObject> deletedObjects)
        {
            Session session = datovyProstor?.Session;
            if (session == null)
            {
                return new List<object>();
            }

            // Nalézt XPClassInfo odpovídající tabulce a sloupci
            XPClassInfo targetClassInfo = null;
            string targetMappingField = null;

            // The first class with a matching table name and a persistent member mapped to the
            // column wins; matching ignores case.
            foreach (XPClassInfo classInfo in session.Dictionary.Classes)
            {
                if (!string.Equals(classInfo.TableName, tableName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                foreach (XPMemberInfo memberInfo in classInfo.Members)
                {
                    if (!memberInfo.IsPersistent)
                    {
                        continue;
                    }

                    if (string.Equals(memberInfo.MappingField, columnName, StringComparison.OrdinalIgnoreCase))
                    {
                        targetClassInfo = classInfo;
                        // The member Name, not the column name, is kept because the criteria below
                        // refer to properties.
                        targetMappingField = memberInfo.Name;
                        break;
                    }
                }

                if (targetClassInfo != null)
                {
                    break;
                }
            }

            if (targetClassInfo?.ClassType == null || targetMappingField == null)
            {
                return new List<object>();
            }

            // Získat Oidy mazaných objektů
            List<object> deletedOids = new();
            foreach (IAXObject obj in deletedObjects)
            {
                object oidVal;
                try
                {
                    // Oid is read by reflection, so objects without an Oid property, or with a
                    // null Oid, are left out.
                    oidVal = obj.GetType().GetProperty("Oid")?.GetValue(obj);
                }
                catch
                {
                    continue;
                }

                if (oidVal != null)
                {
                    deletedOids.Add(oidVal);
                }
            }

            if (deletedOids.Count == 0)
            {
                return new List<object>();
            }

            // Vyhledat referencující objekty
            List<object> results = new();
            try
            {
                // InOperator matches when the referencing property equals any of the collected Oid
                // values.
                CriteriaOperator criteria = new InOperator(targetMappingField, deletedOids);
                XPCollection collection = new(session, targetClassInfo.ClassType, criteria)
                {
                    TopReturnedObjects = MaxVypsanychObjektu
                };
                // Load runs the query at once, so database errors surface inside this try block.
                collection.Load();

                foreach (object item in collection)
                {
                    results.Add(item);
                }
            }
            catch
            {
            }

            return results;
        }

        /// <summary>
        /// Produces text such as Oid=42 "description", using the ThisString property first and
        /// ToString as a fallback; with neither Oid nor text it returns the type name.
        /// </summary>
        private static string FormatReferencingObject(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            object oid = null;
            try
            {
                oid = obj.GetType().GetProperty("Oid")?.GetValue(obj);
            }
            catch
            {
            }

            string desc = null;
            try
            {
                desc = obj.GetType().GetProperty("ThisString")?.GetValue(obj) as string;
            }
            catch
            {
            }

            if (string.IsNullOrWhiteSpace(desc))
            {
                try
                {
                    desc = obj.ToString();
                }
                catch
                {
                }
            }

            StringBuilder sb = new();
            if (oid != null)
            {
                sb.Append($"Oid={oid}");
            }

            if (!string.IsNullOrWhiteSpace(desc))
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }
                sb.Append($"\"{desc}\"");
            }

            return sb.Length > 0 ? sb.ToString() : obj.GetType().Name;
        }

        /// <summary>
        /// Works like the duplicate-key builder but also extracts the column and the truncated
        /// value.
        /// </summary>
        public static string BuildTruncatedTextDetails(DatovyProstor datovyProstor, Exception ex)
        {
            try
            {
                string zprava = GetInnermostMessage(ex);
                string nazevTabulky = ExtractTableName(zprava);
                string nazevSloupce = ExtractTextBetween(zprava, "column '", "'");
                // The value is cut at the next apostrophe, so a value that itself contains one is
                // shortened at that point.
                string zkracenaHodnota = ExtractTextBetween(zprava, "Truncated value: '", "'");
                List<IAXObject> kandidati = FindObjectsByTableName(datovyProstor, datovyProstor.GetObjectsToSave().OfType<IAXObject>(), nazevTabulky).ToList();

                StringBuilder sb = new();
                if (!string.IsNullOrWhiteSpace(nazevTabulky) || !string.IsNullOrWhiteSpace(nazevSloupce) || !string.IsNullOrWhiteSpace(zkracenaHodnota) || kandidati.Any())
                {
                    sb.Append(" ");
                    if (!string.IsNullOrWhiteSpace(nazevTabulky))
                    {
                        sb.Append($"Tabulka: {nazevTabulky}. ");
                    }
                    if (!string.IsNullOrWhiteSpace(nazevSloupce))
                    {
                        sb.Append($"Sloupec: {nazevSloupce}. ");
                    }
                    if (!string.IsNullOrWhiteSpace(zkracenaHodnota))
                    {
                        sb.Append($"Zkrácená hodnota: {zkracenaHodnota}. ");
                    }
                    if (kandidati.Any())
                    {
                        sb.Append($"Kandidátní objekty: {SpojOmezene(kandidati.Select(FormatObjectDescription), kandidati.Count)}.");
                    }
                }

                return sb.ToString().TrimEnd();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Joins at most MaxVypsanychObjektu descriptions with "; " and reports the rest by count;
        /// 13 candidates give ten descriptions followed by " a dalších 3". Null entries become
        /// empty text in the join.
        /// </summary>
        private static string SpojOmezene(IEnumerable<string> popisy, int celkem)
        {
            List<string> vypsane = popisy.Take(MaxVypsanychObjektu).ToList();
            string vysledek = string.Join("; ", vypsane);
            int zbyle = celkem - vypsane.Count;
            if (zbyle > 0)
            {
                vysledek += $" a dalších {zbyle}";
            }
            return vysledek;
        }


        /// <summary>
        /// Walks the InnerException chain to its end; a null exception yields an empty string.
        /// </summary>
        private static string GetInnermostMessage(Exception ex)
        {
            Exception current = ex;
            while (current?.InnerException != null)
            {
                current = current.InnerException;
            }
            return current?.Message ?? ex?.Message ?? string.Empty;
        }

        /// <summary>
        /// Accepts the schema-qualified forms object "dbo.X" and table "dbo.X" and returns X, or
        /// null when neither marker is present.
        /// </summary>
        private static string ExtractTableName(string message)
        {
            string tableName = ExtractTextBetween(message, "object \"dbo.", "\"");
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = ExtractTextBetween(message, "table \"dbo.", "\"");
            }
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = ExtractTextBetween(message, "object \"dbo.", "\"");
            }
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = ExtractTextBetween(message, "table \"dbo.", "\"");
            }
            return tableName;
        }

        /// <summary>
        /// Returns the text between the first startText and the next endText after it, ignoring
        /// case; returns null if the message or either marker is blank or a marker is not found.
        /// </summary>
        private static string ExtractTextBetween(string message, string startText, string endText)
        {
            if (string.IsNullOrWhiteSpace(message) || string.IsNullOrWhiteSpace(startText) || string.IsNullOrWhiteSpace(endText))
            {
                return null;
            }

            int startIndex = message.IndexOf(startText, StringComparison.OrdinalIgnoreCase);
            if (startIndex < 0)
            {
                return null;
            }

            startIndex += startText.Length;
            // The end marker is searched only after the start marker, so an earlier occurrence
            // does not cut the result.
            int endIndex = message.IndexOf(endText, startIndex, StringComparison.OrdinalIgnoreCase);
            if (endIndex < 0)
            {
                return null;
            }

            // If endText follows startText directly, the result is an empty string rather than
            // null.
            return message[startIndex..endIndex];
        }

        /// <summary>
        /// With a table name, null objects drop out because their table name resolves to null and
        /// never equals the non-empty name.
        /// </summary>
        private static IEnumerable<IAXObject> FindObjectsByTableName(DatovyProstor datovyProstor, IEnumerable<IAXObject> objects, string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return objects.Where(x => x != null);
            }

            return objects.Where(x => string.Equals(GetTableName(datovyProstor, x?.GetType()), tableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Uses the XPO class metadata of the session; without a session or a type there is no
        /// table name.
        /// </summary>
        private static string GetTableName(DatovyProstor datovyProstor, Type type)
        {
            if (type == null || datovyProstor?.Session == null)
            {
                return null;
            }

            XPClassInfo classInfo = datovyProstor.Session.GetClassInfo(type);
            return classInfo?.TableName;
        }

        /// <summary>
        /// Produces text such as TypeName Oid=42 "text", preferring the DataType name over the
        /// runtime type name; each part is skipped if it cannot be read.
        /// </summary>
        private static string FormatObjectDescription(IAXObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            object oid = null;
            try
            {
                oid = obj.GetType().GetProperty("Oid")?.GetValue(obj);
            }
            catch
            {
            }
            string description = null;
            try
            {
                description = obj.ToString();
            }
            catch
            {
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(obj.DataType?.Name ?? obj.GetType().Name);
            if (oid != null)
            {
                sb.Append($" Oid={oid}");
            }
            if (!string.IsNullOrWhiteSpace(description))
            {
                sb.Append($" \"{description}\"");
            }

            return sb.ToString();
        }
    }
}
