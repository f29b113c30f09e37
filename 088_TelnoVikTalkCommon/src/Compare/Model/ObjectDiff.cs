/*
 * Result for two plain objects: both runtime types plus the differing properties. The list may be
 * empty when only the types differ.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Compare.Model;

public class ObjectDiff : Diff
{
    public ObjectDiff(Type beforeType, Type afterType, IReadOnlyList<PropertyDiff> properties)
    {
        BeforeType = beforeType;
        AfterType = afterType;
        Properties = properties;
    }

    public Type BeforeType { get; }

    public Type AfterType { get; }

    public IReadOnlyList<PropertyDiff> Properties { get; }
}
