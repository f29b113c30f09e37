/*
 * Holds docflow requisites in four lists keyed by value type: Guid, int, long and string.
 */
using System;
using System.Collections.Generic;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class Requisites
    {
        /// <summary>
        /// All four lists start empty. Their properties have no setter, so the lists are never null
        /// and cannot be swapped for others; callers can only add or remove items.
        /// </summary>
        public Requisites()
        {
            Guids = new List<Requisite<Guid>>();
            Ints = new List<Requisite<int>>();
            Longs = new List<Requisite<long>>();
            Strings = new List<Requisite<string>>();
        }

        public IList<Requisite<Guid>> Guids { get; }
        public IList<Requisite<int>> Ints { get; }
        public IList<Requisite<long>> Longs { get; }
        public IList<Requisite<string>> Strings { get; }
    }
}
