using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

/// <summary>
/// The framework's helpers that need no user interface: member paths ("Adresa.Obec"), type names and keys,
/// attributes, criteria as predicates, XML streams and the rules and rights of a data type. Written from its
/// callers (static calls and extension calls).
/// </summary>
public static class AXExtensionsCore
{
    #region Member paths

    /// <summary>"A.B.C" gives "A".</summary>
    public static string GetFirstPathMember(this string path)
    {
        if (path == null) return null;
        int dot = path.IndexOf('.');
        return dot < 0 ? path : path.Substring(0, dot);
    }

    /// <summary>"A.B.C" gives "B.C"; a path of one member gives null.</summary>
    public static string RemoveFirstPathMember(this string path)
    {
        if (path == null) return null;
        int dot = path.IndexOf('.');
        return dot < 0 ? null : path.Substring(dot + 1);
    }

    /// <summary>"A.B.C" gives "A.B"; a path of one member gives null.</summary>
    public static string RemoveLastPathMember(this string path)
    {
        if (path == null) return null;
        int dot = path.LastIndexOf('.');
        return dot < 0 ? null : path.Substring(0, dot);
    }

    /// <summary>"A.B.C" gives "C"; a path of one member gives itself.</summary>
    public static string GetLastPathMember(this string path)
    {
        if (path == null) return null;
        return path.Substring(path.LastIndexOf('.') + 1);
    }

    /// <summary>Whether the object's class (its XPO class info, a view's columns, or its .NET type) has the member path.</summary>
    public static bool ContainsProperty(this object obj, string path)
    {
        if (obj == null || string.IsNullOrEmpty(path)) return false;
        if (obj is ViewRecord record)
            return record.View.Properties.Cast<ViewProperty>().Any(p => p.Name == path);

        XPClassInfo classInfo = (obj as PersistentBase)?.ClassInfo;
        if (classInfo != null)
        {
            foreach (var name in path.Split('.'))
            {
                var member = classInfo?.FindMember(name);
                if (member == null) return false;
                classInfo = member.ReferenceType ?? member.CollectionElementType;
            }
            return true;
        }

        Type type = obj.GetType();
        foreach (var name in path.Split('.'))
        {
            var property = type?.GetProperty(name);
            if (property == null) return false;
            type = property.PropertyType;
        }
        return true;
    }

    /// <summary>The key of a view's row: the value of the view class's key column.</summary>
    public static object GetKey(this ViewRecord record)
    {
        var key = record.View.ObjectClassInfo.KeyProperty;
        return key == null ? null : record[key.Name];
    }

    /// <summary>A view record's value of the named property as T (T's default when it has none).</summary>
    public static T GetValue<T>(this ViewRecord record, string propertyName)
    {
        object value = record[propertyName];
        if (value == null || value is DBNull) return default;
        if (value is T typed) return typed;
        Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)(type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
    }

    #endregion

    #region Types and attributes

    /// <summary>The type's name as tasks, metadata and rules are known by (its name without namespace).</summary>
    public static string GetLocalName(this Type type)
    {
        return type?.Name;
    }

    /// <summary>The key a type is registered under in the proxy's collections.</summary>
    public static string GetKeyName(Type type)
    {
        return type?.FullName;
    }

    public static Type ToBaseTypeIfNullable(this Type type)
    {
        return type == null ? null : Nullable.GetUnderlyingType(type) ?? type;
    }

    public static bool IsNumeric(this Type type)
    {
        switch (Type.GetTypeCode(type.ToBaseTypeIfNullable()))
        {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return type != null && !type.ToBaseTypeIfNullable().IsEnum;
            default:
                return false;
        }
    }

    /// <summary>Whole-number types (and their nullable forms).</summary>
    public static bool IsNumericNotDecimal(this Type type)
    {
        var t = type.ToBaseTypeIfNullable();
        return t.IsNumeric() && t != typeof(decimal) && t != typeof(double) && t != typeof(float);
    }

    /// <summary>The element type of a collection type (XPCollection&lt;T&gt;, IList&lt;T&gt;, an array); null for other types.</summary>
    public static Type GetCollectionType(this Type type)
    {
        if (type == null || type == typeof(string)) return null;
        if (type.IsArray) return type.GetElementType();
        for (var t = type; t != null; t = t.BaseType)
            if (t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t))
                return t.GetGenericArguments()[0];
        return type.GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            ?.GetGenericArguments()[0];
    }

    public static T GetCustomAttribute<T>(this MemberInfo member) where T : Attribute
    {
        return member == null ? null : (T)Attribute.GetCustomAttribute(member, typeof(T), true);
    }

    /// <summary>Whether the assembly is a user's own library (it carries <see cref="UserAssemblyAttribute"/>).</summary>
    public static bool IsUserAssembly(this Assembly assembly)
    {
        return assembly?.GetCustomAttributes(typeof(UserAssemblyAttribute), false).Length > 0;
    }

    public static PropertyInfo GetPropertyInfo<T, R>(this Expression<Func<T, R>> selector)
    {
        Expression body = selector.Body;
        if (body is UnaryExpression unary) body = unary.Operand;
        return (body as MemberExpression)?.Member as PropertyInfo;
    }

    #endregion

    #region Values

    public static D Find<K, D>(this IDictionary<K, D> dictionary, K key)
    {
        return key != null && dictionary.TryGetValue(key, out var value) ? value : default;
    }

    public static bool IsAnyOf(this string value, params string[] values)
    {
        return values.Contains(value);
    }

    /// <summary>The text with its first letter upper-cased.</summary>
    public static string ToFirstUpper(this string text)
    {
        return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
    }

    /// <summary>The text with its first letter lower-cased.</summary>
    public static string ToFirstLower(this string text)
    {
        return string.IsNullOrEmpty(text) ? text : char.ToLower(text[0]) + text.Substring(1);
    }

    /// <summary>The text from <paramref name="startIndex"/> on; empty when the text is shorter.</summary>
    public static string SubstringEx(this string text, int startIndex)
    {
        return text == null || text.Length <= startIndex ? string.Empty : text.Substring(startIndex);
    }

    /// <summary>Whether the type is one of the types given.</summary>
    public static bool IsOneofTypes(this Type type, params Type[] types)
    {
        return types != null && types.Contains(type);
    }

    /// <summary>
    /// The version as one number that sorts like the version: 16 bits for each of major, minor, build and
    /// revision (a missing part counts as 0).
    /// </summary>
    public static ulong ToInt(this Version version)
    {
        if (version == null) return 0;
        ulong Cast(int part) => part < 0 ? 0UL : (ulong)(part & 0xFFFF);
        return Cast(version.Major) << 48 | Cast(version.Minor) << 32 | Cast(version.Build) << 16 | Cast(version.Revision);
    }

    /// <summary>Runs the action on the object and gives the object back, so a new object can be set up in one expression.</summary>
    public static T Then<T>(this T obj, Action<T> action)
    {
        action(obj);
        return obj;
    }

    /// <summary>Logs the exception through the supervisor (with the severity given, else high).</summary>
    public static void LogException(this Exception ex, LogSeverityEnum severity = LogSeverityEnum.High)
    {
        SupervisorCore.LogException(ex, severity);
    }

    /// <summary>
    /// The enum value named by the text (case ignored; "Control, S" combines flags; a shortcut "CTRL+E" is CtrlE); the
    /// default value for an empty text. A shortcut text names keys ("CTRL+E", "CtrlE", "Delete"): as Keys or as a Shortcut
    /// (whose values are the Keys') it gives their Keys value, Control | E, Delete.
    /// </summary>
    public static T ToEnum<T>(this string text) where T : struct
    {
        if (string.IsNullOrWhiteSpace(text))
            return default;
        string nazev = text.Trim().Replace("+", "");
        if ((typeof(T) != typeof(System.Windows.Forms.Keys) && typeof(T) != typeof(System.Windows.Forms.Shortcut)) || Enum.TryParse(nazev, true, out T _))
            return (T)Enum.Parse(typeof(T), nazev, true);
        var klavesy = System.Text.RegularExpressions.Regex.Match(text.Trim(), @"^(?:(ctrl|shift|alt)\+?)*(.+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        var nazvy = klavesy.Groups[1].Captures.Cast<System.Text.RegularExpressions.Capture>()
            .Select(c => c.Value.Equals("ctrl", StringComparison.OrdinalIgnoreCase) ? "Control" : c.Value).Concat(new[] { klavesy.Groups[2].Value });
        return (T)Enum.ToObject(typeof(T), Enum.Parse(typeof(System.Windows.Forms.Keys), string.Join(", ", nazvy), true));
    }

    /// <summary>An identifier split into words: "NovyDoklad2" gives "Novy Doklad 2", "Datum_splatnosti" gives "Datum splatnosti".</summary>
    public static string DivideIntoWords(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        var sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '_')
            {
                sb.Append(' ');
                continue;
            }
            if (i > 0 && sb.Length > 0 && sb[sb.Length - 1] != ' ')
            {
                char p = text[i - 1];
                bool wordStart = char.IsUpper(c) && (char.IsLower(p) || char.IsDigit(p) || (i + 1 < text.Length && char.IsUpper(p) && char.IsLower(text[i + 1])));
                bool numberStart = char.IsDigit(c) && char.IsLetter(p);
                if (wordStart || numberStart)
                    sb.Append(' ');
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// A time span as text: for editing "h:mm" in whole hours ("-26:05"), which ToTimeSpan reads back;
    /// otherwise in words, "1 d 2 h 5 min" (zero parts left out, "0 min" for none).
    /// </summary>
    public static string ToLongString(this TimeSpan value, bool forEditing = false)
    {
        string sign = value < TimeSpan.Zero ? "-" : "";
        TimeSpan t = value.Duration();
        if (forEditing)
            return sign + (long)t.TotalHours + ":" + t.Minutes.ToString("00");
        var parts = new List<string>();
        if (t.Days != 0) parts.Add(t.Days + " d");
        if (t.Hours != 0) parts.Add(t.Hours + " h");
        if (t.Minutes != 0 || parts.Count == 0) parts.Add(t.Minutes + " min");
        return sign + string.Join(" ", parts);
    }

    /// <summary>
    /// Reads a time span written as "h:mm" (hours may exceed 24), as a number of hours ("1,5"), or in
    /// words as ToLongString writes it ("1 d 2 h 5 min"); an empty text is zero.
    /// </summary>
    public static TimeSpan ToTimeSpan(this string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return TimeSpan.Zero;
        string t = text.Trim();
        bool negative = t.StartsWith("-");
        if (negative)
            t = t.Substring(1).Trim();
        TimeSpan result;
        int colon = t.IndexOf(':');
        if (colon >= 0)
        {
            result = TimeSpan.FromHours(int.Parse(t.Substring(0, colon), CultureInfo.InvariantCulture))
                + TimeSpan.FromMinutes(int.Parse(t.Substring(colon + 1), CultureInfo.InvariantCulture));
        }
        else if (double.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double hours))
        {
            result = TimeSpan.FromHours(hours);
        }
        else
        {
            result = TimeSpan.Zero;
            string[] words = t.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < words.Length; i += 2)
            {
                double n = double.Parse(words[i].Replace(',', '.'), CultureInfo.InvariantCulture);
                switch (words[i + 1])
                {
                    case "d": result += TimeSpan.FromDays(n); break;
                    case "h": result += TimeSpan.FromHours(n); break;
                    case "min": result += TimeSpan.FromMinutes(n); break;
                    default: throw new FormatException("Neznámá jednotka času: " + words[i + 1]);
                }
            }
        }
        return negative ? result.Negate() : result;
    }

    /// <summary>The text without diacritics ("Žluťoučký kůň" gives "Zlutoucky kun").</summary>
    public static string RemoveDiacritics(this string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var sb = new StringBuilder(text.Length);
        foreach (char c in text.Normalize(NormalizationForm.FormD))
        {
            if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                sb.Append(c);
        }
        return sb.ToString().Normalize(NormalizationForm.FormC);
    }

    /// <summary>The text in the user's language (see <see cref="SupervisorCore.Translate"/>).</summary>
    public static string Translate(this string text, string context = null)
    {
        return SupervisorCore.Translate(text, context);
    }

    /// <summary>The name a task, class or variant goes by now (see <see cref="SupervisorCore.GetNewName"/>).</summary>
    public static string GetNewName(this string name)
    {
        return SupervisorCore.GetNewName(name);
    }

    /// <summary>Whether the text is one e-mail address.</summary>
    public static bool IsValidEmailAddress(this string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return false;
        try
        {
            return new System.Net.Mail.MailAddress(text).Address == text;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// The text as a value of T, read in the invariant culture with either '.' or ',' as the decimal
    /// point ("12,5" and "12.5" give 12.5); empty text gives the default of T.
    /// </summary>
    public static T GetValue<T>(this string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return default;
        var cil = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        var hodnota = text.Trim();
        if (cil == typeof(decimal) || cil == typeof(double) || cil == typeof(float))
            hodnota = hodnota.Replace(" ", "").Replace(',', '.');
        return (T)Convert.ChangeType(hodnota, cil, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The first <paramref name="length"/> characters of the text (the whole text when shorter).</summary>
    public static string Trim(this string text, int length)
    {
        return text == null || text.Length <= length ? text : text.Substring(0, length);
    }

    /// <summary>The exception's type, message and stack with all its inner exceptions.</summary>
    public static string ToStringAdv(this Exception ex)
    {
        var sb = new StringBuilder();
        for (var e = ex; e != null; e = e.InnerException)
        {
            if (sb.Length > 0) sb.AppendLine("---> ");
            sb.AppendLine($"{e.GetType().FullName}: {e.Message}");
            if (e.StackTrace != null) sb.AppendLine(e.StackTrace);
        }
        return sb.ToString();
    }

    public static Stream ToStream(this XElement element)
    {
        var stream = new MemoryStream();
        element.Save(stream);
        stream.Position = 0;
        return stream;
    }

    public static XElement ToXml(this Stream stream)
    {
        stream.Position = 0;
        return XElement.Load(stream);
    }

    /// <summary>Every key of both sequences once, with the item of each side that has it (else the default).</summary>
    public static IEnumerable<R> FullOuterJoin<A, B, K, R>(this IEnumerable<A> a, IEnumerable<B> b, Func<A, K> selectKeyA, Func<B, K> selectKeyB,
        Func<A, B, K, R> projection, A defaultA = default, B defaultB = default)
    {
        var aLookup = a.ToLookup(selectKeyA);
        var bLookup = b.ToLookup(selectKeyB);
        var keys = new HashSet<K>(aLookup.Select(x => x.Key));
        keys.UnionWith(bLookup.Select(x => x.Key));
        return from key in keys
               from xa in aLookup[key].DefaultIfEmpty(defaultA)
               from xb in bLookup[key].DefaultIfEmpty(defaultB)
               select projection(xa, xb, key);
    }

    /// <summary>As above, the item of the missing side made from the key.</summary>
    public static IEnumerable<R> FullOuterJoin<A, B, K, R>(this IEnumerable<A> a, IEnumerable<B> b, Func<A, K> selectKeyA, Func<B, K> selectKeyB,
        Func<A, B, K, R> projection, Func<K, A> defaultA, Func<K, B> defaultB)
    {
        var aLookup = a.ToLookup(selectKeyA);
        var bLookup = b.ToLookup(selectKeyB);
        var keys = new HashSet<K>(aLookup.Select(x => x.Key));
        keys.UnionWith(bLookup.Select(x => x.Key));
        return from key in keys
               from xa in aLookup[key].DefaultIfEmpty(defaultA(key))
               from xb in bLookup[key].DefaultIfEmpty(defaultB(key))
               select projection(xa, xb, key);
    }

    /// <summary>The items as an array of T, each converted to T.</summary>
    public static T[] ToArray<T>(IEnumerable items)
    {
        return items?.Cast<object>().Select(x => x is T t ? t : (T)Convert.ChangeType(x, typeof(T))).ToArray() ?? Array.Empty<T>();
    }

    /// <summary>A size in pixels at 96 DPI scaled to the given DPI (rounded, or cut down).</summary>
    public static int ToDpiIndependent(this int value, int dpi, bool round = true)
    {
        double scaled = value * dpi / 96.0;
        return round ? (int)Math.Round(scaled) : (int)scaled;
    }

    /// <summary>A rectangle in pixels at 96 DPI scaled to the given DPI.</summary>
    public static Rectangle ToDpiIndependent(this Rectangle value, int dpi)
    {
        return new Rectangle(value.X.ToDpiIndependent(dpi), value.Y.ToDpiIndependent(dpi), value.Width.ToDpiIndependent(dpi), value.Height.ToDpiIndependent(dpi));
    }

    public static Size ToDpiIndependent(this Size value, int dpi)
    {
        return new Size(value.Width.ToDpiIndependent(dpi), value.Height.ToDpiIndependent(dpi));
    }

    /// <summary>The size scaled by the factor (rounded).</summary>
    public static Size MultiplyBy(this Size value, double factor)
    {
        return new Size((int)Math.Round(value.Width * factor), (int)Math.Round(value.Height * factor));
    }

    public static DevExpress.Utils.DefaultBoolean ToDefaultBoolean(this bool value)
    {
        return value ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
    }

    /// <summary>A square of the color, <paramref name="size"/> pixels wide.</summary>
    public static Image GetColorImage(Color color, int size)
    {
        var bitmap = new Bitmap(size, size);
        using (var g = System.Drawing.Graphics.FromImage(bitmap))
        using (var brush = new SolidBrush(color))
            g.FillRectangle(brush, 0, 0, size, size);
        return bitmap;
    }

    /// <summary>The whole content of the stream.</summary>
    public static byte[] ToByteArray(this Stream stream)
    {
        if (stream is MemoryStream memory) return memory.ToArray();
        using (var output = new MemoryStream())
        {
            if (stream.CanSeek) stream.Position = 0;
            stream.CopyTo(output);
            return output.ToArray();
        }
    }

    /// <summary>Writes the whole content of the stream to the file (an existing file is overwritten).</summary>
    public static void SaveToFile(this Stream stream, string path)
    {
        if (stream.CanSeek) stream.Position = 0;
        using (var file = File.Create(path))
            stream.CopyTo(file);
    }

    /// <summary>The stream's content, gzip-compressed.</summary>
    public static byte[] Compress(this Stream input)
    {
        using (var output = new MemoryStream())
        {
            using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                input.CopyTo(gzip);
            return output.ToArray();
        }
    }

    /// <summary>The gzip-compressed bytes as a readable stream of their content.</summary>
    public static Stream Decompress(this byte[] source)
    {
        var output = new MemoryStream();
        using (var gzip = new GZipStream(new MemoryStream(source), CompressionMode.Decompress))
            gzip.CopyTo(output);
        output.Position = 0;
        return output;
    }

    #endregion

    #region Criteria, rules and rights

    /// <summary>
    /// The criteria with every node rewritten by change, inner nodes first (the nodes' operands are
    /// replaced in place); a null criteria stays null.
    /// </summary>
    public static CriteriaOperator Rewrite(this CriteriaOperator criteria, Func<CriteriaOperator, CriteriaOperator> change)
    {
        switch (criteria)
        {
            case null:
                return null;
            case GroupOperator g:
                for (int i = 0; i < g.Operands.Count; i++)
                    g.Operands[i] = g.Operands[i].Rewrite(change);
                break;
            case BinaryOperator b:
                b.LeftOperand = b.LeftOperand.Rewrite(change);
                b.RightOperand = b.RightOperand.Rewrite(change);
                break;
            case UnaryOperator u:
                u.Operand = u.Operand.Rewrite(change);
                break;
            case InOperator inOp:
                inOp.LeftOperand = inOp.LeftOperand.Rewrite(change);
                for (int i = 0; i < inOp.Operands.Count; i++)
                    inOp.Operands[i] = inOp.Operands[i].Rewrite(change);
                break;
            case BetweenOperator between:
                between.TestExpression = between.TestExpression.Rewrite(change);
                between.BeginExpression = between.BeginExpression.Rewrite(change);
                between.EndExpression = between.EndExpression.Rewrite(change);
                break;
            case FunctionOperator f:
                for (int i = 0; i < f.Operands.Count; i++)
                    f.Operands[i] = f.Operands[i].Rewrite(change);
                break;
        }
        return change(criteria);
    }

    /// <summary>
    /// The criteria comparing dates by day only: a comparison of a member with a date ("Datum = 5.3.2024
    /// 14:30") becomes the same comparison with the whole day (from midnight to the next midnight).
    /// </summary>
    public static CriteriaOperator IgnoreTimePart(this CriteriaOperator criteria)
    {
        return criteria.Rewrite(node =>
        {
            if (!(node is BinaryOperator b) || !(b.RightOperand is OperandValue v) || !(v.Value is DateTime d))
                return node;
            DateTime day = d.Date, next = d.Date.AddDays(1);
            CriteriaOperator left = b.LeftOperand;
            switch (b.OperatorType)
            {
                case BinaryOperatorType.Equal:
                    return new BinaryOperator(left, new OperandValue(day), BinaryOperatorType.GreaterOrEqual) & new BinaryOperator(left, new OperandValue(next), BinaryOperatorType.Less);
                case BinaryOperatorType.NotEqual:
                    return new BinaryOperator(left, new OperandValue(day), BinaryOperatorType.Less) | new BinaryOperator(left, new OperandValue(next), BinaryOperatorType.GreaterOrEqual);
                case BinaryOperatorType.Less:
                case BinaryOperatorType.GreaterOrEqual:
                    return new BinaryOperator(left, new OperandValue(day), b.OperatorType);
                case BinaryOperatorType.LessOrEqual:
                    return new BinaryOperator(left, new OperandValue(next), BinaryOperatorType.Less);
                case BinaryOperatorType.Greater:
                    return new BinaryOperator(left, new OperandValue(next), BinaryOperatorType.GreaterOrEqual);
                default:
                    return node;
            }
        });
    }

    /// <summary>The query restricted to the elements that fit the criteria (unchanged when there is none).</summary>
    public static IQueryable<T> AddWherePart<T>(this IQueryable<T> query, CriteriaOperator criteria)
    {
        return DevExpress.Xpo.XPQueryExtensions.AddWherePart(query, criteria);
    }

    /// <summary>The member at the path ("Adresa.Obec") of the class; null when the path names none.</summary>
    public static XPMemberInfo GetMemberInfo(XPClassInfo classInfo, string path)
    {
        XPMemberInfo member = null;
        foreach (var name in (path ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (classInfo == null) return null;
            member = classInfo.FindMember(name);
            if (member == null) return null;
            classInfo = member.ReferenceType ?? member.CollectionElementType;
        }
        return member;
    }

    /// <summary>Whether the text holds every word of the searched text, case and diacritics aside (an empty search always matches).</summary>
    public static bool FullTextContains(this string text, string searched)
    {
        if (string.IsNullOrWhiteSpace(searched)) return true;
        if (text == null) return false;
        var t = text.RemoveDiacritics().ToLowerInvariant();
        return searched.RemoveDiacritics().ToLowerInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries).All(w => t.Contains(w));
    }

    /// <summary>A search of the text in the full-text member (null for an empty text).</summary>
    public static CriteriaOperator GetFulltextCriteria(this string text, string fulltextMember)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;
        return new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty(fulltextMember), new OperandValue(text.Trim()));
    }

    /// <summary>Writes the values straight into the objects that fit the condition and saves them; gives their count.</summary>
    public static int FastUpdate<T>(this Session session, Expression<Func<T, bool>> condition, params (string member, object value)[] values)
    {
        int count = 0;
        foreach (var obj in session.Query<T>().Where(condition).ToList())
        {
            var classInfo = session.GetClassInfo(obj);
            foreach (var (member, value) in values)
                classInfo.GetMember(member).SetValue(obj, value);
            session.Save(obj);
            count++;
        }
        return count;
    }

    /// <summary>The criteria written in the text (a filter); an empty text gives null.</summary>
    public static CriteriaOperator ToCriteria(this string text, AXSpace space = null)
    {
        return string.IsNullOrWhiteSpace(text) ? null : CriteriaOperator.Parse(text);
    }

    /// <summary>The criteria as text, the form <see cref="ToCriteria"/> reads back.</summary>
    public static string Serialize(this CriteriaOperator criteria)
    {
        return ReferenceEquals(criteria, null) ? null : criteria.ToString();
    }

    /// <summary>Shows the exception to the user through the platform (<see cref="SupervisorCore.ShowException"/>).</summary>
    public static void ShowException(this Exception ex, LogSeverityEnum severity = LogSeverityEnum.High, object data = null)
    {
        SupervisorCore.ShowException(ex, severity, data);
    }

    /// <summary>The criteria as a predicate over objects of the class (null without criteria).</summary>
    public static Func<object, bool> CreatePredicate(this CriteriaOperator criteria, Session session, XPClassInfo classInfo, bool caseSensitive = false)
    {
        if (ReferenceEquals(criteria, null)) return null;
        var evaluator = new ExpressionEvaluator(TypeDescriptor.GetProperties(classInfo.ClassType), criteria);
        return obj => evaluator.Fit(obj);
    }

    /// <summary>The criteria as a predicate over objects of T, evaluated against T's class in the session (null without criteria).</summary>
    public static Func<T, bool> CreatePredicate<T>(this CriteriaOperator criteria, Session session, bool caseSensitive = false)
    {
        var predicate = criteria.CreatePredicate(session, session.GetClassInfo(typeof(T)), caseSensitive);
        return predicate == null ? null : (Func<T, bool>)(obj => predicate(obj));
    }

    /// <summary>
    /// The criteria in the form the session's data store evaluates. The store here evaluates the
    /// criteria language itself, so the criteria come back as they are (null stays null).
    /// </summary>
    public static CriteriaOperator ConverSyntax(this CriteriaOperator criteria, Session session)
    {
        return criteria;
    }

    /// <summary>True for a text that has some character other than white space.</summary>
    public static bool IsNotWhiteSpace(this string text)
    {
        return !string.IsNullOrWhiteSpace(text);
    }

    public static AXDataRule GetIAXObjectRules(Type type, AXSpace space)
    {
        return SupervisorCore.Proxy.GetDataRules(type, space);
    }

    public static AXDataRight GetIAXObjectRights(Type type, AXSpace space)
    {
        return SupervisorCore.Proxy.GetRights(type, space);
    }

    #endregion

    /// <summary>Adds the items to the collection in their order.</summary>
    public static void AddRange<T>(this System.Collections.ObjectModel.Collection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
            collection.Add(item);
    }

    /// <summary>Adds the items given one by one, in their order.</summary>
    public static void AddRange<T>(this System.Collections.ObjectModel.Collection<T> collection, params T[] items)
    {
        AddRange(collection, (IEnumerable<T>)items);
    }

    #region Graph values

    /// <summary>Values of a small graph (sparkline) stored as text: invariant numbers separated by ';'.</summary>
    public static string ToGraphString(this IEnumerable<double> values)
    {
        return values == null ? null : string.Join(";", values.Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)));
    }

    /// <summary>The values written by <see cref="ToGraphString"/>; parts that are no number are left out.</summary>
    public static double[] ToGraphValues(this string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return new double[0];
        return text.Split(';').Select(x => double.TryParse(x, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? (double?)v : null)
            .Where(x => x.HasValue).Select(x => x.Value).ToArray();
    }

    #endregion
}
