/*
 * Reply carrying the Guid of the push that was created.
 */
using System;

namespace Portal.Auth
{
    public class PostPushMessageResponse
    {
        public Guid PushId { get; set; }
    }
}
