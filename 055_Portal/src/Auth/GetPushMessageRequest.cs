/*
 * Identifies one push message by its PushId Guid.
 */
using System;

namespace Portal.Auth
{
    public class GetPushMessageRequest
    {
        public Guid PushId { get; set; }
    }
}
