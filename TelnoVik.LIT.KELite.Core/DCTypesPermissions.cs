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

namespace TelnoVik.LIT.KELite.Core
{
    using System;
    using System.Linq;

    /// <summary>The kinds the program has a core for (the docflow kinds it can keep, send and receive).</summary>
    public class DCTypesPermissions : IDCTypesPermissions
    {
        private readonly IDCCore[] dcCores;

        public DCTypesPermissions(IDCCore[] dcCores)
        {
            this.dcCores = dcCores ?? throw new ArgumentNullException(nameof(dcCores));
        }

        public DCType[] GetPermittedDCTypes() => DCTypesAccessor.GetAll().Where(IsDCPermitted).ToArray();

        public bool IsDCPermitted(DCType dcType) => dcCores.Any(core => core.DCType == dcType);
    }
}
