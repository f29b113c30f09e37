/*
 * Data holder for one API key record: a Guid key, service name, team, responsible, claim list, and
 * nullable ActualApiKey, ReissuedAt and ResolvedAt values, with no logic of its own.
 */
using System;

namespace Portal.ApiKeys
{
    public class ApiKeyEntity
    {
        public Guid ApiKey { get; set; }
        
        public string ServiceName { get; set; }
        
        public string Team { get; set; }
        
        public string Responsible { get; set; }

        public string[] Claims { get; set; }
        
        public Guid? ActualApiKey { get; set; }
        
        public DateTime? ReissuedAt { get; set; }
        
        public DateTime? ResolvedAt { get; set; }
    }
}
