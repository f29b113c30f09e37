/*
 * Defines an attribute that marks code elements with an audit log event type.
 */
using System;
using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.Common.Host
{
    public class AuditLogEventAttribute(AuditLogEventType eventType) : Attribute
    {
        /// <summary>
        /// Starts as the constructor argument but can be reassigned later through its public
        /// setter.
        /// </summary>
        public AuditLogEventType EventType { get; set; } = eventType;
    }
}
