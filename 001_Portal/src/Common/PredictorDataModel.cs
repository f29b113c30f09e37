// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.Predictor
{
    public class UserSearchHeuristicResult
    {
    }

}
