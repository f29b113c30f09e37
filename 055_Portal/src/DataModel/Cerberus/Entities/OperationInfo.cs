/*
 * Immutable operation description; a null argument is stored as an empty string.
 */
namespace Portal.DataModel.Cerberus.Entities
{
    public class OperationInfo
    {
        public OperationInfo(string description = null)
        {
            Description = description ?? string.Empty;
        }

        public string Description { get; }
    }
}
