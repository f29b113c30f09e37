/*
 * Value type naming a topic by source and key, with ordinal value equality and a "Source/Key" text
 * form.
 */
namespace Kontur.Metrika.Api.Producer.Models;

internal readonly struct Topic
{
    public Topic(string source, string key)
    {
        Source = source;
        Key = key;
    }

    public string Source { get; }
    public string Key { get; }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        return obj is Topic topic && Equals(topic);
    }

    /// <summary>
    /// Multiplication binds before XOR, so this is (sourceHash * 397) ^ keyHash; a null part
    /// contributes 0, so a topic with both parts null hashes to 0.
    /// </summary>
    public override int GetHashCode() => (Source != null ? Source.GetHashCode() : 0) * 397 ^ (Key != null ? Key.GetHashCode() : 0);

    public override string ToString() => $"{Source}/{Key}";

    private bool Equals(Topic other)
        => string.Equals(Source, other.Source) && string.Equals(Key, other.Key);
}
