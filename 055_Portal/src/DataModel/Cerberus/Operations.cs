/*
 * Service-scoped requests for operations. Create and update share one shape, an OperationName plus
 * an OperationInfo, exposed through both IOperationRequest and IOperationNameRequest. Delete needs
 * only the name, and listing needs only the service.
 */
using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class CreateOperationRequest : ServiceNameRequest, IOperationRequest, IOperationNameRequest
    {
        public string OperationName { get; set; }
        public OperationInfo Operation { get; set; }
    }

    public class DeleteOperationRequest : ServiceNameRequest, IOperationNameRequest
    {
        public string OperationName { get; set; }
    }

    public class GetOperationsRequest : ServiceNameRequest
    {
    }

    public class UpdateOperationRequest : ServiceNameRequest, IOperationRequest, IOperationNameRequest
    {
        public string OperationName { get; set; }
        public OperationInfo Operation { get; set; }
    }
}
