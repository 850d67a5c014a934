// Stand-in: reads the DevExpress criteria language into a criteria tree.
// Properties [A.B] or A.B (with ^. for the enclosing object), parameters ?, literals ('text', 12,
// 1.5, 1.5m, 2f, 10L, #2024-01-31#, {guid}, True/False, null, ##Enum#Type,Value#), And/Or/Not
// (&&, ||, !), comparisons (= == <> != < <= > >=), Like, Is [Not] Null, [Not] In (...),
// [Not] Between (a, b), arithmetic (+ - * / %), functions Name(...), aggregates over collections
// (Coll[Cond].Sum(X), [Coll].Count(), Coll.Exists()), over a class ([<Type>][Cond].Max(X)) and
// top-level ones (Max(X), Count()).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering.Exceptions;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Turns criteria text into a tree in two passes: Tokenize scans the whole string into a token
    /// list closed by an End token, then recursive descent from ParseExpression walks that list
    /// through pos, binding from loosest to tightest as Or, And, Not, |, &amp;, comparisons, + and
    /// -, * / and %, unary signs, then primaries. Peek clamps to the last token, so lookahead past
    /// the end sees End; each '?' read in ParsePrimary or ParseInList takes the next parameter
    /// through one shared counter; leftover tokens make Parse throw CriteriaParserException, and
    /// null or blank text gives null.
    /// </summary>
    internal sealed class CriteriaParser
    {
        enum Kind { End, Ident, Property, Join, Number, String, Date, Guid, UserValue, Param, Symbol }

        sealed class Token
        {
            public Kind Kind;
            public string Text;
            public object Value;
            public int Position;
            public override string ToString() { return Kind + " '" + Text + "'"; }
        }

        static readonly string[] Symbols = { "==", "!=", "<>", "<=", ">=", "&&", "||", "=", "<", ">", "!", "+", "-", "*", "/", "%", "(", ")", ",", ".", "[", "]", "^", "~", "&", "|" };

        readonly string text;
        readonly object[] parameters;
        readonly List<Token> tokens = new List<Token>();
        int pos;
        int parameterIndex;

        CriteriaParser(string text, object[] parameters)
        {
            this.text = text;
            this.parameters = parameters ?? new object[0];
        }

        internal static CriteriaOperator Parse(string text, object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var parser = new CriteriaParser(text, parameters);
            parser.Tokenize();
            var result = parser.ParseExpression();
            if (parser.Current.Kind != Kind.End)
                throw parser.Error("unexpected " + parser.Current.Text);
            return result;
        }

        CriteriaParserException Error(string message)
        {
            return new CriteriaParserException("Criteria '" + text + "': " + message + " (at " + Current.Position + ")");
        }

        // ---- tokens ----

        void Tokenize()
        {
            int i = 0;
            while (true)
            {
                while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                var token = new Token { Position = i };
                if (i >= text.Length)
                {
                    token.Kind = Kind.End;
                    token.Text = "<end>";
                    tokens.Add(token);
                    return;
                }
                char c = text[i];
                if (c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= text.Length) throw new CriteriaParserException("Criteria '" + text + "': unterminated string");
                        if (text[i] == '\'')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(text[i++]);
                    }
                    token.Kind = Kind.String;
                    token.Value = sb.ToString();
                    token.Text = "'" + sb + "'";
                }
                else if (c == '#' && i + 1 < text.Length && text[i + 1] == '#')
                {
                    // ##Tag#Data#
                    int tagEnd = text.IndexOf('#', i + 2);
                    int dataEnd = tagEnd < 0 ? -1 : text.IndexOf('#', tagEnd + 1);
                    if (dataEnd < 0) throw new CriteriaParserException("Criteria '" + text + "': unterminated ## value");
                    string tag = text.Substring(i + 2, tagEnd - i - 2);
                    string data = text.Substring(tagEnd + 1, dataEnd - tagEnd - 1);
                    token.Kind = Kind.UserValue;
                    token.Value = ReadUserValue(tag, data);
                    token.Text = text.Substring(i, dataEnd + 1 - i);
                    i = dataEnd + 1;
                }
                else if (c == '#')
                {
                    int end = text.IndexOf('#', i + 1);
                    if (end < 0) throw new CriteriaParserException("Criteria '" + text + "': unterminated date");
                    string s = text.Substring(i + 1, end - i - 1).Trim();
                    token.Kind = Kind.Date;
                    token.Value = ReadDate(s);
                    token.Text = text.Substring(i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '{')
                {
                    int end = text.IndexOf('}', i + 1);
                    if (end < 0) throw new CriteriaParserException("Criteria '" + text + "': unterminated guid");
                    token.Kind = Kind.Guid;
                    if (!Guid.TryParse(text.Substring(i + 1, end - i - 1), out Guid guid))
                        throw new CriteriaParserException("Criteria '" + text + "': bad guid " + text.Substring(i, end + 1 - i));
                    token.Value = guid;
                    token.Text = text.Substring(i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '[')
                {
                    int end = text.IndexOf(']', i + 1);
                    if (end < 0) throw new CriteriaParserException("Criteria '" + text + "': unterminated [");
                    string inner = text.Substring(i + 1, end - i - 1).Trim();
                    if (inner.StartsWith("<") && inner.EndsWith(">"))
                    {
                        token.Kind = Kind.Join;
                        token.Text = inner.Substring(1, inner.Length - 2).Trim();
                        i = end + 1;
                    }
                    else if (LooksLikePropertyName(inner))
                    {
                        token.Kind = Kind.Property;
                        token.Text = inner;
                        i = end + 1;
                    }
                    else
                    {
                        // A condition follows: "[Coll][Cond]"; '[' stays a symbol.
                        token.Kind = Kind.Symbol;
                        token.Text = "[";
                        i++;
                    }
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int start = i;
                    while (i < text.Length && char.IsDigit(text[i])) i++;
                    bool isReal = false;
                    if (i + 1 < text.Length && text[i] == '.' && char.IsDigit(text[i + 1]))
                    {
                        isReal = true;
                        i++;
                        while (i < text.Length && char.IsDigit(text[i])) i++;
                    }
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E') && i + 1 < text.Length
                        && (char.IsDigit(text[i + 1]) || ((text[i + 1] == '-' || text[i + 1] == '+') && i + 2 < text.Length && char.IsDigit(text[i + 2]))))
                    {
                        isReal = true;
                        i += 2;
                        while (i < text.Length && char.IsDigit(text[i])) i++;
                    }
                    string number = text.Substring(start, i - start);
                    char suffix = i < text.Length ? char.ToLowerInvariant(text[i]) : '\0';
                    bool suffixEnds = i + 1 >= text.Length || !char.IsLetterOrDigit(text[i + 1]);
                    token.Kind = Kind.Number;
                    if (suffixEnds && suffix == 'm') { token.Value = decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture); i++; }
                    else if (suffixEnds && suffix == 'f') { token.Value = float.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture); i++; }
                    else if (suffixEnds && suffix == 'd') { token.Value = double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture); i++; }
                    else if (suffixEnds && suffix == 'l' && !isReal) { token.Value = long.Parse(number, CultureInfo.InvariantCulture); i++; }
                    else if (isReal) token.Value = double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                    else if (int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out int n)) token.Value = n;
                    else if (long.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out long l)) token.Value = l;
                    else token.Value = decimal.Parse(number, CultureInfo.InvariantCulture);
                    token.Text = text.Substring(start, i - start);
                }
                else if (char.IsLetter(c) || c == '_' || c == '@')
                {
                    int start = i;
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    token.Kind = Kind.Ident;
                    token.Text = text.Substring(start, i - start);
                }
                else if (c == '?')
                {
                    int start = i;
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    token.Kind = Kind.Param;
                    token.Text = text.Substring(start, i - start);
                }
                else
                {
                    string symbol = Symbols.FirstOrDefault(s => string.CompareOrdinal(text, i, s, 0, s.Length) == 0);
                    if (symbol == null) throw new CriteriaParserException("Criteria '" + text + "': unexpected character '" + c + "' at " + i);
                    token.Kind = Kind.Symbol;
                    token.Text = symbol;
                    i += symbol.Length;
                }
                tokens.Add(token);
            }
        }

        /// <summary>"[Name]" names a property (letters, digits, dots, spaces, ^.), not a condition.</summary>
        static bool LooksLikePropertyName(string inner)
        {
            if (inner.Length == 0) return false;
            string rest = inner;
            while (rest.StartsWith("^.")) rest = rest.Substring(2);
            if (rest.Length == 0) return false;
            if (!(char.IsLetter(rest[0]) || rest[0] == '_')) return false;
            foreach (char ch in rest)
                if (!(char.IsLetterOrDigit(ch) || ch == '_' || ch == '.' || ch == ' ')) return false;
            // "[X is null]" or "[A and B]" is a condition.
            var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return !words.Any(w => IsKeyword(w));
        }

        static bool IsKeyword(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "and": case "or": case "not": case "is": case "null": case "like": case "in": case "between":
                case "true": case "false":
                    return true;
            }
            return false;
        }

        static readonly string[] DateFormats =
        {
            "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "M/d/yyyy", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt", "M/d/yyyy h:mm tt", "d.M.yyyy", "d.M.yyyy H:mm", "d.M.yyyy H:mm:ss"
        };

        DateTime ReadDate(string s)
        {
            if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d)) return d;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
            throw new CriteriaParserException("Criteria '" + text + "': bad date #" + s + "#");
        }

        object ReadUserValue(string tag, string data)
        {
            if (tag == "Enum")
            {
                int comma = data.LastIndexOf(',');
                if (comma > 0)
                {
                    var type = EnumProcessingHelper.Find(data.Substring(0, comma).Trim());
                    if (type != null && type.IsEnum) return Enum.Parse(type, data.Substring(comma + 1).Trim());
                }
            }
            if (CriteriaOperator.TryUserValueParse(tag, data, out object value)) return value;
            throw new CriteriaParserException("Criteria '" + text + "': cannot read value ##" + tag + "#" + data + "#");
        }

        internal static Type FindType(string fullName)
        {
            var type = Type.GetType(fullName, false);
            if (type != null) return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = assembly.GetType(fullName, false);
                }
                catch (Exception)
                {
                    type = null;
                }
                if (type != null) return type;
            }
            return null;
        }

        // ---- grammar ----

        Token Current { get { return tokens[pos]; } }

        Token Peek(int offset)
        {
            int i = Math.Min(pos + offset, tokens.Count - 1);
            return tokens[i];
        }

        bool IsSymbol(string symbol, int offset = 0)
        {
            var t = Peek(offset);
            return t.Kind == Kind.Symbol && t.Text == symbol;
        }

        bool IsWord(string word, int offset = 0)
        {
            var t = Peek(offset);
            return t.Kind == Kind.Ident && string.Equals(t.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        void Expect(string symbol)
        {
            if (!IsSymbol(symbol)) throw Error("'" + symbol + "' expected instead of " + Current.Text);
            pos++;
        }

        CriteriaOperator ParseExpression()
        {
            return ParseOr();
        }

        CriteriaOperator ParseOr()
        {
            var first = ParseAnd();
            if (!(IsWord("or") || IsSymbol("||"))) return first;
            var operands = new List<CriteriaOperator> { first };
            while (IsWord("or") || IsSymbol("||"))
            {
                pos++;
                operands.Add(ParseAnd());
            }
            return new GroupOperator(GroupOperatorType.Or, operands);
        }

        CriteriaOperator ParseAnd()
        {
            var first = ParseNot();
            if (!(IsWord("and") || IsSymbol("&&"))) return first;
            var operands = new List<CriteriaOperator> { first };
            while (IsWord("and") || IsSymbol("&&"))
            {
                pos++;
                operands.Add(ParseNot());
            }
            return new GroupOperator(GroupOperatorType.And, operands);
        }

        CriteriaOperator ParseNot()
        {
            if (IsWord("not") || IsSymbol("!"))
            {
                pos++;
                return new NotOperator(ParseNot());
            }
            return ParseBitwiseOr();
        }

        // & and | bind looser than comparisons, as in C: "A = 1 & B = 2" joins two conditions.
        CriteriaOperator ParseBitwiseOr()
        {
            var left = ParseBitwiseAnd();
            while (IsSymbol("|"))
            {
                pos++;
                left = new BinaryOperator(left, ParseBitwiseAnd(), BinaryOperatorType.BitwiseOr);
            }
            return left;
        }

        CriteriaOperator ParseBitwiseAnd()
        {
            var left = ParseComparison();
            while (IsSymbol("&"))
            {
                pos++;
                left = new BinaryOperator(left, ParseComparison(), BinaryOperatorType.BitwiseAnd);
            }
            return left;
        }

        CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            while (true)
            {
                if (Current.Kind == Kind.Symbol)
                {
                    BinaryOperatorType? type = null;
                    switch (Current.Text)
                    {
                        case "=": case "==": type = BinaryOperatorType.Equal; break;
                        case "<>": case "!=": type = BinaryOperatorType.NotEqual; break;
                        case "<": type = BinaryOperatorType.Less; break;
                        case "<=": type = BinaryOperatorType.LessOrEqual; break;
                        case ">": type = BinaryOperatorType.Greater; break;
                        case ">=": type = BinaryOperatorType.GreaterOrEqual; break;
                    }
                    if (type == null) return left;
                    pos++;
                    left = new BinaryOperator(left, ParseAdditive(), type.Value);
                    continue;
                }
                if (IsWord("is"))
                {
                    pos++;
                    bool negate = false;
                    if (IsWord("not")) { pos++; negate = true; }
                    if (!IsWord("null")) throw Error("null expected after Is");
                    pos++;
                    CriteriaOperator isNull = new NullOperator(left);
                    left = negate ? new NotOperator(isNull) : isNull;
                    continue;
                }
                bool not = false;
                if (IsWord("not") && (IsWord("like", 1) || IsWord("in", 1) || IsWord("between", 1)))
                {
                    pos++;
                    not = true;
                }
                CriteriaOperator result;
                if (IsWord("like"))
                {
                    pos++;
                    result = new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Like);
                }
                else if (IsWord("in"))
                {
                    pos++;
                    Expect("(");
                    result = new InOperator(left, ParseInList());
                }
                else if (IsWord("between"))
                {
                    pos++;
                    Expect("(");
                    var begin = ParseExpression();
                    Expect(",");
                    var end = ParseExpression();
                    Expect(")");
                    result = new BetweenOperator(left, begin, end);
                }
                else
                {
                    return left;
                }
                left = not ? new NotOperator(result) : result;
            }
        }

        /// <summary>The operands of In (...) up to the closing bracket; a parameter holding a list gives each of its items.</summary>
        List<CriteriaOperator> ParseInList()
        {
            var list = new List<CriteriaOperator>();
            if (IsSymbol(")")) { pos++; return list; }
            while (true)
            {
                if (Current.Kind == Kind.Param && (IsSymbol(",", 1) || IsSymbol(")", 1)))
                {
                    object value = NextParameter(Current.Text);
                    pos++;
                    if (value is IEnumerable items && !(value is string) && !(value is byte[]))
                    {
                        foreach (var item in items) list.Add(item as CriteriaOperator ?? new OperandValue(item));
                    }
                    else
                    {
                        list.Add(value as CriteriaOperator ?? new OperandValue(value));
                    }
                }
                else
                {
                    list.Add(ParseExpression());
                }
                if (IsSymbol(",")) { pos++; continue; }
                Expect(")");
                return list;
            }
        }

        CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (IsSymbol("+") || IsSymbol("-"))
            {
                var type = Current.Text == "+" ? BinaryOperatorType.Plus : BinaryOperatorType.Minus;
                pos++;
                left = new BinaryOperator(left, ParseMultiplicative(), type);
            }
            return left;
        }

        CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (IsSymbol("*") || IsSymbol("/") || IsSymbol("%"))
            {
                var type = Current.Text == "*" ? BinaryOperatorType.Multiply : Current.Text == "/" ? BinaryOperatorType.Divide : BinaryOperatorType.Modulo;
                pos++;
                left = new BinaryOperator(left, ParseUnary(), type);
            }
            return left;
        }

        CriteriaOperator ParseUnary()
        {
            if (IsSymbol("-"))
            {
                pos++;
                var operand = ParseUnary();
                // "-5" is the value -5.
                if (operand is OperandValue v && v.GetType() == typeof(OperandValue) && IsNumber(v.Value))
                    return new OperandValue(Negate(v.Value));
                return new UnaryOperator(UnaryOperatorType.Minus, operand);
            }
            if (IsSymbol("+"))
            {
                pos++;
                return new UnaryOperator(UnaryOperatorType.Plus, ParseUnary());
            }
            if (IsSymbol("~"))
            {
                pos++;
                return new UnaryOperator(UnaryOperatorType.BitwiseNot, ParseUnary());
            }
            if (IsSymbol("!"))
            {
                pos++;
                return new NotOperator(ParseUnary());
            }
            return ParsePrimary();
        }

        static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is float || value is decimal;
        }

        static object Negate(object value)
        {
            switch (value)
            {
                case int i: return -i;
                case long l: return -l;
                case double d: return -d;
                case float f: return -f;
                default: return -(decimal)value;
            }
        }

        /// <summary>The value of the next '?'; a '?' beyond the given values stands for null.</summary>
        object NextParameter(string token)
        {
            if (parameterIndex >= parameters.Length)
            {
                parameterIndex++;
                return null;
            }
            return parameters[parameterIndex++];
        }

        CriteriaOperator ParsePrimary()
        {
            var t = Current;
            switch (t.Kind)
            {
                case Kind.Number:
                case Kind.String:
                case Kind.Date:
                case Kind.Guid:
                case Kind.UserValue:
                    pos++;
                    return new OperandValue(t.Value);
                case Kind.Param:
                    {
                        pos++;
                        object value = NextParameter(t.Text);
                        if (value is CriteriaOperator criteria) return criteria;
                        return new OperandValue(value);
                    }
                case Kind.Property:
                    pos++;
                    return ParsePathTail(t.Text);
                case Kind.Join:
                    pos++;
                    return ParseJoin(t.Text);
                case Kind.Ident:
                    return ParseIdentifier();
                case Kind.Symbol:
                    if (t.Text == "(")
                    {
                        pos++;
                        var inner = ParseExpression();
                        Expect(")");
                        return inner;
                    }
                    if (t.Text == "^")
                        return ParsePathTail(ReadPath());
                    break;
            }
            throw Error("unexpected " + t.Text);
        }

        CriteriaOperator ParseIdentifier()
        {
            var t = Current;
            string word = t.Text;
            switch (word.ToLowerInvariant())
            {
                case "true": pos++; return new OperandValue(true);
                case "false": pos++; return new OperandValue(false);
                case "null": pos++; return new OperandValue(null);
            }
            if (IsSymbol("(", 1))
            {
                pos += 2;
                return ParseCall(word);
            }
            return ParsePathTail(ReadPath());
        }

        /// <summary>Reads "^.^.A.B.C" up to a ".Aggregate(" or a "[" or anything else.</summary>
        string ReadPath()
        {
            var sb = new StringBuilder();
            while (IsSymbol("^"))
            {
                pos++;
                Expect(".");
                sb.Append("^.");
            }
            if (Current.Kind != Kind.Ident) throw Error("property name expected instead of " + Current.Text);
            sb.Append(Current.Text);
            pos++;
            while (IsSymbol(".") && Peek(1).Kind == Kind.Ident && !IsSymbol("(", 2))
            {
                sb.Append('.').Append(Peek(1).Text);
                pos += 2;
            }
            return sb.ToString();
        }

        static bool TryAggregate(string name, out Aggregate aggregate)
        {
            switch (name.ToLowerInvariant())
            {
                case "exists": aggregate = Aggregate.Exists; return true;
                case "count": aggregate = Aggregate.Count; return true;
                case "max": aggregate = Aggregate.Max; return true;
                case "min": aggregate = Aggregate.Min; return true;
                case "avg": aggregate = Aggregate.Avg; return true;
                case "sum": aggregate = Aggregate.Sum; return true;
                case "single": aggregate = Aggregate.Single; return true;
            }
            aggregate = Aggregate.Exists;
            return false;
        }

        /// <summary>After a property path: "[Cond]" and/or ".Aggregate(Expr)" make it an aggregate.</summary>
        CriteriaOperator ParsePathTail(string path)
        {
            // "[A].B" continues the path.
            while (IsSymbol(".") && Peek(1).Kind == Kind.Ident && !IsSymbol("(", 2))
            {
                path += "." + Peek(1).Text;
                pos += 2;
            }
            bool hasCondition = TryParseCondition(out CriteriaOperator condition);
            if (IsSymbol(".") && Peek(1).Kind == Kind.Ident && IsSymbol("(", 2) && TryAggregate(Peek(1).Text, out Aggregate aggregate))
            {
                pos += 3;
                var expression = IsSymbol(")") ? null : ParseExpression();
                Expect(")");
                return new AggregateOperand(new OperandProperty(path), expression, aggregate, condition);
            }
            if (IsSymbol(".") && Peek(1).Kind == Kind.Ident && IsSymbol("(", 2))
            {
                // A custom aggregate: Coll.StringAgg(Name, ',').
                string name = Peek(1).Text;
                pos += 3;
                var custom = new AggregateOperand(new OperandProperty(path), null, Aggregate.Custom, condition) { CustomAggregateName = name };
                custom.CustomAggregateOperands.AddRange(ParseArguments());
                return custom;
            }
            if (hasCondition)
                return new AggregateOperand(new OperandProperty(path), null, Aggregate.Exists, condition);
            return new OperandProperty(path);
        }

        /// <summary>"[Cond]" after a collection or a class; "[Name]" there is a condition on a boolean property.</summary>
        bool TryParseCondition(out CriteriaOperator condition)
        {
            condition = null;
            if (Current.Kind == Kind.Property)
            {
                condition = new OperandProperty(Current.Text);
                pos++;
                return true;
            }
            if (!IsSymbol("[")) return false;
            pos++;
            condition = IsSymbol("]") ? null : ParseExpression();
            Expect("]");
            return true;
        }

        CriteriaOperator ParseJoin(string typeName)
        {
            TryParseCondition(out CriteriaOperator condition);
            if (IsSymbol(".") && Peek(1).Kind == Kind.Ident && IsSymbol("(", 2) && TryAggregate(Peek(1).Text, out Aggregate aggregate))
            {
                pos += 3;
                var expression = IsSymbol(")") ? null : ParseExpression();
                Expect(")");
                return new JoinOperand(typeName, condition, aggregate, expression);
            }
            return new JoinOperand(typeName, condition, Aggregate.Exists, null);
        }

        List<CriteriaOperator> ParseArguments()
        {
            var list = new List<CriteriaOperator>();
            if (IsSymbol(")")) { pos++; return list; }
            while (true)
            {
                list.Add(ParseExpression());
                if (IsSymbol(",")) { pos++; continue; }
                Expect(")");
                return list;
            }
        }

        /// <summary>Name( already read.</summary>
        CriteriaOperator ParseCall(string name)
        {
            if (string.Equals(name, "In", StringComparison.OrdinalIgnoreCase))
            {
                var left = ParseExpression();
                var values = new List<CriteriaOperator>();
                if (IsSymbol(",")) { pos++; values = ParseInList(); }
                else Expect(")");
                return new InOperator(left, values);
            }
            var args = ParseArguments();
            if (TryAggregate(name, out Aggregate aggregate) && args.Count <= 1
                && !((aggregate == Aggregate.Max || aggregate == Aggregate.Min) && args.Count != 1))
            {
                return new AggregateOperand(null, args.Count == 1 ? args[0] : null, aggregate, null);
            }
            if (string.Equals(name, "IsNull", StringComparison.OrdinalIgnoreCase) && args.Count == 1)
                return new NullOperator(args[0]);
            if (string.Equals(name, "Between", StringComparison.OrdinalIgnoreCase) && args.Count == 3)
                return new BetweenOperator(args[0], args[1], args[2]);
            if (TryFunction(name, out FunctionOperatorType type))
                return new FunctionOperator(type, args);
            return new FunctionOperator(name, args.ToArray());
        }

        static readonly Dictionary<string, FunctionOperatorType> FunctionNames = BuildFunctionNames();

        static Dictionary<string, FunctionOperatorType> BuildFunctionNames()
        {
            var names = new Dictionary<string, FunctionOperatorType>(StringComparer.OrdinalIgnoreCase);
            foreach (FunctionOperatorType type in Enum.GetValues(typeof(FunctionOperatorType)))
            {
                if (type == FunctionOperatorType.None || type == FunctionOperatorType.Custom || type == FunctionOperatorType.CustomNonDeterministic || type == FunctionOperatorType.In)
                    continue;
                names[type.ToString()] = type;
            }
            return names;
        }

        static bool TryFunction(string name, out FunctionOperatorType type)
        {
            return FunctionNames.TryGetValue(name, out type);
        }
    }
}
