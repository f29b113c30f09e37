using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Backyard.Extensions;

/// <summary>
/// The reference returned by CollectionsMarshal is valid only until the dictionary changes.
/// Factories must therefore not add to or remove from the same dictionary.
/// </summary>
public static class DictionaryExtensions
{
    /// <returns>If the provided key exists, then the corresponding value from the dictionary; otherwise, provided value.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        where TKey : notnull
    {
        // The entry is inserted with default(TValue) before the value is assigned, so a missing
        // key costs a single hash lookup.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = value;
    }

    /// <returns>If the provided key exists, then the corresponding value from the dictionary; otherwise, <paramref name="valueFactory"/> result.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, Func<TKey, TValue> valueFactory)
        where TKey : notnull
    {
        // The key is added with a default value before the factory runs. If the factory throws,
        // that default entry stays in the dictionary.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = valueFactory(key);
    }

    /// <returns>If the provided key exists, then the corresponding value from the dictionary; otherwise, <paramref name="valueFactory"/> result.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue, TArg>(this Dictionary<TKey, TValue> dict, TKey key, Func<TKey, TArg, TValue> valueFactory, TArg factoryArg)
        where TKey : notnull
    {
        // If the factory throws, the key stays in the dictionary with default(TValue). Passing
        // factoryArg lets callers avoid a capturing closure.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = valueFactory(key, factoryArg);
    }

    /// <summary>
    /// Updates a <paramref name="newValue"/> corresponding to the <paramref name="key"/>
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.TryUpdate(TKey, TValue, TValue)"/></remarks>
    /// <returns>False if provided key is not presented in the dictionary, otherwise true</returns>
    public static bool TryUpdate<TKey, TValue>(
        this Dictionary<TKey, TValue> dict,
        TKey key, TValue newValue)
        where TKey : notnull
    {
        // A null reference means the key is missing. In that case nothing is written and the
        // dictionary is not changed.
        ref var value = ref CollectionsMarshal.GetValueRefOrNullRef(dict, key);
        var notExisted = Unsafe.IsNullRef(in value);
        if (notExisted) return false;

        value = newValue;
        return true;
    }

    /// <summary>
    /// Updates a <paramref name="newValue"/> corresponding to the <paramref name="key"/> if existing value is equal to <paramref name="comparisonValue"/>.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.TryUpdate(TKey, TValue, TValue)"/></remarks>
    /// <returns>False if provided key is not presented in the dictionary or it is not equal to <paramref name="comparisonValue"/>, otherwise true</returns>
    public static bool TryUpdate<TKey, TValue>(
        this Dictionary<TKey, TValue> dict,
        TKey key, TValue newValue, TValue comparisonValue)
        where TKey : notnull
    {
        ref var value = ref CollectionsMarshal.GetValueRefOrNullRef(dict, key);
        var notExisted = Unsafe.IsNullRef(in value);
        // The existence check must come first, because reading through a null reference would
        // fault. Values are compared with EqualityComparer<TValue>.Default.
        var notEquals = notExisted || !EqualityComparer<TValue>.Default.Equals(value, comparisonValue);
        if (notEquals) return false;

        value = newValue;
        return true;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate(TKey, TValue, Func{TKey, TValue, TValue})"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue>(
        this Dictionary<TKey, TValue> dict,
        TKey key,
        TValue addValue,
        Func<TKey, TValue, TValue> updateValueFactory)
        where TKey : notnull
    {
        // The update factory receives the current value read through the reference. On the add
        // path, no factory runs.
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!) : addValue;
        return itemRef!;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate(TKey, Func{TKey, TValue}, Func{TKey, TValue, TValue})"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue>(
        this Dictionary<TKey, TValue> dict,
        TKey key,
        Func<TKey, TValue> addValueFactory,
        Func<TKey, TValue, TValue> updateValueFactory)
        where TKey : notnull
    {
        // Exactly one of the two factories runs. If addValueFactory throws, the key remains with
        // default(TValue).
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!) : addValueFactory(key);
        return itemRef!;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks> Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate{TArg}(TKey, Func{TKey, TArg, TValue}, Func{TKey, TValue, TArg, TValue}, TArg)"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue, TArg>(
        this Dictionary<TKey, TValue> dict,
        TKey key,
        Func<TKey, TArg, TValue> addValueFactory,
        Func<TKey, TValue, TArg, TValue> updateValueFactory,
        TArg factoryArg)
        where TKey : notnull
    {
        // The result is written back through the same reference, so the dictionary is searched
        // only once.
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!, factoryArg) : addValueFactory(key, factoryArg);
        return itemRef!;
    }

    /// <returns>If a collection with matching keys exists, then true; otherwise, <paramref name="values"/> init to empty and return false.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryGetValue(TKey, out TValue)"/> but for <see cref="ILookup{TKey, TElement}"/> type.</remarks>
    public static bool TryGetValues<TKey, TValue>(this ILookup<TKey, TValue> lookup, TKey key, out IEnumerable<TValue> values)
    {
        // A lookup returns an empty sequence, not an exception, for a missing key. That is why the
        // result is tested with Any.
        values = lookup[key];
        return values.Any();
    }


    /// <returns>If the provided alternate key exists, then the corresponding value from the dictionary; otherwise, provided value.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict, TAlternateKey key, TValue value)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // Same as the TKey overload, but it looks up through the alternate key, so no TKey
        // instance is needed for a hit.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = value;
    }

    /// <returns>If the provided alternate key exists, then the corresponding value from the dictionary; otherwise, <paramref name="valueFactory"/> result.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict, TAlternateKey key, Func<TAlternateKey, TValue> valueFactory)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // The factory receives the alternate key, not the stored TKey. A failed factory leaves a
        // default entry behind.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = valueFactory(key);
    }

    /// <returns>If the provided alternate key exists, then the corresponding value from the dictionary; otherwise, <paramref name="valueFactory"/> result.</returns>
    /// <remarks> Similar to <see cref="Dictionary{TKey, TValue}.TryAdd"/> but returns existing value if key already exists.</remarks>
    public static TValue GetOrAdd<TKey, TValue, TAlternateKey, TArg>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict, TAlternateKey key, Func<TAlternateKey, TArg, TValue> valueFactory, TArg factoryArg)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // When the key is missing, the alternate key is converted to TKey and inserted with a
        // default value before the factory runs.
        ref var valueRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        return exists
            ? valueRef!
            : valueRef = valueFactory(key, factoryArg);
    }

    /// <summary>
    /// Updates a <paramref name="newValue"/> corresponding to the <paramref name="key"/>
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.TryUpdate(TKey, TValue, TValue)"/></remarks>
    /// <returns>False if provided alternate key is not presented in the dictionary, otherwise true</returns>
    public static bool TryUpdate<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict,
        TAlternateKey key, TValue newValue)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // Nothing is added on a miss, so the alternate key is never converted to TKey here.
        ref var value = ref CollectionsMarshal.GetValueRefOrNullRef(dict, key);
        var notExisted = Unsafe.IsNullRef(in value);
        if (notExisted) return false;

        value = newValue;
        return true;
    }

    /// <summary>
    /// Updates a <paramref name="newValue"/> corresponding to the <paramref name="key"/> if existing value is equal to <paramref name="comparisonValue"/>.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.TryUpdate(TKey, TValue, TValue)"/></remarks>
    /// <returns>False if provided alternate key is not presented in the dictionary or it is not equal to <paramref name="comparisonValue"/>, otherwise true</returns>
    public static bool TryUpdate<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict,
        TAlternateKey key, TValue newValue, TValue comparisonValue)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // A missing key and an unequal value both return false and leave the dictionary untouched.
        ref var value = ref CollectionsMarshal.GetValueRefOrNullRef(dict, key);
        var notExisted = Unsafe.IsNullRef(in value);
        var notEquals = notExisted || !EqualityComparer<TValue>.Default.Equals(value, comparisonValue);
        if (notEquals) return false;

        value = newValue;
        return true;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate(TKey, TValue, Func{TKey, TValue, TValue})"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict,
        TAlternateKey key,
        TValue addValue,
        Func<TAlternateKey, TValue, TValue> updateValueFactory)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // On a hit, the update factory receives the alternate key and the current value. On a
        // miss, addValue is stored.
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!) : addValue;
        return itemRef!;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks>Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate(TKey, Func{TKey, TValue}, Func{TKey, TValue, TValue})"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue, TAlternateKey>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict,
        TAlternateKey key,
        Func<TAlternateKey, TValue> addValueFactory,
        Func<TAlternateKey, TValue, TValue> updateValueFactory)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // If addValueFactory throws after the default entry has been inserted, the key remains
        // with default(TValue).
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!) : addValueFactory(key);
        return itemRef!;
    }

    /// <summary>
    /// Adds a value to the dictionary if the key does not exist, or updates the value if the key exists.
    /// </summary>
    /// <remarks> Similar to <see cref="ConcurrentDictionary{TKey, TValue}.AddOrUpdate{TArg}(TKey, Func{TKey, TArg, TValue}, Func{TKey, TValue, TArg, TValue}, TArg)"/></remarks>
    /// <returns> Value after addition or update</returns>
    public static TValue AddOrUpdate<TKey, TValue, TAlternateKey, TArg>(
        this Dictionary<TKey, TValue>.AlternateLookup<TAlternateKey> dict,
        TAlternateKey key,
        Func<TAlternateKey, TArg, TValue> addValueFactory,
        Func<TAlternateKey, TValue, TArg, TValue> updateValueFactory,
        TArg factoryArg)
        where TKey : notnull
        where TAlternateKey : allows ref struct
    {
        // Only one factory runs, and its result replaces the slot in place.
        ref var itemRef = ref CollectionsMarshal.GetValueRefOrAddDefault(dict, key, out bool exists);
        itemRef = exists ? updateValueFactory(key, itemRef!, factoryArg) : addValueFactory(key, factoryArg);
        return itemRef!;
    }
}
