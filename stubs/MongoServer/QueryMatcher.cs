// Replacement MongoDB server: evaluates a query filter on a stored document (comparison, logical, element,
// array and regex operators, $expr), with MongoDB's rules for arrays and missing fields.
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace MongoServer;

internal static class QueryMatcher
{
    public static bool Matches(BsonDocument doc, BsonDocument filter)
    {
        if (filter == null)
            return true;
        foreach (var element in filter)
        {
            if (!MatchElement(doc, element.Name, element.Value))
                return false;
        }

        return true;
    }

    private static bool MatchElement(BsonDocument doc, string name, BsonValue value)
    {
        switch (name)
        {
            case "$and": return value.AsBsonArray.All(f => Matches(doc, f.AsBsonDocument));
            case "$or": return value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument));
            case "$nor": return !value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument));
            case "$expr": return BsonOps.IsTrue(Expressions.Evaluate(value, doc, null) ?? BsonNull.Value);
            case "$comment": return true;
        }

        // Top-level $where, $text and $jsonSchema also end here with BadValue in this stub, though
        // MongoDB accepts them.
        if (name.StartsWith("$"))
            throw new MongoServerException(2, "BadValue", $"unknown top level operator: {name}");

        return MatchField(BsonOps.GetPathValues(doc, name), value);
    }

    /// <summary>A condition (operator document, regex or value to equal) on the values a path reaches.</summary>
    public static bool MatchField(List<BsonValue> values, BsonValue condition)
    {
        if (IsOperatorDocument(condition))
        {
            var conditionDoc = condition.AsBsonDocument;
            foreach (var op in conditionDoc)
            {
                if (op.Name == "$options")
                    continue;
                if (!MatchOperator(values, op.Name, op.Value, conditionDoc))
                    return false;
            }

            return true;
        }

        if (condition is BsonRegularExpression regex)
            return MatchRegex(values, regex);

        return MatchEquals(values, condition);
    }

    public static bool IsOperatorDocument(BsonValue value) =>
        value is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith("$");

    private static IEnumerable<BsonValue> Candidates(List<BsonValue> values)
    {
        foreach (var v in values)
        {
            yield return v;
            if (v is BsonArray array)
                foreach (var e in array)
                    yield return e;
        }
    }

    private static bool MatchEquals(List<BsonValue> values, BsonValue expected)
    {
        if (expected.IsBsonNull)
            return values.Count == 0 || Candidates(values).Any(v => v.IsBsonNull || v.BsonType == BsonType.Undefined);
        return Candidates(values).Any(v => BsonOps.ValueEquals(v, expected));
    }

    private static bool MatchCompare(List<BsonValue> values, BsonValue bound, Func<int, bool> accept)
    {
        if (bound.IsBsonNull && accept(0))
            return MatchEquals(values, bound);
        return Candidates(values).Any(v => BsonOps.TypeRank(v) == BsonOps.TypeRank(bound) && accept(BsonOps.Compare(v, bound)));
    }

    private static bool MatchRegex(List<BsonValue> values, BsonRegularExpression regex)
    {
        var r = regex.ToRegex();
        return Candidates(values).Any(v => (v.IsString && r.IsMatch(v.AsString)) ||
                                           (v is BsonRegularExpression other && other.Pattern == regex.Pattern));
    }

    private static bool MatchIn(List<BsonValue> values, BsonArray list) =>
        list.Any(item => item is BsonRegularExpression regex ? MatchRegex(values, regex) : MatchEquals(values, item));

    private static bool MatchOperator(List<BsonValue> values, string op, BsonValue arg, BsonDocument conditionDoc)
    {
        switch (op)
        {
            case "$eq": return MatchEquals(values, arg);
            case "$ne": return !MatchEquals(values, arg);
            case "$gt": return MatchCompare(values, arg, c => c > 0);
            case "$gte": return MatchCompare(values, arg, c => c >= 0);
            case "$lt": return MatchCompare(values, arg, c => c < 0);
            case "$lte": return MatchCompare(values, arg, c => c <= 0);
            case "$in": return MatchIn(values, arg.AsBsonArray);
            case "$nin": return !MatchIn(values, arg.AsBsonArray);
            case "$exists": return (values.Count > 0) == BsonOps.IsTrue(arg);
            case "$not":
                return arg is BsonRegularExpression notRegex ? !MatchRegex(values, notRegex) : !MatchField(values, arg);
            case "$regex":
            {
                var options = conditionDoc.GetValue("$options", "").AsString;
                var regex = arg is BsonRegularExpression given
                                ? new BsonRegularExpression(given.Pattern, string.IsNullOrEmpty(options) ? given.Options : options)
                                : new BsonRegularExpression(arg.AsString, options);
                return MatchRegex(values, regex);
            }
            case "$size": return values.Any(v => v is BsonArray a && a.Count == arg.ToInt32());
            case "$all":
                return arg.AsBsonArray.Count > 0 && arg.AsBsonArray.All(item =>
                    item is BsonDocument d && d.Contains("$elemMatch") ? MatchOperator(values, "$elemMatch", d["$elemMatch"], d) : MatchEquals(values, item));
            case "$elemMatch": return values.Any(v => v is BsonArray a && a.Any(e => ElementMatches(e, arg.AsBsonDocument)));
            case "$type": return Candidates(values).Any(v => TypeMatches(v, arg));
            case "$mod":
            {
                var divisor = arg.AsBsonArray[0].ToInt64();
                var remainder = arg.AsBsonArray[1].ToInt64();
                return Candidates(values).Any(v => BsonOps.IsNumeric(v) && v.ToInt64() % divisor == remainder);
            }
            default:
                // Operators that MongoDB has but this switch lacks, such as $bitsAllSet or
                // $geoWithin, are rejected here with BadValue in this stub, where MongoDB would
                // evaluate them.
                throw new MongoServerException(2, "BadValue", $"unknown operator: {op}");
        }
    }

    /// <summary>An array element against an $elemMatch: operators on the element itself, or a query on an element document.</summary>
    public static bool ElementMatches(BsonValue element, BsonDocument condition)
    {
        if (IsOperatorDocument(condition) && !condition.GetElement(0).Name.StartsWith("$and") && !condition.GetElement(0).Name.StartsWith("$or") && !condition.GetElement(0).Name.StartsWith("$nor") && condition.GetElement(0).Name != "$expr")
            return MatchField(new List<BsonValue> { element }, condition);
        return element is BsonDocument d && Matches(d, condition);
    }

    private static bool TypeMatches(BsonValue v, BsonValue type)
    {
        if (type is BsonArray types)
            return types.Any(t => TypeMatches(v, t));
        if (type.IsString)
        {
            var name = type.AsString;
            if (name == "number") return BsonOps.IsNumeric(v);
            return TypeName(v) == name;
        }

        // Numeric codes are compared with the driver's enum values, where MinKey is 255. So
        // MongoDB's code -1 for minKey matches nothing in this stub.
        return (int)v.BsonType == type.ToInt32();
    }

    /// <summary>
    /// Types missing from this switch fall back to the enum name, such as "MinKey" or "JavaScript".
    /// So MongoDB's aliases minKey, maxKey, javascript, symbol and undefined match nothing in this
    /// stub.
    /// </summary>
    private static string TypeName(BsonValue v) => v.BsonType switch
    {
        BsonType.Double => "double", BsonType.String => "string", BsonType.Document => "object", BsonType.Array => "array",
        BsonType.Binary => "binData", BsonType.ObjectId => "objectId", BsonType.Boolean => "bool", BsonType.DateTime => "date",
        BsonType.Null => "null", BsonType.RegularExpression => "regex", BsonType.Int32 => "int", BsonType.Int64 => "long",
        BsonType.Decimal128 => "decimal", BsonType.Timestamp => "timestamp", _ => v.BsonType.ToString()
    };

    /// <summary>
    /// For the positional "$" of an update: the first index of the array at arrayPath whose element satisfies
    /// the filter's conditions on that array (or -1).
    /// </summary>
    public static int FirstMatchingIndex(BsonDocument doc, BsonDocument filter, string arrayPath)
    {
        if (BsonOps.GetPath(doc, arrayPath) is not BsonArray array)
            return -1;
        var conditions = new List<(string rest, BsonValue condition)>();
        CollectConditions(filter, arrayPath, conditions);
        if (conditions.Count == 0)
            return -1;
        for (var i = 0; i < array.Count; i++)
        {
            var element = array[i];
            var ok = conditions.All(c =>
            {
                if (c.rest == null)
                {
                    if (c.condition is BsonDocument d && d.Contains("$elemMatch"))
                        return ElementMatches(element, d["$elemMatch"].AsBsonDocument);
                    return MatchField(new List<BsonValue> { element }, c.condition);
                }

                return element is BsonDocument ed && MatchField(BsonOps.GetPathValues(ed, c.rest), c.condition);
            });
            if (ok)
                return i;
        }

        return -1;
    }

    private static void CollectConditions(BsonDocument filter, string arrayPath, List<(string, BsonValue)> conditions)
    {
        foreach (var element in filter)
        {
            if (element.Name == "$and")
                foreach (var sub in element.Value.AsBsonArray)
                    CollectConditions(sub.AsBsonDocument, arrayPath, conditions);
            else if (element.Name == arrayPath)
                conditions.Add((null, element.Value));
            else if (element.Name.StartsWith(arrayPath + "."))
                conditions.Add((element.Name[(arrayPath.Length + 1)..], element.Value));
        }
    }
}

internal class MongoServerException : Exception
{
    public MongoServerException(int code, string codeName, string message)
        : base(message)
    {
        Code = code;
        CodeName = codeName;
    }

    public int Code { get; }

    public string CodeName { get; }
}
