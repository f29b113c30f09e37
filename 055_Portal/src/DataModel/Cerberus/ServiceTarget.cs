namespace Portal.DataModel.Cerberus
{
    /// <summary>
    /// Target meaning the whole service.
    /// </summary>
    public class ServiceTarget : ConstraintTarget
    {
        internal override ConstraintTargetType Type => ConstraintTargetType.Service;
    }
}
