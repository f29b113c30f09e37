// Request types of the requisites clients that no part holds; written from the clients' calls.
using System;
using Kontur.Rest.Filter;
using Portal.DataModel.Requisites.Requests.Append;
using Portal.DataModel.Requisites.Requests.Remove;

namespace Portal.Requisites.Requests
{
    /// <summary>
    /// Appends values to list fields of a user, applied only where the filter holds.
    /// </summary>
    public class AppendToUserRequest
    {
        public Guid UserId { get; set; }

        public IFilter Filter { get; set; }

        public AppendRequest AppendRequest { get; set; }
    }

    /// <summary>
    /// Removes values from list fields of a user, applied only where the filter holds.
    /// </summary>
    public class RemoveFromUserRequest
    {
        public Guid UserId { get; set; }

        public IFilter Filter { get; set; }

        public RemoveRequest RemoveRequest { get; set; }
    }
}

namespace Portal.DataModel.Requisites.Requests.Append
{
    public class AppendRequest
    {
    }
}

namespace Portal.DataModel.Requisites.Requests.Remove
{
    public class RemoveRequest
    {
    }
}

namespace Portal.Requisites
{
    /// <summary>
    /// Adds a value to one field of a user's requisites.
    /// </summary>
    public class AppendToUserFieldRequest
    {
        public AppendToUserFieldRequest(Guid userId, string fieldName, string value)
        {
            UserId = userId;
            FieldName = fieldName;
            Value = value;
        }

        public Guid UserId { get; }

        public string FieldName { get; }

        public string Value { get; }
    }
}
