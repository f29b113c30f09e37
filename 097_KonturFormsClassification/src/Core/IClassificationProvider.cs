/*
 * Exposes the current classification snapshot and raises events that carry a snapshot on build or
 * update, or a string on resource-uniting errors.
 */
using System;

namespace Kontur.FormsClassification.Core
{
    public interface IClassificationProvider : IDisposable
    {
        IClassificationSnapshot Snapshot { get; }

        [Obsolete]
        event Action<IClassificationSnapshot> OnBuild;

        event Action<IClassificationSnapshot> OnUpdate;

        [Obsolete]
        event Action<string> OnResourceUnitingError;
    }
}
