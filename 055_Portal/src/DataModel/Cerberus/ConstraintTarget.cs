/*
 * Abstract target of constraints; Service() returns a new ServiceTarget, and each subclass reports
 * its kind through the internal Type property.
 */
namespace Portal.DataModel.Cerberus
{
    public abstract class ConstraintTarget
    {
        public static ServiceTarget Service()
        {
            return new ServiceTarget();
        }

        internal abstract ConstraintTargetType Type { get; }
    }
}
