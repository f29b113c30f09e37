// TelnoVik.LIT.KELite.Core: the kinds of docflow the program lets the user work with.
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.KELite.Core
{
    public interface IDCTypesPermissions
    {
        /// <summary>The permitted kinds, in the order the program lists them.</summary>
        DCType[] GetPermittedDCTypes();

        bool IsDCPermitted(DCType dcType);
    }
}
