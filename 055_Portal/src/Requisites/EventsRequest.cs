/*
 * Query parameters for reading requisite events; every member is nullable, so a caller fills in
 * only what it needs.
 */
using System.Collections.Generic;
using Kontur.Rest.Filter;

// ReSharper disable once CheckNamespace
namespace Portal.Requisites
{
    public class EventsRequest
    {
        public long? Offset { get; set; }
        public int? Take { get; set; }
        public IList<string> Fields { get; set; }
        public IList<string> Changed { get; set; }
        public IFilter Filter { get; set; }
        public bool? ReadFromEnd { get; set; }
    }
}
