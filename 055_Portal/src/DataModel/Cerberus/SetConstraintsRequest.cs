
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    /// <summary>
    /// Base class for constraint rules. Each subclass fixes its own Type, which the service uses to
    /// tell the rule kinds apart.
    /// </summary>
    public abstract class SetConstraintsRequest
    {
        [JsonRequired]
        protected internal abstract ConstraintType Type { get; }

        protected SetConstraintsRequest(ServiceArea area)
        {
            Area = area;
        }

        /// <summary>
        /// Зона доступа, в которой действует связанное с ней правило ограничений
        /// </summary>
        [JsonRequired]
        public ServiceArea Area { get; set; }
    }
}
