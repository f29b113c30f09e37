/*
 * Body for creating a claim: a required Name, an optional Description, and the required
 * InitiatorId inherited from BaseRequest.
 */
using Portal.DataModel.RequestBuilding;

namespace Portal.ApiKeys
{
    public class CreateClaimRequest : BaseRequest
    {
        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: true)]
        public string Name { get; set; }

        [RequestParameterProperties(RequestVariableLocation.Body, isRequired: false)]
        public string Description { get; set; }
    }
}
