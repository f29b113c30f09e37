// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.Requisites.Requests
{
    public class AppendToUserRequest
    {
    }

    public class RemoveFromUserRequest
    {
    }

}

namespace Portal.DataModel.Requisites.Requests.Append
{
}

namespace Portal.DataModel.Requisites.Requests.Remove
{
}

namespace Portal.Requisites
{
    public class AppendToUserFieldRequest
    {
    }

}
