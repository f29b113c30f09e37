// Replacement MongoDB server: the $group accumulators and their array forms in expressions.
using MongoDB.Bson;

namespace MongoServer;

internal static class Accumulators
{
    public static BsonValue Reduce(string op, List<BsonValue> items)
    {
        switch (op)
        {
            case "$sum":
            {
                var numbers = items.Where(BsonOps.IsNumeric).ToList();
                if (numbers.Count == 0) return 0;
                numbers.Insert(0, 0);
                return Expressions.Number(numbers, '+');
            }
            case "$avg":
            {
                var numbers = items.Where(BsonOps.IsNumeric).ToList();
                if (numbers.Count == 0) return BsonNull.Value;
                // The mean here is always a double, whereas MongoDB returns a Decimal128 when any
                // input is Decimal128.
                return numbers.Average(v => v.ToDouble());
            }
            case "$max":
            {
                var present = items.Where(v => !v.IsBsonNull).ToList();
                return present.Count == 0 ? BsonNull.Value : present.Aggregate((x, y) => BsonOps.Compare(x, y) >= 0 ? x : y);
            }
            case "$min":
            {
                var present = items.Where(v => !v.IsBsonNull).ToList();
                return present.Count == 0 ? BsonNull.Value : present.Aggregate((x, y) => BsonOps.Compare(x, y) <= 0 ? x : y);
            }
            default:
                throw new MongoServerException(15952, "Location15952", $"unknown group operator '{op}'");
        }
    }

    /// <summary>One accumulator of a $group over the documents of one group.</summary>
    public static BsonValue Accumulate(string op, BsonValue arg, List<BsonDocument> group, Dictionary<string, BsonValue> vars)
    {
        List<BsonValue> Values() => group.Select(d => Expressions.Evaluate(arg, d, vars)).ToList();
        switch (op)
        {
            case "$sum":
            case "$avg":
            case "$max":
            case "$min":
                return Reduce(op, Values().Where(v => v != null).ToList());
            case "$count": return group.Count;
            case "$first": return group.Count == 0 ? BsonNull.Value : Expressions.Evaluate(arg, group[0], vars) ?? BsonNull.Value;
            case "$last": return group.Count == 0 ? BsonNull.Value : Expressions.Evaluate(arg, group[^1], vars) ?? BsonNull.Value;
            case "$push": return new BsonArray(Values().Where(v => v != null));
            case "$addToSet":
            {
                var set = new BsonArray();
                foreach (var v in Values().Where(v => v != null))
                    if (!set.Any(s => BsonOps.ValueEquals(s, v)))
                        set.Add(v);
                return set;
            }
            default:
                // Other accumulators MongoDB supports, such as $stdDevPop or $mergeObjects, reach
                // Reduce and fail here as unknown operators.
                return Reduce(op, Values());
        }
    }
}
