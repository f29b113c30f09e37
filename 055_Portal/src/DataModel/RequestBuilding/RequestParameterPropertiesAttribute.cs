using System;

namespace Portal.DataModel.RequestBuilding
{
    /// <summary>
    /// Where a request member goes when the request is sent.
    /// </summary>
    public enum RequestVariableLocation
    {
        Path,
        Query,
        Body
    }

    /// <summary>
    /// Marks where a request member (or the whole request object) is sent: a path segment, a query
    /// parameter or the body. UriPattern is the path placeholder or query parameter name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class RequestParameterPropertiesAttribute : Attribute
    {
        public RequestParameterPropertiesAttribute(RequestVariableLocation location, string uriPattern = null, bool isRequired = true)
        {
            Location = location;
            UriPattern = uriPattern;
            IsRequired = isRequired;
        }

        public RequestVariableLocation Location { get; }

        public string UriPattern { get; }

        public bool IsRequired { get; }
    }

    /// <summary>
    /// The member is left out of the JSON body when its value is null (Portal.Common.JsonSerializer).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class JsonIgnoreIfNullAttribute : Attribute
    {
    }
}
