/*
 * Identifies the task to fetch by its Guid.
 */
using System;

namespace Portal.DataModel.Enigma.Requests
{
    public class GetTaskRequest
    {
        public Guid TaskId { get; set; }
    }
}
