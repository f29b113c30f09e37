// Replacement MongoDB server (no MongoDB server can be had here): BSON value rules the server shares:
// MongoDB's comparison order across types, equality with numbers compared by value, and dotted paths.
using MongoDB.Bson;

namespace MongoServer;

internal static class BsonOps
{
    /// <summary>MongoDB's order of type brackets (numbers are one bracket, so are strings and symbols).</summary>
    public static int TypeRank(BsonValue v)
    {
        switch (v.BsonType)
        {
            case BsonType.MinKey: return 0;
            case BsonType.Undefined:
            case BsonType.Null: return 1;
            case BsonType.Int32:
            case BsonType.Int64:
            case BsonType.Double:
            case BsonType.Decimal128: return 2;
            case BsonType.Symbol:
            case BsonType.String: return 3;
            case BsonType.Document: return 4;
            case BsonType.Array: return 5;
            case BsonType.Binary: return 6;
            case BsonType.ObjectId: return 7;
            case BsonType.Boolean: return 8;
            case BsonType.DateTime: return 9;
            case BsonType.Timestamp: return 10;
            case BsonType.RegularExpression: return 11;
            case BsonType.MaxKey: return 13;
            default: return 12;
        }
    }

    public static bool IsNumeric(BsonValue v) => TypeRank(v) == 2;

    public static decimal ToDecimal(BsonValue v)
    {
        switch (v.BsonType)
        {
            case BsonType.Int32: return v.AsInt32;
            case BsonType.Int64: return v.AsInt64;
            // A Decimal128 value beyond the range of .NET decimal makes this cast throw, which
            // Commands reports as BadValue, whereas MongoDB compares and computes over the full
            // Decimal128 range.
            case BsonType.Decimal128: return (decimal)v.AsDecimal128;
            default:
                var d = v.AsDouble;
                if (double.IsNaN(d) || double.IsInfinity(d) || Math.Abs(d) > 7.9e28)
                    return d > 0 ? decimal.MaxValue : decimal.MinValue;
                return (decimal)d;
        }
    }

    public static int Compare(BsonValue a, BsonValue b)
    {
        var ra = TypeRank(a);
        var rb = TypeRank(b);
        if (ra != rb)
            return ra.CompareTo(rb);
        switch (ra)
        {
            case 1: return 0;
            case 2:
                if (a.BsonType == BsonType.Double || b.BsonType == BsonType.Double)
                    return a.ToDouble().CompareTo(b.ToDouble());
                return ToDecimal(a).CompareTo(ToDecimal(b));
            // Strings compare by UTF-16 code units here, while MongoDB without a collation
            // compares UTF-8 bytes, so the two orders can differ between characters outside the
            // Basic Multilingual Plane and those from U+E000 up.
            case 3: return string.CompareOrdinal(a.ToString(), b.ToString());
            case 4:
            {
                var da = a.AsBsonDocument;
                var db = b.AsBsonDocument;
                for (var i = 0; i < Math.Min(da.ElementCount, db.ElementCount); i++)
                {
                    var c = Compare(da.GetElement(i).Value, db.GetElement(i).Value);
                    if (c != 0) return c;
                    c = string.CompareOrdinal(da.GetElement(i).Name, db.GetElement(i).Name);
                    if (c != 0) return c;
                }
                return da.ElementCount.CompareTo(db.ElementCount);
            }
            case 5:
            {
                var aa = a.AsBsonArray;
                var ab = b.AsBsonArray;
                for (var i = 0; i < Math.Min(aa.Count, ab.Count); i++)
                {
                    var c = Compare(aa[i], ab[i]);
                    if (c != 0) return c;
                }
                return aa.Count.CompareTo(ab.Count);
            }
            case 6:
            {
                var ba = a.AsBsonBinaryData.Bytes;
                var bb = b.AsBsonBinaryData.Bytes;
                if (ba.Length != bb.Length) return ba.Length.CompareTo(bb.Length);
                var st = a.AsBsonBinaryData.SubType.CompareTo(b.AsBsonBinaryData.SubType);
                if (st != 0) return st;
                for (var i = 0; i < ba.Length; i++)
                    if (ba[i] != bb[i]) return ba[i].CompareTo(bb[i]);
                return 0;
            }
            case 7: return a.AsObjectId.CompareTo(b.AsObjectId);
            case 8: return a.AsBoolean.CompareTo(b.AsBoolean);
            case 9: return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
            case 10: return a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value);
            default: return string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }

    public static bool ValueEquals(BsonValue a, BsonValue b)
    {
        if (IsNumeric(a) && IsNumeric(b))
            return Compare(a, b) == 0;
        if (TypeRank(a) == 1 && TypeRank(b) == 1)
            return true;
        if (a.BsonType != b.BsonType && !(TypeRank(a) == 3 && TypeRank(b) == 3))
            return false;
        switch (a.BsonType)
        {
            case BsonType.Document:
            {
                var da = a.AsBsonDocument;
                var db = b.AsBsonDocument;
                if (da.ElementCount != db.ElementCount) return false;
                for (var i = 0; i < da.ElementCount; i++)
                {
                    var ea = da.GetElement(i);
                    var eb = db.GetElement(i);
                    if (ea.Name != eb.Name || !ValueEquals(ea.Value, eb.Value)) return false;
                }
                return true;
            }
            case BsonType.Array:
            {
                var aa = a.AsBsonArray;
                var ab = b.AsBsonArray;
                if (aa.Count != ab.Count) return false;
                for (var i = 0; i < aa.Count; i++)
                    if (!ValueEquals(aa[i], ab[i])) return false;
                return true;
            }
            default:
                return Compare(a, b) == 0;
        }
    }

    /// <summary>
    /// The values a dotted path reaches in a document, MongoDB-style: through arrays, a name applies to
    /// every element document and a number to that index. Empty when the path reaches nothing.
    /// </summary>
    public static List<BsonValue> GetPathValues(BsonValue root, string path)
    {
        var result = new List<BsonValue>();
        Collect(root, path.Split('.'), 0, result);
        return result;
    }

    private static void Collect(BsonValue current, string[] parts, int index, List<BsonValue> result)
    {
        if (index == parts.Length)
        {
            result.Add(current);
            return;
        }

        if (current is BsonDocument doc)
        {
            if (doc.TryGetValue(parts[index], out var next))
                Collect(next, parts, index + 1, result);
        }
        else if (current is BsonArray array)
        {
            // A numeric part on an array selects only that index here; MongoDB queries also try it
            // as a field name in each element document, so {a: [{"0": 5}]} is reached by a.0 there
            // but not here.
            if (int.TryParse(parts[index], out var i) && i >= 0)
            {
                if (i < array.Count)
                    Collect(array[i], parts, index + 1, result);
            }
            else
            {
                foreach (var element in array)
                    if (element is BsonDocument)
                        Collect(element, parts, index, result);
            }
        }
    }

    /// <summary>The single value at a dotted path (no fan-out through arrays except by index); null when missing.</summary>
    public static BsonValue GetPath(BsonValue root, string path)
    {
        var current = root;
        foreach (var part in path.Split('.'))
        {
            if (current is BsonDocument doc)
            {
                if (!doc.TryGetValue(part, out current))
                    return null;
            }
            else if (current is BsonArray array)
            {
                if (int.TryParse(part, out var i) && i >= 0 && i < array.Count)
                    current = array[i];
                else
                {
                    var values = new BsonArray();
                    foreach (var element in array)
                        if (element is BsonDocument d && d.TryGetValue(part, out var v))
                            values.Add(v);
                    current = values;
                }
            }
            else
                return null;
        }

        return current;
    }

    public static bool IsTrue(BsonValue v)
    {
        if (v == null) return false;
        switch (v.BsonType)
        {
            case BsonType.Null:
            case BsonType.Undefined: return false;
            case BsonType.Boolean: return v.AsBoolean;
            case BsonType.Int32:
            case BsonType.Int64:
            case BsonType.Double:
            case BsonType.Decimal128: return ToDecimal(v) != 0;
            default: return true;
        }
    }
}
