// Replacement MongoDB server: aggregation expressions ($project, $group, $addFields, $expr...): field paths,
// variables, literals and the common operators. A missing value is C# null.
using System.Globalization;
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoServer;

internal static class Expressions
{
    public static BsonValue Evaluate(BsonValue expr, BsonDocument current, Dictionary<string, BsonValue> vars)
    {
        switch (expr)
        {
            case BsonString s when s.Value.StartsWith("$$"):
                return Variable(s.Value[2..], current, vars);
            case BsonString s when s.Value.StartsWith("$"):
                // A numeric part indexes into an array here, whereas MongoDB aggregation field
                // paths never index arrays by number and instead look for a field of that name in
                // each element document.
                return BsonOps.GetPath(current, s.Value[1..]);
            case BsonArray array:
                return new BsonArray(array.Select(e => Evaluate(e, current, vars) ?? BsonNull.Value));
            case BsonDocument doc when doc.ElementCount == 1 && doc.GetElement(0).Name.StartsWith("$"):
                return Operator(doc.GetElement(0).Name, doc.GetElement(0).Value, current, vars);
            case BsonDocument doc:
            {
                var result = new BsonDocument();
                foreach (var e in doc)
                {
                    var v = Evaluate(e.Value, current, vars);
                    if (v != null)
                        result[e.Name] = v;
                }

                return result;
            }
            default:
                return expr;
        }
    }

    private static BsonValue Variable(string reference, BsonDocument current, Dictionary<string, BsonValue> vars)
    {
        var dot = reference.IndexOf('.');
        var name = dot < 0 ? reference : reference[..dot];
        // $$NOW reads the clock on each evaluation here, so it can change between documents and
        // stages, whereas MongoDB fixes one value for the whole command.
        BsonValue value = name switch
        {
            "ROOT" => vars != null && vars.TryGetValue("ROOT", out var root) ? root : current,
            "CURRENT" => current,
            "NOW" => new BsonDateTime(DateTime.UtcNow),
            "REMOVE" => null,
            _ => vars != null && vars.TryGetValue(name, out var v) ? v : throw new MongoServerException(17276, "Location17276", $"Use of undefined variable: {name}")
        };
        if (dot < 0 || value == null)
            return value;
        return BsonOps.GetPath(value, reference[(dot + 1)..]);
    }

    private static List<BsonValue> Args(BsonValue arg, BsonDocument current, Dictionary<string, BsonValue> vars)
    {
        if (arg is BsonArray array)
            return array.Select(a => Evaluate(a, current, vars)).ToList();
        return new List<BsonValue> { Evaluate(arg, current, vars) };
    }

    private static BsonValue N(BsonValue v) => v ?? BsonNull.Value;

    private static bool IsNullish(BsonValue v) => v == null || v.IsBsonNull || v.BsonType == BsonType.Undefined;

    private static BsonValue Operator(string op, BsonValue arg, BsonDocument current, Dictionary<string, BsonValue> vars)
    {
        switch (op)
        {
            case "$literal": return arg;
            case "$eq": { var a = Args(arg, current, vars); return BsonOps.ValueEquals(N(a[0]), N(a[1])); }
            case "$ne": { var a = Args(arg, current, vars); return !BsonOps.ValueEquals(N(a[0]), N(a[1])); }
            case "$gt": { var a = Args(arg, current, vars); return BsonOps.Compare(N(a[0]), N(a[1])) > 0; }
            case "$gte": { var a = Args(arg, current, vars); return BsonOps.Compare(N(a[0]), N(a[1])) >= 0; }
            case "$lt": { var a = Args(arg, current, vars); return BsonOps.Compare(N(a[0]), N(a[1])) < 0; }
            case "$lte": { var a = Args(arg, current, vars); return BsonOps.Compare(N(a[0]), N(a[1])) <= 0; }
            case "$cmp": { var a = Args(arg, current, vars); return Math.Sign(BsonOps.Compare(N(a[0]), N(a[1]))); }
            case "$and": return Args(arg, current, vars).All(v => BsonOps.IsTrue(v));
            case "$or": return Args(arg, current, vars).Any(v => BsonOps.IsTrue(v));
            case "$not": return !BsonOps.IsTrue(Args(arg, current, vars)[0]);
            case "$cond":
            {
                BsonValue ifExpr, thenExpr, elseExpr;
                if (arg is BsonArray c) { ifExpr = c[0]; thenExpr = c[1]; elseExpr = c[2]; }
                else { ifExpr = arg["if"]; thenExpr = arg["then"]; elseExpr = arg["else"]; }
                return Evaluate(BsonOps.IsTrue(Evaluate(ifExpr, current, vars)) ? thenExpr : elseExpr, current, vars);
            }
            case "$switch":
            {
                foreach (var branch in arg["branches"].AsBsonArray)
                    if (BsonOps.IsTrue(Evaluate(branch["case"], current, vars)))
                        return Evaluate(branch["then"], current, vars);
                if (arg.AsBsonDocument.Contains("default"))
                    return Evaluate(arg["default"], current, vars);
                throw new MongoServerException(40066, "Location40066", "$switch could not find a matching branch");
            }
            case "$ifNull":
            {
                var a = Args(arg, current, vars);
                foreach (var v in a.Take(a.Count - 1))
                    if (!IsNullish(v)) return v;
                return a[^1];
            }
            case "$add":
            {
                var a = Args(arg, current, vars);
                if (a.Any(IsNullish)) return BsonNull.Value;
                var date = a.FirstOrDefault(v => v.BsonType == BsonType.DateTime);
                if (date != null)
                    return new BsonDateTime(date.AsBsonDateTime.MillisecondsSinceEpoch + (long)a.Where(v => v != date).Sum(v => v.ToDouble()));
                return Number(a, '+');
            }
            case "$subtract":
            {
                var a = Args(arg, current, vars);
                if (a.Any(IsNullish)) return BsonNull.Value;
                if (a[0].BsonType == BsonType.DateTime && a[1].BsonType == BsonType.DateTime)
                    return a[0].AsBsonDateTime.MillisecondsSinceEpoch - a[1].AsBsonDateTime.MillisecondsSinceEpoch;
                if (a[0].BsonType == BsonType.DateTime)
                    return new BsonDateTime(a[0].AsBsonDateTime.MillisecondsSinceEpoch - a[1].ToInt64());
                return Number(a, '-');
            }
            case "$multiply": { var a = Args(arg, current, vars); return a.Any(IsNullish) ? BsonNull.Value : Number(a, '*'); }
            // The quotient is always a double here, even with Decimal128 operands, and a zero
            // divisor gives infinity or NaN, whereas MongoDB returns a decimal for Decimal128
            // input and fails on division by zero.
            case "$divide": { var a = Args(arg, current, vars); return a.Any(IsNullish) ? BsonNull.Value : new BsonDouble(a[0].ToDouble() / a[1].ToDouble()); }
            case "$mod": { var a = Args(arg, current, vars); return a.Any(IsNullish) ? BsonNull.Value : Number(a, '%'); }
            case "$abs": { var v = Args(arg, current, vars)[0]; return IsNullish(v) ? BsonNull.Value : Number(new List<BsonValue> { v, 0 }, 'a'); }
            case "$size":
            {
                var v = Args(arg, current, vars)[0];
                if (v is not BsonArray sized) throw new MongoServerException(17124, "Location17124", "The argument to $size must be an array");
                return sized.Count;
            }
            case "$isArray": return Args(arg, current, vars)[0] is BsonArray;
            case "$in": { var a = Args(arg, current, vars); return a[1].AsBsonArray.Any(e => BsonOps.ValueEquals(e, N(a[0]))); }
            case "$arrayElemAt":
            {
                var a = Args(arg, current, vars);
                if (IsNullish(a[0])) return BsonNull.Value;
                var array = a[0].AsBsonArray;
                var i = a[1].ToInt32();
                if (i < 0) i += array.Count;
                return i >= 0 && i < array.Count ? array[i] : null;
            }
            // A value that is not an array is returned as it stands here, where MongoDB's $first
            // and $last expressions fail on a non-array that is neither null nor missing.
            case "$first": { var v = Args(arg, current, vars)[0]; return v is BsonArray f ? (f.Count > 0 ? f[0] : null) : v; }
            case "$last": { var v = Args(arg, current, vars)[0]; return v is BsonArray l ? (l.Count > 0 ? l[^1] : null) : v; }
            case "$concatArrays":
            {
                var a = Args(arg, current, vars);
                if (a.Any(IsNullish)) return BsonNull.Value;
                return new BsonArray(a.SelectMany(v => v.AsBsonArray));
            }
            case "$sum":
            case "$avg":
            case "$max":
            case "$min":
            {
                var a = Args(arg, current, vars);
                var items = (a.Count == 1 && a[0] is BsonArray inner ? inner.ToList() : a).Where(v => v != null).ToList();
                return Accumulators.Reduce(op, items);
            }
            case "$concat":
            {
                var a = Args(arg, current, vars);
                return a.Any(IsNullish) ? BsonNull.Value : string.Concat(a.Select(v => v.AsString));
            }
            case "$toLower": { var v = Args(arg, current, vars)[0]; return IsNullish(v) ? "" : v.ToString().ToLowerInvariant(); }
            case "$toUpper": { var v = Args(arg, current, vars)[0]; return IsNullish(v) ? "" : v.ToString().ToUpperInvariant(); }
            // Any chars argument is ignored here and .NET's own whitespace set is trimmed, while
            // MongoDB trims the given chars, or by default whitespace and the null character.
            case "$trim": { var v = Evaluate(arg["input"], current, vars); return IsNullish(v) ? BsonNull.Value : v.AsString.Trim(); }
            case "$strLenCP": return Args(arg, current, vars)[0].AsString.Length;
            // Start and length count UTF-16 code units here, as does $strLenCP above, where
            // MongoDB counts code points for the CP forms and UTF-8 bytes for $substr and
            // $substrBytes.
            case "$substr":
            case "$substrCP":
            case "$substrBytes":
            {
                var a = Args(arg, current, vars);
                if (IsNullish(a[0])) return "";
                var s = a[0].ToString();
                var start = Math.Min(a[1].ToInt32(), s.Length);
                var length = a[2].ToInt32();
                return length < 0 || start + length > s.Length ? s[start..] : s.Substring(start, length);
            }
            case "$indexOfCP":
            case "$indexOfBytes":
            {
                var a = Args(arg, current, vars);
                if (IsNullish(a[0])) return BsonNull.Value;
                var start = a.Count > 2 ? a[2].ToInt32() : 0;
                return a[0].AsString.IndexOf(a[1].AsString, Math.Min(start, a[0].AsString.Length), StringComparison.Ordinal);
            }
            case "$split":
            {
                var a = Args(arg, current, vars);
                return IsNullish(a[0]) ? BsonNull.Value : new BsonArray(a[0].AsString.Split(a[1].AsString));
            }
            case "$regexMatch":
            {
                var input = Evaluate(arg["input"], current, vars);
                var regex = Evaluate(arg["regex"], current, vars);
                var options = arg.AsBsonDocument.Contains("options") ? Evaluate(arg["options"], current, vars).AsString : "";
                var r = regex is BsonRegularExpression re ? new BsonRegularExpression(re.Pattern, options == "" ? re.Options : options) : new BsonRegularExpression(regex.AsString, options);
                return input != null && input.IsString && r.ToRegex().IsMatch(input.AsString);
            }
            case "$toString":
            {
                var v = Args(arg, current, vars)[0];
                if (IsNullish(v)) return BsonNull.Value;
                return v.BsonType switch
                {
                    BsonType.DateTime => v.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
                    BsonType.Double => v.AsDouble.ToString(CultureInfo.InvariantCulture),
                    _ => v.ToString()
                };
            }
            // Names come from the driver's BsonType enum here, giving for example int32, int64,
            // boolean, datetime, document and objectid where MongoDB returns int, long, bool,
            // date, object and objectId.
            case "$type": { var v = Args(arg, current, vars)[0]; return v == null ? "missing" : v.BsonType.ToString().ToLowerInvariant(); }
            case "$filter":
            {
                var input = Evaluate(arg["input"], current, vars);
                if (IsNullish(input)) return BsonNull.Value;
                var name = arg.AsBsonDocument.GetValue("as", "this").AsString;
                var result = new BsonArray();
                foreach (var e in input.AsBsonArray)
                    if (BsonOps.IsTrue(Evaluate(arg["cond"], current, With(vars, name, e))))
                        result.Add(e);
                if (arg.AsBsonDocument.Contains("limit"))
                    return new BsonArray(result.Take(Evaluate(arg["limit"], current, vars).ToInt32()));
                return result;
            }
            case "$map":
            {
                var input = Evaluate(arg["input"], current, vars);
                if (IsNullish(input)) return BsonNull.Value;
                var name = arg.AsBsonDocument.GetValue("as", "this").AsString;
                return new BsonArray(input.AsBsonArray.Select(e => N(Evaluate(arg["in"], current, With(vars, name, e)))));
            }
            case "$reduce":
            {
                var input = Evaluate(arg["input"], current, vars);
                if (IsNullish(input)) return BsonNull.Value;
                var value = Evaluate(arg["initialValue"], current, vars);
                foreach (var e in input.AsBsonArray)
                    value = Evaluate(arg["in"], current, With(With(vars, "this", e), "value", value));
                return value;
            }
            case "$anyElementTrue": return Args(arg, current, vars)[0].AsBsonArray.Any(BsonOps.IsTrue);
            case "$allElementsTrue": return Args(arg, current, vars)[0].AsBsonArray.All(BsonOps.IsTrue);
            case "$let":
            {
                var scope = vars == null ? new Dictionary<string, BsonValue>() : new Dictionary<string, BsonValue>(vars);
                foreach (var v in arg["vars"].AsBsonDocument)
                    scope[v.Name] = Evaluate(v.Value, current, vars);
                return Evaluate(arg["in"], current, scope);
            }
            case "$mergeObjects":
            {
                var result = new BsonDocument();
                foreach (var v in Args(arg, current, vars))
                    if (v is BsonDocument d)
                        result.Merge(d, true);
                return result;
            }
            case "$objectToArray":
            {
                var v = Args(arg, current, vars)[0];
                return new BsonArray(v.AsBsonDocument.Select(e => new BsonDocument { { "k", e.Name }, { "v", e.Value } }));
            }
            case "$arrayToObject":
            {
                var v = Args(arg, current, vars)[0];
                var result = new BsonDocument();
                foreach (var e in v.AsBsonArray)
                    if (e is BsonDocument kv) result[kv["k"].AsString] = kv["v"];
                    else result[e[0].AsString] = e[1];
                return result;
            }
            case "$setUnion":
            {
                var result = new BsonArray();
                foreach (var v in Args(arg, current, vars))
                    foreach (var e in v.AsBsonArray)
                        if (!result.Any(r => BsonOps.ValueEquals(r, e))) result.Add(e);
                return result;
            }
            case "$setIntersection":
            {
                var a = Args(arg, current, vars);
                return new BsonArray(a[0].AsBsonArray.Where(e => a.Skip(1).All(o => o.AsBsonArray.Any(x => BsonOps.ValueEquals(x, e)))).Distinct());
            }
            case "$setDifference":
            {
                var a = Args(arg, current, vars);
                return new BsonArray(a[0].AsBsonArray.Where(e => !a[1].AsBsonArray.Any(x => BsonOps.ValueEquals(x, e))));
            }
            case "$setIsSubset":
            {
                var a = Args(arg, current, vars);
                return a[0].AsBsonArray.All(e => a[1].AsBsonArray.Any(x => BsonOps.ValueEquals(x, e)));
            }
            case "$year": return Date(arg, current, vars).Year;
            case "$month": return Date(arg, current, vars).Month;
            case "$dayOfMonth": return Date(arg, current, vars).Day;
            case "$hour": return Date(arg, current, vars).Hour;
            case "$minute": return Date(arg, current, vars).Minute;
            case "$second": return Date(arg, current, vars).Second;
            case "$dayOfWeek": return (int)Date(arg, current, vars).DayOfWeek + 1;
            default:
                throw new MongoServerException(168, "InvalidPipelineOperator", $"Unrecognized expression '{op}'");
        }
    }

    private static DateTime Date(BsonValue arg, BsonDocument current, Dictionary<string, BsonValue> vars)
    {
        // Only the date field is read here: a timezone given alongside it is ignored and every
        // part is taken in UTC.
        var v = arg is BsonDocument d && d.Contains("date") ? Evaluate(d["date"], current, vars) : Args(arg, current, vars)[0];
        return v.ToUniversalTime();
    }

    private static Dictionary<string, BsonValue> With(Dictionary<string, BsonValue> vars, string name, BsonValue value)
    {
        var scope = vars == null ? new Dictionary<string, BsonValue>() : new Dictionary<string, BsonValue>(vars);
        scope[name] = value;
        return scope;
    }

    /// <summary>Arithmetic in the widest type of the operands (int, long, double, decimal); 'a' is the absolute value.</summary>
    public static BsonValue Number(List<BsonValue> a, char op)
    {
        var types = a.Select(v => v.BsonType).ToList();
        if (types.Contains(BsonType.Double))
        {
            var d = a[0].ToDouble();
            foreach (var v in a.Skip(1))
                d = Apply(d, v.ToDouble(), op);
            return d;
        }

        var result = BsonOps.ToDecimal(a[0]);
        foreach (var v in a.Skip(1))
            result = Apply(result, BsonOps.ToDecimal(v), op);
        if (types.Contains(BsonType.Decimal128)) return new BsonDecimal128(result);
        // A decimal result beyond the range of long makes this cast throw, which Commands reports
        // as BadValue, whereas MongoDB turns a long overflow into a double.
        if (types.Contains(BsonType.Int64) || result > int.MaxValue || result < int.MinValue) return (long)result;
        return (int)result;
    }

    private static double Apply(double x, double y, char op) => op switch { '+' => x + y, '-' => x - y, '*' => x * y, '%' => x % y, _ => Math.Abs(x) };

    private static decimal Apply(decimal x, decimal y, char op) => op switch { '+' => x + y, '-' => x - y, '*' => x * y, '%' => x % y, _ => Math.Abs(x) };
}
