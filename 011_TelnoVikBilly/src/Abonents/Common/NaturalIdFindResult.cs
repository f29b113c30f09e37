/*
 * Carries the requisites found for a natural id together with whether that id was valid. Implicit
 * conversions let callers return a single item, an array or a bool in its place.
 */
using System;

namespace TelnoVik.Billy.Abonents.Common
{
    public record NaturalIdFindResult<T>(T[] Requisites, bool IsNaturalIdValid = true)
    {
        private NaturalIdFindResult(T requisite) : this(new[] {requisite})
        {
        }

        private NaturalIdFindResult(bool isNaturalIdValid) : this(Array.Empty<T>(), isNaturalIdValid)
        {
        }

        /// <summary>
        /// One item becomes a one-element array, and IsNaturalIdValid keeps its default of true.
        /// </summary>
        public static implicit operator NaturalIdFindResult<T>(T requisite) => new(requisite);
        public static implicit operator NaturalIdFindResult<T>(T[] requisites) => new(requisites);
        /// <summary>
        /// Returning false gives an empty Requisites array marked invalid; true gives an empty
        /// array marked valid.
        /// </summary>
        public static implicit operator NaturalIdFindResult<T>(bool isNaturalIdValid) => new(isNaturalIdValid);
    }
}
