/*
 * Event for one entity's requisites. Updates holds pairs and Deletes holds keys; only EntityId
 * must be present in JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.Common;

namespace Portal.Requisites
{
    public class RequisitesEvent : EventBase
    {
        [JsonProperty(Required = Required.Always)]
        public Guid EntityId { get; set; }
        public Requisites Updates { get; set; }
        public IList<string> Deletes { get; set; }
    }
}
